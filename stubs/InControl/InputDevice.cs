// Stands in for the InControl plug-in: input devices. No hardware is read; the host and the tests
// attach devices with InputManager.AttachDevice and press their controls with SetControl.
using System.Collections.Generic;

namespace InControl
{
	public enum InputControlType
	{
		Action1,
		Action2,
		Action3,
		Action4,
		Command,
		LeftBumper,
		RightBumper,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
		LeftStickUp,
		LeftStickDown,
		LeftStickLeft,
		LeftStickRight
	}

	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice();

		private readonly HashSet<InputControlType> pressedControls = new HashSet<InputControlType>();

		public bool IsAttached { get; internal set; }
		public bool IsUnknown { get; protected set; }

		/// <summary>
		/// Stand-in only: holds or lets go of a control. Action sets read it on the next frame.
		/// </summary>
		public void SetControl(InputControlType control, bool pressed)
		{
			if (pressed)
				this.pressedControls.Add(control);
			else
				this.pressedControls.Remove(control);
		}

		internal bool GetState(InputControlType control)
		{
			return this.pressedControls.Contains(control);
		}
	}

	/// <summary>
	/// A joystick known to the engine by its number. An unknown one has no controller profile.
	/// </summary>
	public class UnityInputDevice : InputDevice
	{
		public UnityInputDevice(int joystickId, bool isUnknown = false)
		{
			this.JoystickId = joystickId;
			this.IsUnknown = isUnknown;
		}

		public int JoystickId { get; private set; }
	}
}
