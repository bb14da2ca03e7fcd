/*
 * Music channel behaviour, looping one clip at a time, under the Ambience ID.
 */
using UnityEngine;

namespace Utility.Audio
{
    public class ChannelAmbience : ChannelMusic

    {
        public override AudioChannelID ID { get { return AudioChannelID.Ambience; } }
    }
}
