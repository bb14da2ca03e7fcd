// Stands in for the InControl plug-in: the UI input module that drives the selected UI element
// from player actions.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace InControl
{
	/// <summary>
	/// Each frame sends move, submit and cancel to the EventSystem's selected object. Until other
	/// actions are given it reads the keyboard: Return or Space submit, Escape cancels, the arrows
	/// move.
	/// </summary>
	public class InControlInputModule : UIBehaviour
	{
		private class KeyboardActions : PlayerActionSet
		{
			public readonly PlayerAction Submit;
			public readonly PlayerAction Cancel;
			public readonly PlayerTwoAxisAction Move;

			public KeyboardActions()
			{
				this.Submit = CreatePlayerAction("Submit");
				this.Submit.AddDefaultBinding(Key.Return);
				this.Submit.AddDefaultBinding(Key.Space);
				this.Cancel = CreatePlayerAction("Cancel");
				this.Cancel.AddDefaultBinding(Key.Escape);

				PlayerAction left = CreatePlayerAction("Move Left");
				PlayerAction right = CreatePlayerAction("Move Right");
				PlayerAction down = CreatePlayerAction("Move Down");
				PlayerAction up = CreatePlayerAction("Move Up");
				left.AddDefaultBinding(Key.LeftArrow);
				right.AddDefaultBinding(Key.RightArrow);
				down.AddDefaultBinding(Key.DownArrow);
				up.AddDefaultBinding(Key.UpArrow);
				this.Move = CreateTwoAxisPlayerAction(left, right, up, down);
			}
		}

		/// <summary>
		/// allowMobileDevice and allowMouseInput are never read in this stub, so mouse and touch
		/// pointers send no events. InControl's module also handles pointer input.
		/// </summary>
		public bool allowMobileDevice;
		public bool allowMouseInput;

		private KeyboardActions keyboardActions;
		private MoveDirection lastMoveDirection = MoveDirection.None;

		public PlayerAction SubmitAction { get; set; }
		public PlayerAction CancelAction { get; set; }
		public PlayerTwoAxisAction MoveAction { get; set; }

		protected override void Awake()
		{
			base.Awake();
			this.keyboardActions = new KeyboardActions();
			this.SubmitAction = this.keyboardActions.Submit;
			this.CancelAction = this.keyboardActions.Cancel;
			this.MoveAction = this.keyboardActions.Move;
		}

		protected override void OnDestroy()
		{
			this.keyboardActions.Destroy();
			base.OnDestroy();
		}

		private void Update()
		{
			EventSystem event_system = EventSystem.current;
			MoveDirection move_direction = GetMoveDirection();
			bool is_new_move = move_direction != this.lastMoveDirection;
			this.lastMoveDirection = move_direction;

			if (event_system == null || event_system.currentSelectedGameObject == null || !event_system.sendNavigationEvents)
				return;

			GameObject selected = event_system.currentSelectedGameObject;
			// A held direction moves the selection only once here, whereas InControl's module
			// repeats the move after a delay while the direction is held.
			if (is_new_move && move_direction != MoveDirection.None)
			{
				Selectable selectable = selected.GetComponent<Selectable>();
				if (selectable != null)
					selectable.OnMove(new AxisEventData(event_system) { moveDir = move_direction });
			}

			if (this.SubmitAction.WasPressed)
			{
				ISubmitHandler submit_handler = selected.GetComponent<ISubmitHandler>();
				if (submit_handler != null)
					submit_handler.OnSubmit(new BaseEventData(event_system));
			}

			if (this.CancelAction.WasPressed)
			{
				ICancelHandler cancel_handler = selected.GetComponent<ICancelHandler>();
				if (cancel_handler != null)
					cancel_handler.OnCancel(new BaseEventData(event_system));
			}
		}

		private MoveDirection GetMoveDirection()
		{
			float x = this.MoveAction.X;
			float y = this.MoveAction.Y;
			if (x == 0f && y == 0f)
				return MoveDirection.None;
			if (Mathf.Abs(x) > Mathf.Abs(y))
				return x > 0f ? MoveDirection.Right : MoveDirection.Left;
			return y > 0f ? MoveDirection.Up : MoveDirection.Down;
		}
	}
}
