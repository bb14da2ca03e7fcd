using System.Collections.Generic;
using UnityEngine;

namespace Utility.Audio
{
    [System.Serializable]
    public class StringSerializedAudioTrigger : Utility.Serialization.StringSerializedEnum<AudioTrigger>
    {
    }
    /*
        MixedAudioBaseSingleTrigger exists because the MixedAudioClipGroup 
        violates the single trigger principle. Group assets should not implement 
        the base class similar to  MixedAudioBase to make clear the unique standing MixedAudioClipGroup has amongst all mixed audio assets.
    */

    public abstract class MixedAudioBaseSingleTrigger : MixedAudioBase
    {
        [SerializeField] private StringSerializedAudioTrigger trigger = null;
        public AudioTrigger Trigger { get { return trigger.Value; } }


        /// <summary>
        /// A NONE trigger is logged and not registered, so that asset can never be played.
        /// </summary>
        public override void PopulateAudioManager(Dictionary<AudioTrigger, MixedAudioBase> audio_table)
        {
            if (trigger == AudioTrigger.NONE)
            {
                Debug.LogWarning("[AUDIO] Invalid audiotrigger (NONE) found on asset: " + name);
            }
            else
            {
                PopulateAudioManager(audio_table, trigger.Value);
            }
        }
    }
}
