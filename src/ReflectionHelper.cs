/*
 * Reflection helpers that decide which instance fields of a type count as serializable.
 * GetSerializableFields first requires the type itself to pass IsSerializable, then keeps each
 * field whose own type passes and that is public, carries SerializeField or CustomSerializeField,
 * or belongs to UnityEngine.Rect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using Utility.JSON;

public class ReflectionHelper
{
	public static List<FieldInfo> GetSerializableFields(Type type, bool inherit = true)
	{
		if (IsSerializable(type, inherit))
		{
			FieldInfo[] field_info_table = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			List<FieldInfo> serializable_field_info_list = new List<FieldInfo>();

			for (int i = 0; i < field_info_table.Length; ++i)
			{
				FieldInfo field_info = field_info_table[i];
				if (IsSerializable(field_info.FieldType, inherit))
				{
					if ((field_info_table[i].Attributes & (FieldAttributes.Public)) == FieldAttributes.Public)
					{
						serializable_field_info_list.Add(field_info);
					}
					else if (HasAttribute(field_info.GetCustomAttributes(inherit), typeof(UnityEngine.SerializeField)))
					{
						// Private + UnityEngine.SerializeField
						serializable_field_info_list.Add(field_info);
					}
					else if (HasAttribute(field_info.GetCustomAttributes(inherit), typeof(CustomSerializeField)))
					{
						// Private + CustomSerializeField
						serializable_field_info_list.Add(field_info);
					}
					else if (type.FullName == "UnityEngine.Rect")
					{
						// Whitelist for specific Unity types
						serializable_field_info_list.Add(field_info);
					}
				}
			}

			// An empty result turns into null, so callers must check for null rather than for an
			// empty list.
			if (serializable_field_info_list.Count > 0)
			{
				return serializable_field_info_list;
			}
		}

		return null;
	}

	/// <summary>
	/// Matches by exact runtime type, so a subclass of the requested attribute does not count.
	/// </summary>
	public static bool HasAttribute(object[] attribute_table, Type attribute_type)
	{
		for (int j = 0; j < attribute_table.Length; ++j)
		{
			if (attribute_table[j].GetType() == attribute_type)
			{
				return true;
			}
		}

		return false;
	}

	// @INFO: READ THIS; https://msdn.microsoft.com/en-us/library/z2hh1a3w(v=vs.110).aspx
	public static bool IsSerializable(Type type, bool inherit)
	{
		// True for any value type, interface, abstract type, array or UnityEngine.Object subclass;
		// any other type needs [Serializable] (.NET lists no attribute on an array type).
		return (type.IsValueType || type.IsInterface || type.IsAbstract || type.IsArray || typeof(UnityEngine.Object).IsAssignableFrom(type) || HasAttribute(type.GetCustomAttributes(inherit), typeof(SerializableAttribute)));
	}
}
