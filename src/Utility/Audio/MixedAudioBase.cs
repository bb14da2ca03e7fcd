/*
 * Base for audio assets that a trigger can play. Each asset holds a target channel ID, an optional
 * mixer group and a loop flag, registers itself for its triggers in AudioManager's table, and
 * plays a clip through the channel it is given.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using Utility.Serialization;

namespace Utility.Audio
{
    [System.Serializable]
    public class StringSerializedAudioChannelID : StringSerializedEnum<AudioChannelID>
    {
    }

    public abstract class MixedAudioBase : ScriptableObject
    {
        public class ReleaseAudioSourceEvent : UnityEvent<MixedAudioBase, AudioSource> { }

        public ReleaseAudioSourceEvent onReleaseAudioSource;

        [SerializeField] private StringSerializedAudioChannelID channel = null;
        [SerializeField] private AudioMixerGroup audioMixerGroup = null;
        [SerializeField] private bool loop = false;


        public AudioChannelID Channel { get { return channel.Value; } }
        /// <summary>
        /// Passed to the channel's Play; when it is null, the channel falls back to its master
        /// group.
        /// </summary>
        public AudioMixerGroup AudioMixerGroup { get { return audioMixerGroup; } }
        public bool ItLoops { get { return loop; } }


        public abstract void Play(AudioTrigger trigger, AudioChannel channel);

        public abstract void PopulateAudioManager(Dictionary<AudioTrigger, MixedAudioBase> audio_table);

        /// <summary>
        /// The first registration for a trigger wins. Registering the same asset again is silently
        /// ignored, and a different asset for a taken trigger only logs a warning.
        /// </summary>
        protected void PopulateAudioManager(Dictionary<AudioTrigger, MixedAudioBase> audio_table, AudioTrigger trigger)
        {
            if (audio_table.TryGetValue(trigger, out MixedAudioBase mixed_clip) == false)
            {
                audio_table.Add(trigger, this);
            }
            else if (mixed_clip != this)
            {
                Debug.LogWarning("Duplicate AudioTrigger '" + trigger + "' between " + base.name + "  and " + mixed_clip.name);
            }
        }
    }
}
