using System;
using UnityEngine;
using Utility.JSON;

namespace Utility.Setting
{
	/// <summary>
	/// Holds any value as a string; the typed getters parse it back on each call.
	/// </summary>
	[Serializable]
	public class Setting
	{
		[SerializeField]
		public string id;

		[SerializeField]
		private string value;

		public Setting()
		{

		}

		public Setting(string id, string value)
		{
			this.id = id;
			this.value = value;
		}

		/// <summary>
		/// Gets the value
		/// </summary>
		/// <typeparam name="T">The type to convert the value to</typeparam>
		public T GetValue<T>()
		{
			Type T_type = typeof(T);

			if (T_type.IsEnum)
			{
				// Enum names match regardless of case.
				return (T)Enum.Parse(T_type, value, true);
			}

			return (T)Convert.ChangeType(value, T_type = typeof(T));
		}

		/// <summary>
		/// Sets the value
		/// </summary>
		/// <typeparam name="T">The type of the value we're going to assign</typeparam>
		public virtual void SetValue<T>(T value)
		{
			// Formats with the current culture, as do the Parse calls below. true is stored as
			// "True", which GetValueAsBool reads back.
			this.value = value.ToString();
		}

		public string GetValue()
		{
			return this.value;
		}

		public int GetValueAsInt()
		{
			// Throws when the string is null or not an integer.
			return int.Parse(this.value);
		}

		public float GetValueAsFloat()
		{
			return float.Parse(this.value);
		}

		public bool GetValueAsBool()
		{
			return bool.Parse(this.value);
		}
	}
}
