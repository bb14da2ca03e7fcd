/*
 * Wraps an enum value for Unity serialization by also storing its name, so stored data survives
 * renumbering of the enum. Value keeps both fields in step; before serializing an empty name is
 * filled from the value, and after deserializing the value is parsed back from the name. The
 * wrapper converts implicitly to T and int and compares with T by value.
 */
using System;
using UnityEngine;

namespace Utility.Serialization
{
	public class StringSerializableEnumAttribute : PropertyAttribute { }

	/// <summary>
	/// A serializable enum that will serialize the value as the name so it isn't based on its index
	/// </summary>
	[Serializable]
	public class StringSerializedEnum<T> : ISerializationCallbackReceiver where T : struct, IConvertible
	{
		public T Value
		{
			get { return value; }
			set
			{
				this.value = value;
				// Enum.GetName returns null for a number with no named member.
				value_string = Enum.GetName(typeof(T), value);
			}
		}

		[SerializeField]
		private T value;

		[SerializeField]
		private string value_string;

		public void OnBeforeSerialize()
		{
			// Only an empty name is refilled, so a value field changed without the Value setter is
			// replaced by the stored name on load.
			if (value_string == null || value_string == string.Empty)
			{
				value_string = Enum.GetName(typeof(T), value);
			}
		}

		public void OnAfterDeserialize()
		{
			try
			{
				value = (T)Enum.Parse(typeof(T), value_string);
			}
			catch (Exception e)
			{
				// A renamed or removed member, or an empty name, makes Enum.Parse throw, and the
				// value falls back to default(T).
				Debug.LogError("Value " + typeof(T).ToString() + "." + value_string + " no longer exists but a StringSerializedEnum is trying to asign it, reverting to default -> " + e.Message);
				value = default(T);
			}
		}

		// Overrides
		public override bool Equals(System.Object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if (obj.GetType() == typeof(T))
			{
				return value.Equals(obj);
			}

			// Anything other than a T compares by reference.
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static implicit operator T(StringSerializedEnum<T> enum_obj)
		{
			return enum_obj.value;
		}

		public static implicit operator int(StringSerializedEnum<T> enum_obj)
		{
			return enum_obj.value.ToInt32(null);
		}

		public static bool operator ==(T enum_value, StringSerializedEnum<T> enum_obj)
		{
			return enum_value.Equals(enum_obj.value);
		}

		public static bool operator !=(T enum_value, StringSerializedEnum<T> enum_obj)
		{
			return !enum_value.Equals(enum_obj.value);
		}

		public static bool operator ==(StringSerializedEnum<T> enum_obj, T enum_value)
		{
			return enum_obj.value.Equals(enum_value);
		}

		public static bool operator !=(StringSerializedEnum<T> enum_obj, T enum_value)
		{
			return !enum_obj.value.Equals(enum_value);
		}
	}
}
