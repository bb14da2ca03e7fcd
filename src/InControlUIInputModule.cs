/*
 * Drives UI navigation from an InControl action set. On enable it builds fresh submit, cancel and
 * four-way navigate actions with joystick and keyboard defaults, then wires them into the
 * InControlInputModule on the same GameObject, adding that module if it is absent. Disabling
 * destroys the set, so each enable starts from a new one.
 */
using UnityEngine;
using InControl;

public class InControlUIInputModule : MonoBehaviour
{
	public InControlUIBinding Binding { get; private set; }


	void OnEnable()
	{
		this.Binding = new InControlUIBinding();
		this.Binding.SetupDefaultBindingsForJoystick();
		this.Binding.SetupDefaultBindingsForKeyboard();

		InControlInputModule input_module = GetComponent<InControlInputModule>();
		if (input_module == null)
			input_module = this.gameObject.AddComponent<InControlInputModule>();

		// Mouse and mobile input are switched off so only the bound actions drive the event
		// system.
		input_module.allowMouseInput = false;
		input_module.allowMobileDevice = false;

		// The module reads the three actions from this set, so these assignments must follow the
		// binding setup above.
		input_module.SubmitAction = this.Binding.Submit;
		input_module.CancelAction = this.Binding.Cancel;
		input_module.MoveAction = this.Binding.Navigate;
	}


	void OnDisable()
	{
		this.Binding.Destroy();
	}



	public class InControlUIBinding : PlayerActionSet
	{
		public PlayerAction Submit { get; private set; }
		public PlayerAction Cancel { get; private set; }
		public PlayerAction Left { get; private set; }
		public PlayerAction Right { get; private set; }
		public PlayerAction Up { get; private set; }
		public PlayerAction Down { get; private set; }
		public PlayerTwoAxisAction Navigate { get; private set; }


		public InControlUIBinding() : base()
		{
			this.Submit = this.CreatePlayerAction("Submit");
			this.Cancel = this.CreatePlayerAction("Cancel");

			this.Left = this.CreatePlayerAction("Navigate Left");
			this.Right = this.CreatePlayerAction("Navigate Right");
			this.Up = this.CreatePlayerAction("Navigate Up");
			this.Down = this.CreatePlayerAction("Navigate Down");

			// The four directional actions feed Navigate, which becomes the module's move action;
			// holding Left and Up together gives a vector pointing left and up.
			this.Navigate = this.CreateTwoAxisPlayerAction(this.Left, this.Right, this.Up, this.Down);
		}


		public void SetupDefaultBindingsForJoystick()
		{
			this.Submit.AddDefaultBinding(InputControlType.Action1);
			this.Cancel.AddDefaultBinding(InputControlType.Action2);

			// Arcade buttons are added with AddBinding rather than as defaults, alongside the
			// gamepad face buttons.
			this.Submit.AddBinding(new ArcadeButton("Submit"));
			this.Cancel.AddBinding(new ArcadeButton("Cancel"));

			// Each direction answers to both the left stick and the d-pad.
			this.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
			this.Left.AddDefaultBinding(InputControlType.DPadLeft);
			this.Right.AddDefaultBinding(InputControlType.LeftStickRight);
			this.Right.AddDefaultBinding(InputControlType.DPadRight);

			this.Up.AddDefaultBinding(InputControlType.LeftStickUp);
			this.Up.AddDefaultBinding(InputControlType.DPadUp);
			this.Down.AddDefaultBinding(InputControlType.LeftStickDown);
			this.Down.AddDefaultBinding(InputControlType.DPadDown);
		}


		public void SetupDefaultBindingsForKeyboard()
		{
			// Escape and Backspace both cancel; Space is the only keyboard submit.
			this.Submit.AddDefaultBinding(Key.Space);
			this.Cancel.AddDefaultBinding(Key.Backspace);
			this.Cancel.AddDefaultBinding(Key.Escape);

			this.Left.AddDefaultBinding(Key.LeftArrow);
			this.Right.AddDefaultBinding(Key.RightArrow);

			this.Up.AddDefaultBinding(Key.UpArrow);
			this.Down.AddDefaultBinding(Key.DownArrow);
		}
	}
}
