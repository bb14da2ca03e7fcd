// Stands in for the InControl plug-in: keyboard keys and their names.
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// This stub's Key lists only letters, digits, arrows, a few editing keys, the two shifts and
	/// the keypad, unlike InControl's own enum, which has more, such as function keys and the Alt
	/// and Control modifiers.
	/// </summary>
	public enum Key
	{
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Key0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
		LeftArrow, RightArrow, UpArrow, DownArrow,
		Space, Return, Escape, Backspace, Tab, LeftShift, RightShift,
		Pad0, Pad1, Pad2, Pad3, Pad4, Pad5, Pad6, Pad7, Pad8, Pad9,
		PadPlus, PadMinus, PadEnter
	}

	/// <summary>
	/// A key, its display name and the engine key code that presses it.
	/// </summary>
	public struct KeyInfo
	{
		public static readonly KeyInfo[] KeyList = new KeyInfo[]
		{
			new KeyInfo(Key.A, "A", KeyCode.A), new KeyInfo(Key.B, "B", KeyCode.B), new KeyInfo(Key.C, "C", KeyCode.C),
			new KeyInfo(Key.D, "D", KeyCode.D), new KeyInfo(Key.E, "E", KeyCode.E), new KeyInfo(Key.F, "F", KeyCode.F),
			new KeyInfo(Key.G, "G", KeyCode.G), new KeyInfo(Key.H, "H", KeyCode.H), new KeyInfo(Key.I, "I", KeyCode.I),
			new KeyInfo(Key.J, "J", KeyCode.J), new KeyInfo(Key.K, "K", KeyCode.K), new KeyInfo(Key.L, "L", KeyCode.L),
			new KeyInfo(Key.M, "M", KeyCode.M), new KeyInfo(Key.N, "N", KeyCode.N), new KeyInfo(Key.O, "O", KeyCode.O),
			new KeyInfo(Key.P, "P", KeyCode.P), new KeyInfo(Key.Q, "Q", KeyCode.Q), new KeyInfo(Key.R, "R", KeyCode.R),
			new KeyInfo(Key.S, "S", KeyCode.S), new KeyInfo(Key.T, "T", KeyCode.T), new KeyInfo(Key.U, "U", KeyCode.U),
			new KeyInfo(Key.V, "V", KeyCode.V), new KeyInfo(Key.W, "W", KeyCode.W), new KeyInfo(Key.X, "X", KeyCode.X),
			new KeyInfo(Key.Y, "Y", KeyCode.Y), new KeyInfo(Key.Z, "Z", KeyCode.Z),
			new KeyInfo(Key.Key0, "0", KeyCode.Alpha0), new KeyInfo(Key.Key1, "1", KeyCode.Alpha1), new KeyInfo(Key.Key2, "2", KeyCode.Alpha2),
			new KeyInfo(Key.Key3, "3", KeyCode.Alpha3), new KeyInfo(Key.Key4, "4", KeyCode.Alpha4), new KeyInfo(Key.Key5, "5", KeyCode.Alpha5),
			new KeyInfo(Key.Key6, "6", KeyCode.Alpha6), new KeyInfo(Key.Key7, "7", KeyCode.Alpha7), new KeyInfo(Key.Key8, "8", KeyCode.Alpha8),
			new KeyInfo(Key.Key9, "9", KeyCode.Alpha9),
			new KeyInfo(Key.LeftArrow, "Left Arrow", KeyCode.LeftArrow), new KeyInfo(Key.RightArrow, "Right Arrow", KeyCode.RightArrow),
			new KeyInfo(Key.UpArrow, "Up Arrow", KeyCode.UpArrow), new KeyInfo(Key.DownArrow, "Down Arrow", KeyCode.DownArrow),
			new KeyInfo(Key.Space, "Space", KeyCode.Space), new KeyInfo(Key.Return, "Return", KeyCode.Return),
			new KeyInfo(Key.Escape, "Escape", KeyCode.Escape), new KeyInfo(Key.Backspace, "Backspace", KeyCode.Backspace),
			new KeyInfo(Key.Tab, "Tab", KeyCode.Tab),
			new KeyInfo(Key.LeftShift, "Left Shift", KeyCode.LeftShift), new KeyInfo(Key.RightShift, "Right Shift", KeyCode.RightShift),
			new KeyInfo(Key.Pad0, "Num 0", KeyCode.Keypad0), new KeyInfo(Key.Pad1, "Num 1", KeyCode.Keypad1), new KeyInfo(Key.Pad2, "Num 2", KeyCode.Keypad2),
			new KeyInfo(Key.Pad3, "Num 3", KeyCode.Keypad3), new KeyInfo(Key.Pad4, "Num 4", KeyCode.Keypad4), new KeyInfo(Key.Pad5, "Num 5", KeyCode.Keypad5),
			new KeyInfo(Key.Pad6, "Num 6", KeyCode.Keypad6), new KeyInfo(Key.Pad7, "Num 7", KeyCode.Keypad7), new KeyInfo(Key.Pad8, "Num 8", KeyCode.Keypad8),
			new KeyInfo(Key.Pad9, "Num 9", KeyCode.Keypad9),
			new KeyInfo(Key.PadPlus, "Num +", KeyCode.KeypadPlus), new KeyInfo(Key.PadMinus, "Num -", KeyCode.KeypadMinus),
			new KeyInfo(Key.PadEnter, "Num Enter", KeyCode.KeypadEnter)
		};

		private readonly KeyCode keyCode;

		private KeyInfo(Key key, string name, KeyCode key_code)
		{
			this.Key = key;
			this.Name = name;
			this.keyCode = key_code;
		}

		public Key Key { get; private set; }
		public string Name { get; private set; }

		public bool IsPressed
		{
			get { return Input.GetKey(this.keyCode); }
		}
	}
}
