// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject: components
// forward to their GameObject; enabling raises OnEnable/OnDisable; MonoBehaviours run coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return this.go; } }

		public Transform transform { get { return this.go.transform; } }

		public string tag { get { return this.go.tag; } set { this.go.tag = value; } }

		public T GetComponent<T>() { return this.go.GetComponent<T>(); }

		public Component GetComponent(string type) { return this.go.GetComponent(type); }

		public T GetComponentInChildren<T>() { return this.go.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return this.go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			this.go.SendMessage(methodName, null, options);
		}
	}

	public class Behaviour : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return this.m_Enabled; }
			set
			{
				if (this.m_Enabled == value)
				{
					return;
				}
				this.m_Enabled = value;
				if (this is MonoBehaviour behaviour)
				{
					EngineCore.UpdateState(behaviour);
				}
			}
		}

		public bool isActiveAndEnabled { get { return this.m_Enabled && this.go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal EngineCore.Messages messages;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		/// <summary>OnEnable was sent and OnDisable not since.</summary>
		[NonSerialized] internal bool isOn;
		[NonSerialized] internal List<Coroutine> routines = new List<Coroutine>();

		/// <summary>Runs the routine up to its first yield now; it stops when this object is deactivated or destroyed.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (this.go.isAsset || !this.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + this.name + "' is inactive!");
				return null;
			}
			return EngineCore.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			EngineCore.StopCoroutines(this);
		}
	}

	/// <summary>
	/// Empty in this stub, whereas Unity's ScriptableObject has members of its own, such as the
	/// static CreateInstance.
	/// </summary>
	public class ScriptableObject : Object
	{
	}
}
