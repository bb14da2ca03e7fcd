// Stands in for UnityEngine.UI.Selectable (with Navigation and ColorBlock): interactable state,
// colour-tint transitions from pointer and selection events, selection through
// EventSystem.current, and automatic navigation.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// The pointer and selection handlers set flags and fold them into currentSelectionState.
	/// InternalEvaluateAndTransitionToSelectionState then shows Disabled when the object is active
	/// but not interactable, and otherwise shows that state as a colour tint.
	/// </summary>
	public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		protected enum SelectionState
		{
			Normal,
			Highlighted,
			Pressed,
			Disabled
		}

		/// <summary>
		/// Unity also offers sprite swap and animation transitions; this stub has only colour tint,
		/// so those are never applied.
		/// </summary>
		public enum Transition
		{
			None,
			ColorTint
		}

		[SerializeField]
		private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
		[SerializeField]
		private Transition m_Transition = Transition.ColorTint;
		[SerializeField]
		private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField]
		private Graphic m_TargetGraphic;
		[SerializeField]
		private bool m_Interactable = true;

		private SelectionState currentSelectionState;
		private bool isPointerInside;
		private bool isPointerDown;
		private bool hasSelection;

		public Navigation navigation
		{
			get { return this.m_Navigation; }
			set { this.m_Navigation = value; }
		}

		public Transition transition
		{
			get { return this.m_Transition; }
			set { this.m_Transition = value; }
		}

		public ColorBlock colors
		{
			get { return this.m_Colors; }
			set { this.m_Colors = value; }
		}

		public Graphic targetGraphic
		{
			get { return this.m_TargetGraphic; }
			set { this.m_TargetGraphic = value; }
		}

		// Turning it off drops the selection from this object; either way the state is shown again.
		public bool interactable
		{
			get { return this.m_Interactable; }
			set
			{
				if (this.m_Interactable == value)
				{
					return;
				}

				this.m_Interactable = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == this.gameObject)
				{
					EventSystem.current.SetSelectedGameObject(null);
				}

				this.InternalEvaluateAndTransitionToSelectionState(false);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if (this.m_TargetGraphic == null)
			{
				this.m_TargetGraphic = this.GetComponent<Graphic>();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			this.currentSelectionState = this.hasSelection ? SelectionState.Highlighted : SelectionState.Normal;
			this.InternalEvaluateAndTransitionToSelectionState(true);
		}

		protected override void OnDisable()
		{
			this.isPointerInside = false;
			this.isPointerDown = false;
			this.hasSelection = false;
			if (this.m_Transition == Transition.ColorTint && this.m_TargetGraphic != null)
			{
				this.m_TargetGraphic.CrossFadeColor(Color.white, 0f, true, true);
			}

			base.OnDisable();
		}

		public virtual bool IsInteractable()
		{
			// Unlike Unity, which also needs every enclosing CanvasGroup to allow interaction,
			// only this component's own flag counts here.
			return this.m_Interactable;
		}

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting)
			{
				return;
			}

			EventSystem.current.SetSelectedGameObject(this.gameObject);
		}

		// Shows the state with the tint of the colour block on the target graphic.
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			Color tint_color;
			switch (state)
			{
				case SelectionState.Highlighted:
					tint_color = this.m_Colors.highlightedColor;
					break;
				case SelectionState.Pressed:
					tint_color = this.m_Colors.pressedColor;
					break;
				case SelectionState.Disabled:
					tint_color = this.m_Colors.disabledColor;
					break;
				default:
					tint_color = this.m_Colors.normalColor;
					break;
			}

			if (this.gameObject.activeInHierarchy && this.m_Transition == Transition.ColorTint && this.m_TargetGraphic != null)
			{
				this.m_TargetGraphic.CrossFadeColor(tint_color, instant ? 0f : this.m_Colors.fadeDuration, true, true);
			}
		}

		private void InternalEvaluateAndTransitionToSelectionState(bool instant)
		{
			SelectionState state = this.currentSelectionState;
			if (this.IsActive() && !this.IsInteractable())
			{
				state = SelectionState.Disabled;
			}

			this.DoStateTransition(state, instant);
		}

		// Pressed while the pointer is down inside; highlighted while selected or hovered.
		private void EvaluateAndTransitionToSelectionState(BaseEventData eventData)
		{
			if (!this.IsActive() || !this.IsInteractable())
			{
				return;
			}

			if (this.isPointerInside && this.isPointerDown)
			{
				this.currentSelectionState = SelectionState.Pressed;
			}
			else if (this.IsHighlighted(eventData))
			{
				this.currentSelectionState = SelectionState.Highlighted;
			}
			else
			{
				this.currentSelectionState = SelectionState.Normal;
			}

			this.InternalEvaluateAndTransitionToSelectionState(false);
		}

		private bool IsHighlighted(BaseEventData eventData)
		{
			bool is_highlighted = this.hasSelection;
			PointerEventData pointer = eventData as PointerEventData;
			if (pointer != null)
			{
				is_highlighted |= (this.isPointerDown && !this.isPointerInside && pointer.pointerPress == this.gameObject)
					|| (!this.isPointerDown && this.isPointerInside && (pointer.pointerPress == this.gameObject || pointer.pointerPress == null));
			}
			else
			{
				is_highlighted |= this.isPointerInside;
			}

			return is_highlighted;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}

			if (this.IsInteractable() && this.m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(this.gameObject, eventData);
			}

			this.isPointerDown = true;
			this.EvaluateAndTransitionToSelectionState(eventData);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}

			this.isPointerDown = false;
			this.EvaluateAndTransitionToSelectionState(eventData);
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			this.isPointerInside = true;
			this.EvaluateAndTransitionToSelectionState(eventData);
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			this.isPointerInside = false;
			this.EvaluateAndTransitionToSelectionState(eventData);
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			this.hasSelection = true;
			this.EvaluateAndTransitionToSelectionState(eventData);
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			this.hasSelection = false;
			this.EvaluateAndTransitionToSelectionState(eventData);
		}

		// Automatic navigation moves the selection to the neighbouring selectable in that direction.
		public virtual void OnMove(AxisEventData eventData)
		{
			Selectable target = this.FindSelectable(eventData.moveDir);
			if (target != null && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(target.gameObject, eventData);
			}
		}

		// With no layout positions to compare, neighbours come from the hierarchy: going out from
		// this object, the first level whose children line up along the move (see LinesUp) is
		// searched from the next child on (Right/Down) or the previous one back (Left/Up), taking
		// the first active, interactable, navigable selectable. No wrap-around.
		internal Selectable FindSelectable(MoveDirection direction)
		{
			if (this.m_Navigation.mode == Navigation.Mode.None || direction == MoveDirection.None)
			{
				return null;
			}

			bool horizontal = direction == MoveDirection.Left || direction == MoveDirection.Right;
			int step = (direction == MoveDirection.Right || direction == MoveDirection.Down) ? 1 : -1;
			for (Transform child = this.transform; child.parent != null; child = child.parent)
			{
				Transform parent = child.parent;
				if (!LinesUp(parent, horizontal))
				{
					continue;
				}

				int index = 0;
				while (parent.GetChild(index) != child)
				{
					index++;
				}

				for (int i = index + step; i >= 0 && i < parent.childCount; i += step)
				{
					Selectable[] candidates = parent.GetChild(i).GetComponentsInChildren<Selectable>();
					for (int j = 0; j < candidates.Length; j++)
					{
						Selectable candidate = candidates[(step > 0) ? j : candidates.Length - 1 - j];
						if (candidate.IsActive() && candidate.IsInteractable() && candidate.navigation.mode != Navigation.Mode.None)
						{
							return candidate;
						}
					}
				}
			}

			return null;
		}

		// A horizontal layout is a row, a vertical layout (or none) a column, a grid both.
		private static bool LinesUp(Transform parent, bool horizontal)
		{
			LayoutGroup layout = parent.GetComponent<LayoutGroup>();
			return layout is GridLayoutGroup || (layout is HorizontalLayoutGroup) == horizontal;
		}
	}

	[System.Serializable]
	public struct Navigation
	{
		/// <summary>
		/// Unity also has Horizontal, Vertical and Explicit modes with explicit targets and
		/// wrap-around. This stub has only None and Automatic.
		/// </summary>
		public enum Mode
		{
			None,
			Automatic
		}

		public Mode mode;
	}

	[System.Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color32(255, 255, 255, 255),
					highlightedColor = new Color32(245, 245, 245, 255),
					pressedColor = new Color32(200, 200, 200, 255),
					disabledColor = new Color32(200, 200, 200, 128),
					fadeDuration = 0.1f
				};
			}
		}
	}
}
