/*
 * Declares four memberless marker attributes: two for classes, two for fields, the first pair
 * public.
 */
using System;
using UnityEngine;

namespace Utility.JSON
{
	[AttributeUsage(AttributeTargets.Class)]
	public class JSONSerializable : Attribute
	{

	}
	[AttributeUsage(AttributeTargets.Field)]
	public class JSONSerializeField : Attribute
	{

	}
	[AttributeUsage(AttributeTargets.Class)]
	class Savable : Attribute
	{

	}
	[AttributeUsage(AttributeTargets.Field)]
	class SaveField : Attribute
	{

	}
}
