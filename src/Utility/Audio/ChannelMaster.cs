/*
 * Channel registered under the Master ID, usable for volume and parameter calls. Playing or
 * stopping clips on it throws NotImplementedException.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Utility.Audio
{
    public class ChannelMaster : AudioChannel
    {
        public override AudioChannelID ID { get { return AudioChannelID.Master; } }

        internal override void Play(AudioClip audio_clip, AudioMixerGroup default_audio_mixer_group = null)
        {
            throw new System.NotImplementedException();
        }

        internal override void Stop()
        {
            throw new System.NotImplementedException();
        }
    }
}
