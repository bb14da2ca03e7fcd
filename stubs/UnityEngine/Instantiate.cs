// Stand-in for the engine's serialization as Instantiate and asset loading use it: which fields are
// serialized (public or [SerializeField], not [NonSerialized]/readonly/static, of a type the engine
// serializes; every field of the engine's own components), deep copies with references into the
// copied tree pointing at the copies, and the engine's defaults (no null string, array, list or
// [Serializable] object after loading or copying).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Serializer
	{
		/// <summary>
		/// Nested serializable objects are cut off once depth passes 7 here, while Unity's
		/// serializer stops at a nesting depth of 10.
		/// </summary>
		private const int MaxDepth = 7;
		private static readonly Dictionary<Type, FieldInfo[]> fieldTable = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type type)
		{
			if (fieldTable.TryGetValue(type, out FieldInfo[] fields))
			{
				return fields;
			}
			List<FieldInfo> found = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
			{
				bool engine_type = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsInitOnly && !field.IsNotSerialized && (engine_type || field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && Serializable(field.FieldType))
					{
						found.Add(field);
					}
				}
			}
			return fieldTable[type] = found.ToArray();
		}

		internal static bool Serializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = Element(type);
				return element != null && Element(element) == null && !element.IsArray && Serializable(element);
			}
			if (type.IsInterface || type.IsAbstract || type.IsGenericType || type.IsPointer || typeof(Delegate).IsAssignableFrom(type) || type.Assembly == typeof(object).Assembly)
			{
				return false;
			}
			return (type.IsValueType && type.Assembly == typeof(Object).Assembly) || (type.Attributes & TypeAttributes.Serializable) != 0;
		}

		/// <summary>The element type of a one-dimensional array or List&lt;&gt;, else null.</summary>
		internal static Type Element(Type type)
		{
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 ? type.GetElementType() : null;
			}
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
		}

		/// <summary>A new instance through its parameterless constructor (any visibility), else a blank one.</summary>
		internal static object Create(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>What the engine leaves in a serialized field that holds nothing.</summary>
		private static object Default(Type type, int depth)
		{
			if (type == typeof(string))
			{
				return "";
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsValueType || typeof(Object).IsAssignableFrom(type) || depth > MaxDepth)
			{
				return null;
			}
			object value = Create(type);
			if (Element(type) == null && !(value is UnityEventBase))
			{
				Normalize(value, depth + 1);
			}
			return value;
		}

		internal static void Normalize(object target, int depth)
		{
			foreach (FieldInfo field in Fields(target.GetType()))
			{
				if (field.GetValue(target) == null)
				{
					object value = Default(field.FieldType, depth);
					if (value != null)
					{
						field.SetValue(target, value);
					}
				}
			}
		}

		private static object Copy(Type type, object value, Dictionary<Object, Object> map, int depth)
		{
			if (value is Object reference)
			{
				return map.TryGetValue(reference, out Object copy) ? copy : reference;
			}
			if (value == null)
			{
				return Default(type, depth);
			}
			if (type.IsPrimitive || type.IsEnum || value is string || (type.IsValueType && type.Assembly == typeof(Object).Assembly))
			{
				return value;
			}
			// A copied UnityEvent starts with no listeners here, while Unity's Instantiate copies
			// its persistent, Inspector-set listeners with the rest of the serialized data.
			if (value is UnityEventBase)
			{
				return Create(type);
			}
			Type element = Element(type);
			if (element != null)
			{
				IList source = (IList)value;
				IList result = type.IsArray ? Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < source.Count; i++)
				{
					object item = Copy(element, source[i], map, depth);
					if (type.IsArray)
					{
						result[i] = item;
					}
					else
					{
						result.Add(item);
					}
				}
				return result;
			}
			if (depth > MaxDepth)
			{
				return null;
			}
			object instance = Create(value.GetType());
			CopyFields(value, instance, map, depth + 1);
			return instance;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			(source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			foreach (FieldInfo field in Fields(source.GetType()))
			{
				field.SetValue(target, Copy(field.FieldType, field.GetValue(source), map, depth));
			}
			(target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
		}

		/// <summary>A GameObject (or a component's GameObject) is copied with its children, then woken in order;
		/// any other object gets a new instance with its serialized fields copied.</summary>
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			if (source == null)
			{
				Object copy = (Object)Create(original.GetType());
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				EngineCore.Messages messages = EngineCore.MessagesOf(copy.GetType());
				EngineCore.Call(copy, messages.Awake);
				EngineCore.Call(copy, messages.OnEnable);
				return copy;
			}
			List<Component> components = new List<Component>();
			GameObject clone;
			EngineCore.suspended++;
			try
			{
				clone = CloneTree(source, null, map, components);
				foreach (Component component in components)
				{
					CopyFields(component, map[component], map, 0);
				}
			}
			finally
			{
				EngineCore.suspended--;
			}
			clone.m_Name = source.m_Name + "(Clone)";
			Transform transform = clone.transform;
			if (position.HasValue)
			{
				transform.position = position.Value;
				transform.rotation = rotation.Value;
			}
			else if (!(source.transform.m_Parent is null))
			{
				transform.position = source.transform.position;
				transform.rotation = source.transform.rotation;
			}
			EngineCore.Refresh(clone);
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> components)
		{
			GameObject clone = new GameObject(source.m_Name);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.m_Active = source.m_Active;
			if (source.transform is RectTransform)
			{
				clone.AddComponent(typeof(RectTransform));
			}
			map[source] = clone;
			foreach (Component component in source.components)
			{
				map[component] = component is Transform ? clone.transform : clone.AddRaw(component.GetType());
				components.Add(component);
			}
			clone.transform.Attach(parent);
			foreach (Transform child in source.transform.m_Children)
			{
				CloneTree(child.go, clone.transform, map, components);
			}
			return clone;
		}
	}
}
