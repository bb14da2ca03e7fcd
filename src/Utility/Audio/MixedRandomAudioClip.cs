/*
 * Single-trigger asset that plays a random clip from its table. Integer Random.Range excludes the
 * upper bound, so indices run from 0 to Length - 1.
 */
using UnityEngine;

namespace Utility.Audio
{
    public class MixedRandomAudioClip : MixedAudioBaseSingleTrigger
    {
        [SerializeField] private AudioClip[] audioClipTable = null;

        public override void Play(AudioTrigger trigger, AudioChannel audio_channel)
        {
            audio_channel.Play(audioClipTable[Random.Range(0, audioClipTable.Length)], AudioMixerGroup);
        }
    }
}
