// Stand-in for UnityEngine.Object (base of everything the engine owns): name, destroyed objects
// comparing equal to null, Destroy at the end of the frame, Instantiate, FindObject(s)OfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextId;

		internal readonly int m_Id = ++s_NextId;
		internal string m_Name;
		internal bool destroyed;
		/// <summary>Loaded by Resources (prefab, asset, placeholder): never Awake/Update, never found in the scene.</summary>
		internal bool isAsset;

		/// <summary>On a component: its GameObject's name.</summary>
		public string name
		{
			get { return this is Component component ? component.go?.m_Name : this.m_Name; }
			set
			{
				if (this is Component component)
				{
					component.go.m_Name = value;
				}
				else
				{
					this.m_Name = value;
				}
			}
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			EngineCore.Destroy(obj, t);
		}

		public static void DestroyObject(Object obj, float t = 0f)
		{
			EngineCore.Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			EngineCore.DestroyNow(obj);
		}

		/// <summary>Keeps a root GameObject through scene loads; on a child it does nothing, as in the engine.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject game_object = target as GameObject ?? (target as Component)?.gameObject;
			if (game_object != null)
			{
				game_object.dontDestroyOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T found in EngineCore.Live<T>())
			{
				return found;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return new List<T>(EngineCore.Live<T>()).ToArray();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Serializer.Instantiate(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Serializer.Instantiate(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Serializer.Instantiate(original, position, rotation);
		}

		public static bool operator ==(Object a, Object b)
		{
			if (a is null)
			{
				return b is null || b.destroyed;
			}
			if (b is null)
			{
				return a.destroyed;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return !(obj is null) && !obj.destroyed;
		}

		public override bool Equals(object other)
		{
			return other is Object obj ? this == obj : other == null && this.destroyed;
		}

		public override int GetHashCode()
		{
			return this.m_Id;
		}

		public override string ToString()
		{
			return this.name + " (" + this.GetType().FullName + ")";
		}
	}
}
