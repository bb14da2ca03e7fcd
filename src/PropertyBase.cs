/*
 * Abstract component base that reads and writes some value as a string.
 */
using UnityEngine;

public abstract class PropertyBase : MonoBehaviour
{
	public abstract string GetValue();
	public abstract void SetValue(string value);
}
