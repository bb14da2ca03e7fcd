// Stands in for the InControl plug-in: player actions, their sets and the controls they read as.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public class OneAxisInputControl
	{
		internal float value;

		public bool IsPressed { get; private set; }
		public bool WasPressed { get; private set; }

		internal void UpdateWithValue(float value)
		{
			bool is_pressed = value != 0f;
			this.value = value;
			this.WasPressed = is_pressed && !this.IsPressed;
			this.IsPressed = is_pressed;
		}
	}

	/// <summary>
	/// X runs left to right and Y down to up, each from -1 to 1.
	/// </summary>
	public class TwoAxisInputControl
	{
		public float X { get; private set; }
		public float Y { get; private set; }

		public Vector2 Value
		{
			get { return new Vector2(this.X, this.Y); }
		}

		internal void UpdateWithAxes(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}
	}

	/// <summary>
	/// On while any of its bindings is on; the value is the highest of theirs.
	/// </summary>
	public class PlayerAction : OneAxisInputControl
	{
		private readonly List<BindingSource> bindings = new List<BindingSource>();

		internal PlayerAction()
		{
		}

		public void AddDefaultBinding(InputControlType control)
		{
			AddBinding(new DeviceBindingSource(control));
		}

		/// <summary>
		/// Several keys make one combination, on while all of them are held.
		/// </summary>
		public void AddDefaultBinding(params Key[] keys)
		{
			AddBinding(new KeyBindingSource(keys));
		}

		public void AddBinding(BindingSource binding)
		{
			if (!this.bindings.Exists(other => other.Equals(binding)))
				this.bindings.Add(binding);
		}

		internal void Update(IList<InputDevice> devices)
		{
			float value = 0f;
			foreach (BindingSource binding in this.bindings)
			{
				foreach (InputDevice device in devices)
				{
					value = Mathf.Max(value, binding.GetValue(device));
				}
			}
			UpdateWithValue(value);
		}
	}

	public class PlayerTwoAxisAction : TwoAxisInputControl
	{
		private readonly PlayerAction negativeX;
		private readonly PlayerAction positiveX;
		private readonly PlayerAction negativeY;
		private readonly PlayerAction positiveY;

		internal PlayerTwoAxisAction(PlayerAction negative_x, PlayerAction positive_x, PlayerAction negative_y, PlayerAction positive_y)
		{
			this.negativeX = negative_x;
			this.positiveX = positive_x;
			this.negativeY = negative_y;
			this.positiveY = positive_y;
		}

		internal void Update()
		{
			UpdateWithAxes(this.positiveX.value - this.negativeX.value, this.positiveY.value - this.negativeY.value);
		}
	}

	/// <summary>
	/// Lives from construction until Destroy. With no Device its actions read every attached
	/// device; with one, only that device. Key bindings read the keyboard either way.
	/// </summary>
	public abstract class PlayerActionSet
	{
		private readonly List<PlayerAction> actions = new List<PlayerAction>();
		private readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

		protected PlayerActionSet()
		{
			InputManager.AddPlayerActionSet(this);
		}

		public InputDevice Device { get; set; }

		protected PlayerAction CreatePlayerAction(string name)
		{
			PlayerAction action = new PlayerAction();
			this.actions.Add(action);
			return action;
		}

		/// <summary>
		/// The game passes left, right, up, down; up makes Y positive (its callers read y == 1 as up).
		/// </summary>
		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction left, PlayerAction right, PlayerAction up, PlayerAction down)
		{
			PlayerTwoAxisAction action = new PlayerTwoAxisAction(left, right, down, up);
			this.twoAxisActions.Add(action);
			return action;
		}

		public void Destroy()
		{
			InputManager.RemovePlayerActionSet(this);
		}

		internal void Update(List<InputDevice> attached_devices)
		{
			// InputDevice.Null stands for no device, so device-free bindings are read at least once.
			List<InputDevice> devices = new List<InputDevice> { InputDevice.Null };
			if (this.Device != null)
				devices.Add(this.Device);
			else
				devices.AddRange(attached_devices);

			foreach (PlayerAction action in this.actions)
			{
				action.Update(devices);
			}
			foreach (PlayerTwoAxisAction action in this.twoAxisActions)
			{
				action.Update();
			}
		}
	}
}
