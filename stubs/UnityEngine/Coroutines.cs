// Stand-in for the engine's coroutine and loading handles: Coroutine, WaitForSeconds,
// WaitForEndOfFrame, AsyncOperation and ResourceRequest.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		/// <summary>The routine and the nested IEnumerators it yielded, innermost on top.</summary>
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal int frame;
		internal int phase;
		internal float until;
		/// <summary>The coroutine that yielded this one; it resumes as soon as this one ends.</summary>
		internal Coroutine waiter;
	}

	/// <summary>Waits in scaled time.</summary>
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	public class AsyncOperation
	{
		internal string sceneName;

		/// <summary>While false, a scene load stops at progress 0.9.</summary>
		public bool allowSceneActivation { get; set; } = true;

		public bool isDone { get; internal set; }

		public float progress { get; internal set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
