/*
 * Unity event carrying a PropertyModifierEventType.
 */
using UnityEngine;
using UnityEngine.Events;

public class PropertyModifierEvent : UnityEvent<PropertyModifierEventType>
{


}
