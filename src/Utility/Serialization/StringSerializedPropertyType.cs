/*
 * Serializable, non-generic form of StringSerializedEnum for PropertyType.
 */
using UnityEngine;

namespace Utility.Serialization
{
    [System.Serializable]
    public class StringSerializedPropertyType : StringSerializedEnum<PropertyType>
    {
    }
}
