// Stand-in for UnityEngine.GameObject: a named node holding components (the first is its Transform),
// with activation, tag and layer, component look-up, SendMessage by method name and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		DontRequireReceiver
	}

	public enum PrimitiveType
	{
		Cube,
		Quad
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_Active = true;
		internal bool dontDestroyOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.m_Name = name;
			this.isAsset = EngineCore.loadingAssets > 0;
			this.AddRaw(typeof(Transform));
			if (!this.isAsset)
			{
				EngineCore.objects.Add(this);
			}
		}

		public Transform transform { get { return (Transform)this.components[0]; } }

		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return this.m_Active; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = this.transform.m_Parent;
				return this.m_Active && (parent is null || parent.go.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (this.m_Active == value)
			{
				return;
			}
			this.m_Active = value;
			EngineCore.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)this.AddComponent(typeof(T));
		}

		/// <summary>Adds what [RequireComponent] asks for first; Awake and OnEnable run at once on an active object.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType.IsAbstract)
			{
				Debug.LogError("Cannot add the abstract component " + componentType.Name);
				return null;
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && !required.IsAbstract && this.GetComponent(required) == null)
					{
						this.AddComponent(required);
					}
				}
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				return this.ReplaceTransform(componentType);
			}
			Component component = this.AddRaw(componentType);
			if (component is MonoBehaviour behaviour)
			{
				EngineCore.UpdateState(behaviour);
			}
			return component;
		}

		/// <summary>Creates and registers a component without lifecycle messages.</summary>
		internal Component AddRaw(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.go = this;
			this.components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				behaviour.messages = EngineCore.MessagesOf(componentType);
				if (!this.isAsset)
				{
					EngineCore.behaviours.Add(behaviour);
				}
			}
			if (component is Collider collider && !this.isAsset)
			{
				EngineCore.colliders.Add(collider);
			}
			return component;
		}

		/// <summary>A RectTransform takes the plain Transform's place, keeping its values, parent and children.</summary>
		private Transform ReplaceTransform(Type transformType)
		{
			Transform old = this.transform;
			if (transformType.IsInstanceOfType(old))
			{
				return old;
			}
			Transform replacement = (Transform)Activator.CreateInstance(transformType, true);
			replacement.go = this;
			replacement.m_LocalPosition = old.m_LocalPosition;
			replacement.m_LocalRotation = old.m_LocalRotation;
			replacement.m_LocalScale = old.m_LocalScale;
			replacement.m_Children = old.m_Children;
			foreach (Transform child in replacement.m_Children)
			{
				child.m_Parent = replacement;
			}
			replacement.m_Parent = old.m_Parent;
			if (!(old.m_Parent is null))
			{
				List<Transform> siblings = old.m_Parent.m_Children;
				siblings[siblings.IndexOf(old)] = replacement;
			}
			this.components[0] = replacement;
			old.destroyed = true;
			return replacement;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in this.components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in this.components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>By class name (simple or full).</summary>
		public Component GetComponent(string type)
		{
			foreach (Component component in this.components)
			{
				Type component_type = component.GetType();
				if (component_type.Name == type || component_type.FullName == type)
				{
					return component;
				}
			}
			return null;
		}

		/// <summary>This object first, then its children depth first; inactive objects are skipped.</summary>
		public T GetComponentInChildren<T>()
		{
			List<T> found = new List<T>();
			if (this.activeInHierarchy)
			{
				Collect(this, found, true);
			}
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			if (this.activeInHierarchy)
			{
				Collect(this, found, false);
			}
			return found.ToArray();
		}

		private static void Collect<T>(GameObject game_object, List<T> found, bool first_only)
		{
			foreach (Component component in game_object.components)
			{
				if (component is T match)
				{
					found.Add(match);
					if (first_only)
					{
						return;
					}
				}
			}
			foreach (Transform child in game_object.transform.m_Children)
			{
				if (child.go.m_Active)
				{
					Collect(child.go, found, first_only);
					if (first_only && found.Count > 0)
					{
						return;
					}
				}
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			this.SendMessage(methodName, null, options);
		}

		/// <summary>Calls every method of that name (any visibility) on this object's MonoBehaviours; inactive objects get nothing.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (this.activeInHierarchy)
			{
				foreach (Component component in this.components.ToArray())
				{
					MethodInfo method = component is MonoBehaviour ? EngineCore.FindMessage(component.GetType(), methodName, value) : null;
					if (method != null)
					{
						EngineCore.Call(component, method, method.GetParameters().Length == 0 ? null : new[] { value });
					}
				}
			}
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject primitive = new GameObject(type.ToString());
			primitive.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
			primitive.AddComponent<MeshRenderer>();
			// Every primitive gets a BoxCollider here, a flat one for Quad; Unity gives a Quad a
			// MeshCollider and only a Cube a BoxCollider.
			BoxCollider collider = primitive.AddComponent<BoxCollider>();
			if (type == PrimitiveType.Quad)
			{
				collider.size = new Vector3(1f, 1f, 0f);
			}
			return primitive;
		}

		/// <summary>First active object of that name.</summary>
		public static GameObject Find(string name)
		{
			// The whole name is compared here; Unity reads a name containing '/' as a path through
			// the hierarchy.
			return EngineCore.objects.Find(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just finds nothing here; Unity throws a UnityException for
			// a tag missing from the tag manager.
			return EngineCore.objects.Find(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);
		}
	}
}
