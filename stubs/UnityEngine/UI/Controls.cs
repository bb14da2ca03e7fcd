// Stands in for the uGUI controls UnityEngine.UI.Button, Toggle, Scrollbar and InputField: their
// values and events, driven by submit, click and move events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return this.m_OnClick; }
			set { this.m_OnClick = value; }
		}

		private void Press()
		{
			if (this.IsActive() && this.IsInteractable())
			{
				this.m_OnClick.Invoke();
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				this.Press();
			}
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			this.Press();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();
		public Graphic graphic;

		[SerializeField]
		private bool m_IsOn;

		// Raises onValueChanged when the value changes.
		public bool isOn
		{
			get { return this.m_IsOn; }
			set
			{
				if (this.m_IsOn != value)
				{
					this.m_IsOn = value;
					this.onValueChanged.Invoke(value);
				}
			}
		}

		private void InternalToggle()
		{
			if (this.IsActive() && this.IsInteractable())
			{
				this.isOn = !this.isOn;
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				this.InternalToggle();
			}
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			this.InternalToggle();
		}
	}

	public class Scrollbar : Selectable
	{
		public enum Direction
		{
			LeftToRight,
			RightToLeft,
			BottomToTop,
			TopToBottom
		}

		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private Direction m_Direction;
		[SerializeField]
		private float m_Value;
		[SerializeField]
		private float m_Size = 0.2f;
		[SerializeField]
		private ScrollEvent m_OnValueChanged = new ScrollEvent();

		public Direction direction
		{
			get { return this.m_Direction; }
		}

		// Kept between 0 and 1; raises onValueChanged when it changes.
		public float value
		{
			get { return this.m_Value; }
			set
			{
				float old_value = this.m_Value;
				this.m_Value = Mathf.Max(0f, Mathf.Min(1f, value));
				if (this.m_Value != old_value)
				{
					this.m_OnValueChanged.Invoke(this.m_Value);
				}
			}
		}

		// The handle's share of the track, between 0 and 1.
		public float size
		{
			get { return this.m_Size; }
		}

		public ScrollEvent onValueChanged
		{
			get { return this.m_OnValueChanged; }
		}

		// A move along the bar's axis with no selectable that way steps the value by a tenth
		// (towards the end the direction names); any other move navigates.
		public override void OnMove(AxisEventData eventData)
		{
			bool horizontal_bar = this.m_Direction == Direction.LeftToRight || this.m_Direction == Direction.RightToLeft;
			bool along = horizontal_bar
				? (eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right)
				: (eventData.moveDir == MoveDirection.Up || eventData.moveDir == MoveDirection.Down);
			if (!along || !this.IsActive() || !this.IsInteractable() || this.FindSelectable(eventData.moveDir) != null)
			{
				base.OnMove(eventData);
				return;
			}

			bool increase = eventData.moveDir == MoveDirection.Right || eventData.moveDir == MoveDirection.Up;
			if (this.m_Direction == Direction.RightToLeft || this.m_Direction == Direction.TopToBottom)
			{
				increase = !increase;
			}

			this.value += increase ? 0.1f : -0.1f;
		}
	}

	// Text entry is not modelled: the text is set by code, and the field counts as focused while
	// it is the selected object.
	public class InputField : Selectable
	{
		public Text textComponent;

		[SerializeField]
		private string m_Text = string.Empty;

		public string text
		{
			get { return this.m_Text; }
			set { this.m_Text = value ?? string.Empty; }
		}

		public bool isFocused { get; private set; }

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			this.isFocused = true;
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			this.isFocused = false;
			base.OnDeselect(eventData);
		}
	}
}
