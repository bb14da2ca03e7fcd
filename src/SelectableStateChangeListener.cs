/*
 * Shows another control's selection state on a Graphic. It listens to targetDispatcher's state
 * change event, maps each state to a colour from colorBlock and cross-fades targetGraphic to that
 * colour. When itUsesTargetDispatcherTransition is set and the dispatcher's Selectable uses a
 * colour tint, that Selectable's colours replace colorBlock. On enable the current state is
 * applied at once. Later changes fade over colorBlock.fadeDuration, and a repeat of the current
 * state is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

public class SelectableStateChangeListener : UIBehaviour
{
	public SelectableStateChangeEventDispatcher targetDispatcher;
	public Graphic targetGraphic;
	private SelectionState currentState;
	public bool itUsesTargetDispatcherTransition = true;
	public ColorBlock colorBlock = ColorBlock.defaultColorBlock;

	protected override void OnEnable()
	{
        base.Start();
        Initialize ();
		targetDispatcher.OnSelectionStateChange.AddListener(OnSelectionStateChange);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		targetDispatcher.OnSelectionStateChange.RemoveListener(OnSelectionStateChange);
	}

	private void Initialize()
	{
		if (targetDispatcher == null) return;

		if (itUsesTargetDispatcherTransition)
		{
			Selectable selectable = targetDispatcher.GetComponent<Selectable>();
			// Any other transition type keeps the colorBlock set on this component.
			switch (selectable.transition)
			{
				case UnityEngine.UI.Selectable.Transition.ColorTint:
					colorBlock = selectable.colors;
					break;
				default:
					break;
			}
		}

		UpdateState(targetDispatcher.State, true);
	}

	private void OnSelectionStateChange(Selectable sender, SelectionState state)
	{
		if (state != currentState) UpdateState(state, false);
	}

	private void UpdateState(SelectionState state, bool instant)
	{
		currentState = state;
		// A state other than these four is still recorded but leaves the colour unchanged.
		switch (state)
		{
			case SelectionState.Normal:
				StartColorTween(colorBlock.normalColor, instant);
				break;

			case SelectionState.Highlighted:
				StartColorTween(colorBlock.highlightedColor, instant);
				break;

			case SelectionState.Pressed:
				StartColorTween(colorBlock.pressedColor, instant);
				break;

			case SelectionState.Disabled:
				StartColorTween(colorBlock.disabledColor, instant);
				break;
		}
	}

	private void StartColorTween(Color targetColor, bool instant)
	{
		if (targetGraphic == null) return;
		// Instant changes use a zero duration; the fade ignores time scale and includes alpha.
		targetGraphic.CrossFadeColor(targetColor, instant ? 0f : colorBlock.fadeDuration, true, true);
	}
}
