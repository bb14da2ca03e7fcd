/*
 * Unity event carrying the property type, old value and new value.
 */
using UnityEngine;
using UnityEngine.Events;

public class PropertyChangedEvent : UnityEvent<PropertyType, int, int>
{
}
