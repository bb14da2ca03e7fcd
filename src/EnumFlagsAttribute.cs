/*
 * Marker property attribute that carries no data and only tags a serialized field.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
	public EnumFlagsAttribute() { }
}
