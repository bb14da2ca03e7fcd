/*
 * Pooled sound-effect channel: each Play takes a free AudioSource or creates one, plays the clip
 * once and hands the source back. A coroutine on the audio root tracks sources that are still
 * playing in playing_table until they finish, then moves them to available_table. Stop halts every
 * tracked source and frees them all at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Utility.Audio
{
    public class ChannelSFX : AudioChannel
    {
        public override AudioChannelID ID { get { return AudioChannelID.SFX; } }

        private HashSet<AudioSource> available_table = null;
        private HashSet<AudioSource> playing_table = null;

        /// <summary>
        /// A ScriptableObject's OnEnable runs when the asset loads, so the pools start empty each
        /// time.
        /// </summary>
        private void OnEnable()
        {
            available_table = new HashSet<AudioSource>();
            playing_table = new HashSet<AudioSource>();
        }

        internal override void Play(AudioClip audio_clip, AudioMixerGroup audio_mixer_group = null)
        {
            AudioSource audio_source = PopAudioSource(GetAudioMixerGroup(audio_mixer_group));
            audio_source.clip = audio_clip;
            audio_source.Play();

            // A source that is still playing goes to playing_table, not the free pool, so a second
            // Play in the same frame gets a different source.
            PushAudioSource(audio_source);
        }

        internal override void Stop()
        {
            foreach (AudioSource audio_source in playing_table)
            {
                audio_source.Stop();
                audio_source.clip = null;
                available_table.Add(audio_source);
            }
            playing_table.Clear();
        }

        protected void PushAudioSource(AudioSource audio_source)
        {
            if (audio_source.isPlaying)
            {
                AudioManager.Instance.SceneRoot.StartCoroutine(PushAudioSourceRoutine(audio_source));
            }
            else
            {
                audio_source.clip = null;
                available_table.Add(audio_source);
            }
        }

        protected AudioSource PopAudioSource(AudioMixerGroup audio_mixer_group)
        {
            // Takes any one element. Returning right after Remove means the set is never
            // enumerated again after it changes.
            foreach (AudioSource audio_source in available_table)
            {
                audio_source.outputAudioMixerGroup = audio_mixer_group;
                available_table.Remove(audio_source);
                return audio_source;
            }
            AudioSource new_audio_source = AudioManager.Instance.CreateAudioSource();
            new_audio_source.outputAudioMixerGroup = audio_mixer_group;
            return new_audio_source;
        }

        private IEnumerator PushAudioSourceRoutine(AudioSource audio_source)
        {
            if (audio_source.isPlaying)
            {
                playing_table.Add(audio_source);

                // Polls once per frame until the clip ends, then clears the clip and moves the
                // source back to the free pool.
                while (audio_source.isPlaying)
                    yield return null;
            }
            audio_source.clip = null;
            playing_table.Remove(audio_source);
            available_table.Add(audio_source);
        }
    }
}
