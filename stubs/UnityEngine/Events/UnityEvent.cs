// Stands in for UnityEngine.Events.UnityEvent: runtime listeners only (no persistent calls from
// scenes). Invoke runs the listeners present when it starts, so adding or removing one during
// Invoke takes effect from the next Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized]
		private List<Delegate> calls;
		[NonSerialized]
		private Delegate[] executing;

		internal void AddCall(Delegate call)
		{
			if (this.calls == null)
			{
				this.calls = new List<Delegate>();
			}

			this.calls.Add(call);
			this.executing = null;
		}

		// Removes every listener equal to the given one: same method on the same target.
		internal void RemoveCall(Delegate call)
		{
			if (this.calls != null && this.calls.RemoveAll(c => c.Equals(call)) > 0)
			{
				this.executing = null;
			}
		}

		public void RemoveAllListeners()
		{
			this.calls = null;
			this.executing = null;
		}

		// A listener whose target is a destroyed Object is skipped, as the engine does.
		internal static bool Live(Delegate call)
		{
			Object target = call.Target as Object;
			return ReferenceEquals(target, null) || target != null;
		}

		internal Delegate[] Calls()
		{
			if (this.executing == null)
			{
				this.executing = (this.calls == null) ? new Delegate[0] : this.calls.ToArray();
			}

			return this.executing;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { this.AddCall(call); }
		public void RemoveListener(UnityAction call) { this.RemoveCall(call); }

		public void Invoke()
		{
			foreach (Delegate call in this.Calls())
			{
				if (Live(call))
					((UnityAction)call)();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { this.AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { this.RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in this.Calls())
			{
				if (Live(call))
					((UnityAction<T0>)call)(arg0);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { this.AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { this.RemoveCall(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate call in this.Calls())
			{
				if (Live(call))
					((UnityAction<T0, T1>)call)(arg0, arg1);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { this.AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { this.RemoveCall(call); }

		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (Delegate call in this.Calls())
			{
				if (Live(call))
					((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
			}
		}
	}
}
