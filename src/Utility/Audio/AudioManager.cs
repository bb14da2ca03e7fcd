/*
 * Lazily created singleton that maps audio triggers to mixed audio assets and channel IDs to
 * channel assets, then routes play, stop, volume and parameter calls to them. Initialize creates a
 * persistent AudioRoot that hosts the coroutines and audio sources and optionally fills the tables
 * from a kickstarter. It then starts LoadAssets to add assets listed under Resources. Play and
 * SetVolume run as coroutines that wait frame by frame for ItIsInitialized. Stop, GetVolume,
 * GetFloat and SetFloat read the tables directly, so Initialize must have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Utility.Audio
{
    public class AudioManager
    {
        // ================================================================================================
        // Instance


        private static AudioManager instance = null;


        // ================================================================================================
        // Member Variables


        private bool itIsInitializing = false;
        /// <summary>
        /// Keyed by each channel's ID. The first asset registered for an ID is kept.
        /// </summary>
        private Dictionary<AudioChannelID, AudioChannel> audioChannelTable = null;
        /// <summary>
        /// Filled by each asset's PopulateAudioManager, which decides the triggers the asset
        /// answers to.
        /// </summary>
        private Dictionary<AudioTrigger, MixedAudioBase> audioTable = null;


        // ================================================================================================
        // Constructor


        private AudioManager() { }


        // ================================================================================================
        // Properties


        internal AudioRoot SceneRoot { get; private set; } = null;

        /// <summary>
        /// Set by Initialize as soon as kickstarter assets are registered; without a kickstarter,
        /// set only after LoadAssets finishes.
        /// </summary>
        public bool ItIsInitialized { get; private set; } = false;
        public static AudioManager Instance
        {
            get
            {
                if (instance == null) instance = new AudioManager();
                return instance;
            }
        }


        // ================================================================================================
        // Public Methods


        public void Initialize(AudioManagerKickstarter kickstarter = null)
        {
            // Repeated calls are ignored both while loading and afterwards, so only the first
            // kickstarter's assets are registered.
            if (ItIsInitialized || itIsInitializing) return;
            itIsInitializing = true;

            if (SceneRoot == null)
            {
                // Marked DontDestroyOnLoad so coroutines started on it, and audio sources parented
                // to it, survive scene changes.
                SceneRoot = new GameObject().AddComponent<AudioRoot>();
                SceneRoot.transform.position = Vector3.zero;
                SceneRoot.name = "AudioRoot";
                Object.DontDestroyOnLoad(SceneRoot.gameObject);
            }

            audioChannelTable = new Dictionary<AudioChannelID, AudioChannel>();
            audioTable = new Dictionary<AudioTrigger, MixedAudioBase>();

            // populate managers with optional kickstarter assets

            if (kickstarter != null)
            {
                foreach (AudioChannel asset in kickstarter.audioChannelTable)
                {
                    // Dictionary.Add throws on a repeated key, so the kickstarter must not list
                    // two channels with the same ID.
                    audioChannelTable.Add(asset.ID, asset);
                }
                foreach (MixedAudioBase asset in kickstarter.audioTable)
                {
                    asset.PopulateAudioManager(audioTable);
                }
                // With a kickstarter, playback can start at once. LoadAssets still adds any
                // channels and triggers not yet registered.
                ItIsInitialized = true;
            }

            SceneRoot.StartCoroutine(LoadAssets());
        }

        public void Play(AudioTrigger trigger)
        {
            Play(trigger, Vector3.zero);
        }

        public void Play(AudioTrigger trigger, Vector3 position)
        {
            // Runs as a coroutine so a trigger fired before initialization completes still plays
            // once it does.
            SceneRoot.StartCoroutine(PlayRoutine(trigger, position));
        }

        public void Stop(AudioChannelID channel_id)
        {
            if (audioChannelTable.TryGetValue(channel_id, out AudioChannel audio_channel))
            {
                audio_channel.Stop();
            }
            else
            {
                // Logs rather than throwing when the channel ID was never registered.
                Debug.LogWarning("AudioChannel [ " + channel_id + " ] is not playing a music and it got told to stop");
            }
        }

        public float GetVolume(AudioChannelID channel_id)
        {
            if (audioChannelTable.TryGetValue(channel_id, out AudioChannel audio_channel))
            {
                return audio_channel.GetVolume();
            }
            throw new System.NotImplementedException();
        }

        public float GetVolumeNormalized(AudioChannelID channel_id)
        {
            // Maps -80 dB to 0 and 0 dB to 1, clamping anything quieter to 0. For example, -20 dB
            // gives 60 / 80 = 0.75 and -90 dB gives 0.
            return (Mathf.Max(GetVolume(channel_id) + 80.0f, 0.0f)) / 80.0f;
        }

        public void SetVolume(AudioChannelID channel_id, float volume)
        {
            SceneRoot.StartCoroutine(SetVolumeRoutine(channel_id, volume));
        }

        public void SetVolumeNormalized(AudioChannelID channel_id, float volume)
        {
            // Inverse of GetVolumeNormalized: 0.75 becomes 0.75 * 80 - 80 = -20 dB, 0 becomes -80
            // and 1 becomes 0. Inputs outside 0 to 1 are not clamped.
            SetVolume(channel_id, volume * 80.0f - 80.0f);
        }

        public float GetFloat(AudioChannelID channel_id, string name)
        {
            if (audioChannelTable.TryGetValue(channel_id, out AudioChannel audio_channel))
            {
                return audio_channel.GetFloat(name);
            }
            throw new System.NotImplementedException();

        }

        public void SetFloat(AudioChannelID channel_id, string name, float value)
        {
            if (audioChannelTable.TryGetValue(channel_id, out AudioChannel audio_channel))
            {
                audio_channel.SetFloat(name, value);
                return;
            }
            throw new System.NotImplementedException();
        }


        // ================================================================================================
        // Internal Methods


        internal AudioSource CreateAudioSource()
        {
            // Sources are parented to the persistent root, so they share its lifetime across
            // scenes.
            AudioSource audio_source = new GameObject().AddComponent<AudioSource>();
            audio_source.transform.SetParent(SceneRoot.transform);
            return audio_source;
        }


        // ================================================================================================
        // Private Methods


        private IEnumerator PlayRoutine(AudioTrigger trigger, Vector3 position)
        {
            while (!ItIsInitialized) yield return null;

            // Both lookups must succeed. A missing trigger or channel is logged and nothing plays.
            if (audioTable.TryGetValue(trigger, out MixedAudioBase audio))
            {
                if (audioChannelTable.TryGetValue(audio.Channel, out AudioChannel channel))
                {
                    audio.Play(trigger, channel);
                }
                else
                {
                    Debug.LogWarning("AudioChannel [ " + audio.Channel + " ] not implemented!");
                }
            }
            else
            {
                Debug.LogWarning("AudioTrigger [ " + trigger + " ] not implemented!");
            }
        }

        private IEnumerator SetVolumeRoutine(AudioChannelID channel_id, float volume)
        {
            while (!ItIsInitialized) yield return null;


            if (audioChannelTable.TryGetValue(channel_id, out AudioChannel audio_channel))
            {
                audio_channel.SetVolume(volume);
            }
            else
            {
                // Unlike Stop, an unknown channel here throws, and it does so from inside the
                // coroutine.
                throw new System.NotImplementedException();
            }
        }


        // ================================================================================================
        // Loading methods


        private IEnumerator LoadAssets()
        {
            // One buffer is shared by both list loads and cleared between them.
            List<Object> loaded_asset_table = new List<Object>();

            // Channels come from the asset list when it yields any assets; otherwise every
            // AudioChannel under Resources/Audio is used.
            yield return LoadAssetsAsync("Audio/audio_channel_list", loaded_asset_table);
            if (loaded_asset_table.Count == 0)
            {
                AudioChannel[] audio_channel_table = Resources.LoadAll<AudioChannel>("Audio");
                foreach (AudioChannel audio_channel in audio_channel_table)
                {
                    // Skips IDs already added by the kickstarter.
                    if (audioChannelTable.ContainsKey(audio_channel.ID) == false)
                    {
                        audioChannelTable.Add(audio_channel.ID, audio_channel);
                    }
                }
            }
            else
            {
                foreach (Object asset in loaded_asset_table)
                {
                    AudioChannel audio_channel = asset as AudioChannel;
                    // List entries that are not channels are skipped.
                    if (audio_channel == null)
                        continue;
                    if (audioChannelTable.ContainsKey(audio_channel.ID) == false)
                    {
                        audioChannelTable.Add(audio_channel.ID, audio_channel);
                    }
                }
            }
            loaded_asset_table.Clear();

            yield return LoadAssetsAsync("Audio/audio_list", loaded_asset_table);
            if (loaded_asset_table.Count == 0)
            {
                MixedAudioBase[] audio_table = Resources.LoadAll<MixedAudioBase>("Audio");
                foreach (MixedAudioBase audio in audio_table)
                {
                    // Duplicate triggers are handled inside PopulateAudioManager, which keeps the
                    // first registration.
                    audio.PopulateAudioManager(audioTable);
                }
            }
            else
            {
                foreach (Object asset in loaded_asset_table)
                {
                    MixedAudioBase mixed_audio = asset as MixedAudioBase;
                    if (mixed_audio ==  null)
                        continue;
                    mixed_audio.PopulateAudioManager(audioTable);
                }
            }

            // we're done

            itIsInitializing = false;
            // Releases the coroutines waiting in PlayRoutine and SetVolumeRoutine when no
            // kickstarter released them earlier.
            ItIsInitialized = true;
        }

        /// <summary>
        /// Loads a text asset holding a semicolon-separated list of Resources paths, then loads
        /// each path in turn. It yields each frame until a request completes and keeps every asset
        /// that loaded. Empty entries, such as the one after a trailing semicolon, are skipped.
        /// </summary>
        private IEnumerator LoadAssetsAsync(string asset_list_path, List<Object> loaded_asset_table)
        {
            ResourceRequest resource_request = Resources.LoadAsync<TextAsset>(asset_list_path);
            while (resource_request.isDone == false) yield return null;

            TextAsset list_asset = resource_request.asset as TextAsset;
            if (list_asset != null)
            {
                foreach (string asset_path in list_asset.text.Split(';'))
                {
                    if (asset_path == null || asset_path == string.Empty)
                        continue;
                    resource_request = Resources.LoadAsync(asset_path);
                    while (resource_request.isDone == false) yield return null;
                    if (resource_request.asset != null)
                    {
                        loaded_asset_table.Add(resource_request.asset);
                    }
                }
            }
            else
            {
                loaded_asset_table = null;
            }
        }


        // ================================================================================================
        // Inner classes


        internal class AudioRoot : MonoBehaviour { }
    }
}
