/*
 * Gets and sets the text of the UI Text on this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class StringProperty : PropertyBase
{
	public override string GetValue()
	{
		return this.GetComponent<Text>().text;
	}

	public override void SetValue(string value)
	{
		this.GetComponent<Text>().text = value;
	}
}
