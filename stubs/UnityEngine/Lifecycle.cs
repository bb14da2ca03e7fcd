// Stand-in for the engine's player loop internals: the registries of live objects, message methods
// found by reflection (Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy,
// OnTriggerEnter), activation, end-of-frame destruction and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineCore
	{
		internal sealed class Messages
		{
			internal MethodInfo Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy, OnTriggerEnter;
		}

		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Scene GameObjects, MonoBehaviours and colliders in creation order (destroyed ones until the next compaction).</summary>
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<Type, Messages> messageTable = new Dictionary<Type, Messages>();
		/// <summary>While above zero, Awake/OnEnable wait (Instantiate copying, scene building).</summary>
		internal static int suspended;
		/// <summary>While above zero, new GameObjects are assets (a prefab being read).</summary>
		internal static int loadingAssets;
		private static int phase;

		internal static Messages MessagesOf(Type type)
		{
			if (!messageTable.TryGetValue(type, out Messages messages))
			{
				// Only these eight messages are looked up, so the stub never calls others that
				// Unity sends, such as FixedUpdate, OnGUI or OnApplicationQuit.
				messages = new Messages
				{
					Awake = Find(type, "Awake"),
					Start = Find(type, "Start"),
					Update = Find(type, "Update"),
					LateUpdate = Find(type, "LateUpdate"),
					OnEnable = Find(type, "OnEnable"),
					OnDisable = Find(type, "OnDisable"),
					OnDestroy = Find(type, "OnDestroy"),
					OnTriggerEnter = Find(type, "OnTriggerEnter", typeof(Collider)),
				};
				messageTable[type] = messages;
			}
			return messages;
		}

		private static MethodInfo Find(Type type, string name, params Type[] parameters)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo method = t.GetMethod(name, Members, null, parameters, null);
				if (method != null)
				{
					return method;
				}
			}
			return null;
		}

		/// <summary>A SendMessage receiver: one parameter taking the value, else none.</summary>
		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			MethodInfo without_parameter = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(Members))
				{
					if (method.Name != name)
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 1 && value != null && parameters[0].ParameterType.IsInstanceOfType(value))
					{
						return method;
					}
					if (parameters.Length == 0 && without_parameter == null)
					{
						without_parameter = method;
					}
				}
			}
			return without_parameter;
		}

		/// <summary>Calls a message method; an exception is logged, as the engine does, and play goes on.</summary>
		internal static object Call(object target, MethodInfo method, params object[] arguments)
		{
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(target, arguments);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static IEnumerable<T> Live<T>()
		{
			for (int i = 0; i < objects.Count; i++)
			{
				GameObject game_object = objects[i];
				if (game_object.destroyed || !game_object.activeInHierarchy)
				{
					continue;
				}
				if (game_object is T found)
				{
					yield return found;
				}
				for (int j = 0; j < game_object.components.Count; j++)
				{
					if (game_object.components[j] is T component)
					{
						yield return component;
					}
				}
			}
		}

		/// <summary>Brings every MonoBehaviour of the object and its children in line with its activation.</summary>
		internal static void Refresh(GameObject game_object)
		{
			foreach (Component component in game_object.components.ToArray())
			{
				if (component is MonoBehaviour behaviour)
				{
					UpdateState(behaviour);
				}
			}
			foreach (Transform child in game_object.transform.m_Children.ToArray())
			{
				Refresh(child.go);
			}
		}

		/// <summary>Awake the first time the object is active; OnEnable/OnDisable when active-and-enabled changes.</summary>
		internal static void UpdateState(MonoBehaviour behaviour)
		{
			if (suspended > 0 || behaviour.destroyed || behaviour.go.isAsset)
			{
				return;
			}
			bool active = behaviour.go.activeInHierarchy;
			if (active && !behaviour.awoken)
			{
				behaviour.awoken = true;
				Call(behaviour, behaviour.messages.Awake);
				active = !behaviour.destroyed && behaviour.go.activeInHierarchy;
			}
			if (!active)
			{
				StopCoroutines(behaviour);
			}
			bool on = active && behaviour.enabled;
			if (on != behaviour.isOn)
			{
				behaviour.isOn = on;
				Call(behaviour, on ? behaviour.messages.OnEnable : behaviour.messages.OnDisable);
			}
		}

		/// <summary>Start, once, for every enabled behaviour that has not started: before physics and the first Update.</summary>
		internal static void StartPending()
		{
			int count = behaviours.Count;
			for (int i = 0; i < count && i < behaviours.Count; i++)
			{
				MonoBehaviour behaviour = behaviours[i];
				if (behaviour.isOn && !behaviour.started)
				{
					behaviour.started = true;
					if (Call(behaviour, behaviour.messages.Start) is IEnumerator routine)
					{
						behaviour.StartCoroutine(routine);
					}
				}
			}
		}

		/// <summary>Update or LateUpdate on every enabled behaviour that has started.</summary>
		internal static void Update(Func<Messages, MethodInfo> message)
		{
			int count = behaviours.Count;
			for (int i = 0; i < count && i < behaviours.Count; i++)
			{
				MonoBehaviour behaviour = behaviours[i];
				if (behaviour.isOn && behaviour.started)
				{
					Call(behaviour, message(behaviour.messages));
				}
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (!(obj is null))
			{
				pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			}
		}

		/// <summary>End of frame: every Destroy whose time has come.</summary>
		internal static void ProcessDestroys()
		{
			for (int i = 0; i < pendingDestroys.Count; i++)
			{
				if (pendingDestroys[i].Value <= Time.time)
				{
					Object obj = pendingDestroys[i].Key;
					pendingDestroys.RemoveAt(i--);
					DestroyNow(obj);
				}
			}
			Compact();
		}

		internal static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		/// <summary>Children first; OnDisable then OnDestroy (if it ever woke) per MonoBehaviour; then the object equals null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed)
			{
				return;
			}
			if (obj is GameObject game_object)
			{
				foreach (Transform child in game_object.transform.m_Children.ToArray())
				{
					DestroyNow(child.go);
				}
				foreach (Component component in game_object.components.ToArray())
				{
					DestroyComponent(component);
				}
				game_object.transform.Attach(null);
			}
			else if (obj is Component component)
			{
				// Destroying a Transform here returns silently and leaves it in place, while Unity
				// refuses it with a logged error.
				if (component is Transform)
				{
					return;
				}
				DestroyComponent(component);
				component.go.components.Remove(component);
			}
			obj.destroyed = true;
		}

		private static void DestroyComponent(Component component)
		{
			if (component is MonoBehaviour behaviour && !behaviour.destroyed)
			{
				if (behaviour.isOn)
				{
					behaviour.isOn = false;
					Call(behaviour, behaviour.messages.OnDisable);
				}
				StopCoroutines(behaviour);
				if (behaviour.awoken)
				{
					Call(behaviour, behaviour.messages.OnDestroy);
				}
			}
			component.destroyed = true;
		}

		/// <summary>Destroys every root object not kept with DontDestroyOnLoad (all of them when everything is set).</summary>
		internal static void DestroyRoots(bool everything)
		{
			foreach (GameObject game_object in objects.ToArray())
			{
				if (game_object.transform.m_Parent is null && (everything || !game_object.dontDestroyOnLoad))
				{
					DestroyNow(game_object);
				}
			}
			Compact();
		}

		internal static void Reset()
		{
			suspended = 0;
			loadingAssets = 0;
			DestroyRoots(true);
			objects.Clear();
			behaviours.Clear();
			colliders.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			Coroutine coroutine = new Coroutine { owner = owner };
			coroutine.stack.Push(routine);
			owner.routines.Add(coroutine);
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in owner.routines)
			{
				coroutine.done = true;
			}
			owner.routines.Clear();
		}

		/// <summary>Runs the coroutine to its next wait; a yielded IEnumerator runs nested at once.</summary>
		private static void Advance(Coroutine coroutine)
		{
			while (!coroutine.done)
			{
				IEnumerator top = coroutine.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(coroutine, false);
					return;
				}
				if (coroutine.done)
				{
					return;
				}
				if (!more)
				{
					coroutine.stack.Pop();
					if (coroutine.stack.Count == 0)
					{
						Finish(coroutine, true);
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					coroutine.stack.Push(nested);
					continue;
				}
				coroutine.wait = current;
				coroutine.frame = Time.frameCount;
				coroutine.phase = phase;
				if (current is WaitForSeconds seconds)
				{
					coroutine.until = Time.time + seconds.seconds;
				}
				if (current is Coroutine other)
				{
					other.waiter = coroutine;
				}
				return;
			}
		}

		private static void Finish(Coroutine coroutine, bool completed)
		{
			coroutine.done = true;
			coroutine.owner.routines.Remove(coroutine);
			Coroutine waiter = coroutine.waiter;
			if (completed && waiter != null && !waiter.done && waiter.wait == coroutine)
			{
				Advance(waiter);
			}
		}

		/// <summary>null, 0 and anything else wait a frame; WaitForSeconds scaled time; WaitForEndOfFrame the end phase.</summary>
		private static bool Ready(Coroutine coroutine, bool end_of_frame)
		{
			object wait = coroutine.wait;
			if (wait is WaitForEndOfFrame)
			{
				return end_of_frame && coroutine.phase < phase;
			}
			if (end_of_frame || coroutine.frame >= Time.frameCount)
			{
				return false;
			}
			if (wait is WaitForSeconds)
			{
				return Time.time >= coroutine.until;
			}
			if (wait is AsyncOperation operation)
			{
				return operation.isDone;
			}
			if (wait is Coroutine other)
			{
				return other.done;
			}
			// Any other yielded value resumes one frame later, including a WaitForFixedUpdate, for
			// which Unity waits for the next fixed step instead.
			return true;
		}

		internal static void RunCoroutines(bool end_of_frame)
		{
			phase++;
			int count = coroutines.Count;
			for (int i = 0; i < count && i < coroutines.Count; i++)
			{
				Coroutine coroutine = coroutines[i];
				if (!coroutine.done && Ready(coroutine, end_of_frame))
				{
					Advance(coroutine);
				}
			}
		}
	}
}
