/*
 * Single-source channel that loops one clip at a time, creating its AudioSource under the audio
 * root on first play.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Utility.Audio
{
    public class ChannelMusic : AudioChannel
    {
        public override AudioChannelID ID { get { return AudioChannelID.Music; } }
                

        AudioSource audioSource = null;

        internal override void Play(AudioClip audio_clip, AudioMixerGroup audio_mixer_group = null)
        {
            if (audioSource == null)
            {
                audioSource = AudioManager.Instance.CreateAudioSource();
            }
            // Requesting the clip already assigned leaves playback running, so repeated triggers
            // do not restart the track. A different clip stops the old one first.
            if (audioSource.clip != audio_clip)
            {
                audioSource.Stop();
                audioSource.outputAudioMixerGroup = GetAudioMixerGroup(audio_mixer_group);
                audioSource.clip = audio_clip;
                audioSource.loop = true;
                audioSource.Play();
            }
        }

        internal override void Stop()
        {
            if (audioSource != null)
            {
                audioSource.Stop();
                // Clearing the clip means the next Play of the same clip counts as a change and
                // restarts it.
                audioSource.clip = null;
            }
        }
    }
}
