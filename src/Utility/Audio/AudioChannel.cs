/*
 * Base for a channel asset that reads and writes exposed parameters on the audio mixer that owns
 * its master group. Volume goes through the parameter named by volumeParameterName. Other
 * parameters are addressed as the ID name, an underscore, then the given name. Subclasses decide
 * how clips play and stop, and GetAudioMixerGroup falls back to the master group when none is
 * given.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Utility.Audio
{
    public abstract class AudioChannel : ScriptableObject
    {
        [SerializeField] private AudioMixerGroup masterAudioMixerGroup = null;

        public AudioMixerGroup MasterAudioMixerGroup { get { return masterAudioMixerGroup; } }

        public string volumeParameterName;
        public abstract AudioChannelID ID { get; }

        /// <summary>
        /// Volume saved by Mute so UnMute can restore it. It only matters while isMuted is true.
        /// </summary>
        private float volume = 0;
        private bool isMuted = false;


        internal float GetVolume()
        {
            // Throws rather than returning a default when the parameter is not exposed on the
            // mixer.
            if (masterAudioMixerGroup.audioMixer.GetFloat(volumeParameterName, out float currentVolume))
            {
                return currentVolume;
            }
            throw new System.Exception("Parameter " + volumeParameterName + " is not exposed on audio mixer '" + masterAudioMixerGroup.name + "'");
        }

        internal void SetVolume(float volume)
        {
            if (masterAudioMixerGroup.audioMixer.SetFloat(volumeParameterName, volume) == false)
            {
                throw new System.Exception("Parameter " + volumeParameterName + " is not exposed on audio mixer '" + masterAudioMixerGroup.name + "'");
            }
        }
        internal void Mute()
        {
            // The guard stops a second Mute from overwriting the saved volume with the muted
            // value.
            if (isMuted == false)
            {
                volume = GetVolume();
                // -80 is the same floor that AudioManager's normalized volume maps to 0.
                SetVolume(-80);
                isMuted = true;
            }
        }

        internal void UnMute()
        {
            if (isMuted == true)
            {
                SetVolume(volume);
                isMuted = false;
            }
        }

        internal abstract void Play(AudioClip audio_clip, AudioMixerGroup audio_mixer_group = null);
        internal abstract void Stop();

        internal void SetFloat(string name, float value)
        {
            // For the Music channel and the name Lowpass, the parameter set is Music_Lowpass.
            if (masterAudioMixerGroup.audioMixer.SetFloat(ID.ToString() + "_" + name, value) == false)
            {
                throw new System.NotImplementedException();
            }
        }

        internal float GetFloat(string name)
        {
            if (masterAudioMixerGroup.audioMixer.GetFloat(ID.ToString() + "_" + name, out float value))
            {
                return value;
            }
            throw new System.NotImplementedException();
        }

        protected AudioMixerGroup GetAudioMixerGroup(AudioMixerGroup audio_mixer_group)
        {
            if (audio_mixer_group == null) return MasterAudioMixerGroup;
            return audio_mixer_group;
        }
    }
}
