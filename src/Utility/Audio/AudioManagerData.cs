/*
 * Empty ScriptableObject type with no fields or behaviour.
 */
using UnityEngine;

namespace Utility.Audio
{
    public class AudioManagerData : ScriptableObject
    {
    }
}
