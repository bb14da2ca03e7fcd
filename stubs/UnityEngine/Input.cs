// Stand-in for UnityEngine.Input (the engine's input state): keys, Input Manager buttons, mouse and
// typed text are read from a state that the host and the tests set through StandIn (StandIn.Input.cs).
// A change shows in GetKeyDown (and the button and mouse forms) for exactly the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		/// <summary>Held state plus the presses and releases since the last frame began.</summary>
		internal class Channel<T>
		{
			private readonly HashSet<T> held = new HashSet<T>();
			private HashSet<T> pendingDown = new HashSet<T>(), pendingUp = new HashSet<T>();
			private HashSet<T> down = new HashSet<T>(), up = new HashSet<T>();

			internal void Set(T item, bool is_down)
			{
				if (is_down ? this.held.Add(item) : this.held.Remove(item)) (is_down ? this.pendingDown : this.pendingUp).Add(item);
			}

			internal void BeginFrame()
			{
				HashSet<T> old_down = this.down, old_up = this.up;
				this.down = this.pendingDown;
				this.up = this.pendingUp;
				old_down.Clear();
				old_up.Clear();
				this.pendingDown = old_down;
				this.pendingUp = old_up;
			}

			internal void Clear()
			{
				this.held.Clear();
				this.pendingDown.Clear();
				this.pendingUp.Clear();
				this.down.Clear();
				this.up.Clear();
			}

			internal bool Held(T item) { return this.held.Contains(item); }
			internal bool Down(T item) { return this.down.Contains(item); }
			internal bool Up(T item) { return this.up.Contains(item); }
			internal bool AnyDown { get { return this.down.Count > 0; } }
		}

		internal static readonly Channel<KeyCode> keys = new Channel<KeyCode>();
		internal static readonly Channel<string> buttons = new Channel<string>();
		internal static readonly Channel<int> mouseButtons = new Channel<int>();
		internal static string pendingInputString = "";

		static Input()
		{
			StandIn.FrameStart += BeginFrame;
			StandIn.OnReset += Reset;
		}

		public static bool GetKey(KeyCode key) { return keys.Held(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Down(key); }
		public static bool GetButton(string buttonName) { return buttons.Held(buttonName); }
		public static bool GetButtonDown(string buttonName) { return buttons.Down(buttonName); }
		public static bool GetMouseButton(int button) { return mouseButtons.Held(button); }
		public static bool GetMouseButtonDown(int button) { return mouseButtons.Down(button); }
		public static bool GetMouseButtonUp(int button) { return mouseButtons.Up(button); }

		/// <summary>A key, button or mouse button went down this frame.</summary>
		public static bool anyKeyDown { get { return keys.AnyDown || buttons.AnyDown || mouseButtons.AnyDown; } }

		/// <summary>Text typed since the last frame.</summary>
		public static string inputString { get; private set; } = "";
		/// <summary>Pixels from the bottom left of the screen.</summary>
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>No scroll wheel is modelled.</summary>
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

		/// <summary>At the start of each frame (StandIn.FrameStart): the changes since the last frame become this frame's edges.</summary>
		private static void BeginFrame()
		{
			keys.BeginFrame();
			buttons.BeginFrame();
			mouseButtons.BeginFrame();
			inputString = pendingInputString;
			pendingInputString = "";
		}

		private static void Reset()
		{
			keys.Clear();
			buttons.Clear();
			mouseButtons.Clear();
			inputString = pendingInputString = "";
			mousePosition = Vector3.zero;
		}
	}
}
