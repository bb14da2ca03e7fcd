/*
 * Asset that maps several triggers to their own clips. It registers one table entry per trigger
 * and, when played, picks the clip paired with the trigger that fired.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Utility.Audio
{
    public class MixedAudioClipGroup : MixedAudioBase
    {
        [Serializable]
        public class AudioClipTrigger
        {
            public AudioClip audioClip;
            public StringSerializedAudioTrigger trigger;
        }

        [SerializeField] private AudioClipTrigger[] audioClipTable = null;

        public override void PopulateAudioManager(Dictionary<AudioTrigger, MixedAudioBase> audio_table)
        {
            foreach (AudioClipTrigger play_data in audioClipTable)
            {
                // NONE entries are logged and left unregistered. The rest go through the base
                // class's first-wins registration.
                if (play_data.trigger == AudioTrigger.NONE)
                {
                    Debug.LogWarning("[AUDIO] Invalid audiotrigger (NONE) found on asset: " + name);
                }
                else
                {
                    PopulateAudioManager(audio_table, play_data.trigger);
                }
            }
        }

        public override void Play(AudioTrigger trigger, AudioChannel audio_channel)
        {
            // The first matching entry plays. If no entry matches, nothing plays.
            foreach (AudioClipTrigger play_data in audioClipTable)
            {
                if (play_data.trigger == trigger)
                {
                    audio_channel.Play(play_data.audioClip, AudioMixerGroup);
                    return;
                }
            }
        }
    }
}
