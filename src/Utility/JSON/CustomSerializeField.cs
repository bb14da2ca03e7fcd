using System;

namespace Utility.JSON
{
	/// <summary>
	/// Marks a field written and read by its owner's ICustomSerializer methods. A non-public field
	/// with this attribute is serializable too (see ReflectionHelper.GetSerializableFields).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class CustomSerializeField : Attribute
	{

	}
}
