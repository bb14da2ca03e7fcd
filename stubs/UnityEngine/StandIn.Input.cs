// Stand-in-only entries (no engine counterpart) for the host and the tests: they set the state that
// UnityEngine.Input reports. Each change shows in the Down / Up queries during the next frame.
namespace UnityEngine
{
	public static partial class StandIn
	{
		public static void Press(KeyCode key) { Input.keys.Set(key, true); }
		public static void Release(KeyCode key) { Input.keys.Set(key, false); }
		/// <summary>An Input Manager button by name, e.g. "Arcade Bomb".</summary>
		public static void SetButton(string name, bool down) { Input.buttons.Set(name, down); }
		/// <summary>0 left, 1 right, 2 middle.</summary>
		public static void SetMouseButton(int button, bool down) { Input.mouseButtons.Set(button, down); }
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		/// <summary>Text reported by inputString for the next frame.</summary>
		public static void TypeText(string text) { Input.pendingInputString += text; }
	}
}
