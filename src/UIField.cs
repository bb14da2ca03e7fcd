using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A labelled value control made by UIComponentFactory.InstantiateField: a toggle for bool, an input
/// field for numbers and strings, and a combo box, read through its input field, for enums.
/// Numbers are written and parsed with the invariant culture.
/// </summary>
public class UIField : MonoBehaviour
{
	public InputField inputField;
	public Toggle toggle;

	public void SetValue(object value)
	{
		if (this.toggle != null)
		{
			this.toggle.isOn = (bool)value;
		}
		else
		{
			this.inputField.text = Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	public T GetValue<T>()
	{
		return (T)GetValue(typeof(T));
	}

	/// <summary>
	/// Text that does not parse as the type throws.
	/// </summary>
	public object GetValue(Type type)
	{
		if (this.toggle != null)
		{
			return this.toggle.isOn;
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, this.inputField.text);
		}
		return Convert.ChangeType(this.inputField.text, type, CultureInfo.InvariantCulture);
	}
}
