/*
 * Single-trigger asset that sends its one clip and mixer group to the channel it is played on.
 */
using UnityEngine;

namespace Utility.Audio
{
    public class MixedAudioClip : MixedAudioBaseSingleTrigger
    {
        [SerializeField] private AudioClip audioClip = null;

        public override void Play(AudioTrigger trigger, AudioChannel audio_channel)
        {
            audio_channel.Play(audioClip, AudioMixerGroup);
        }
    }
}
