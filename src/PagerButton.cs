/*
 * Arrow button whose look is driven by its Pager rather than by its own input: the Pager sets a
 * stored state, and SetPressed plays a short pressed flash. The overridden DoStateTransition drops
 * any transition that does not match the stored state, so the base Selectable's own hover and
 * selection changes do not show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PagerButton : Selectable
{
  bool isPressed;
  global::SelectionState selectionState;

  public UnityEngine.Events.UnityEvent OnClick { get; private set; }

  protected override void OnEnable()
  {
    // Set non-interactable before base.OnEnable so the button cannot be selected or navigated to
    // on its own.
    interactable = false;
    base.OnEnable();
  }

  public void SetSelectionState(global::SelectionState selection_state)
  {
    // During a pressed flash the new state is only stored; PressedRoutine applies it when the
    // flash ends.
    if (selection_state != selectionState)
    {
      selectionState = selection_state;

      if (isPressed == false)
        InternalSetSelectionState();
    }
  }

  public void SetPressed()
  {
    StartCoroutine(PressedRoutine());
  }

  public override void OnPointerDown(PointerEventData eventData)
  {
    if (eventData.button != PointerEventData.InputButton.Left)
      return;

    if (selectionState == global::SelectionState.Highlighted)
    {
      selectionState = global::SelectionState.Pressed;
      DoStateTransition(SelectionState.Pressed, false);
    }
  }

  public override void OnPointerUp(PointerEventData eventData)
  {
    if (eventData.button != PointerEventData.InputButton.Left)
      return;

    if (selectionState == global::SelectionState.Pressed)
    {
      selectionState = global::SelectionState.Highlighted;
      DoStateTransition(SelectionState.Highlighted, false);
    }
  }

  protected override void DoStateTransition(SelectionState state, bool instant)
  {
    switch (state)
    {
      case SelectionState.Normal:
        if (selectionState != global::SelectionState.Normal)
          return;
        break;

      case SelectionState.Highlighted:
        if (selectionState != global::SelectionState.Highlighted)
          return;
        break;

      // Pressed passes only while the flash runs, because only PressedRoutine sets isPressed.
      case SelectionState.Pressed:
        if (isPressed == false)
          return;
        break;

      case SelectionState.Disabled:
        if (selectionState != global::SelectionState.Disabled)
          return;
        break;
    }

    base.DoStateTransition(state, instant);
  }

  IEnumerator PressedRoutine()
  {
    isPressed = true;
    DoStateTransition(SelectionState.Pressed, true);

    // The flash lasts a quarter second, and then the latest stored state is applied again.
    yield return new WaitForSeconds(0.25f);

    isPressed = false;
    InternalSetSelectionState();
  }

  void InternalSetSelectionState()
  {
    switch (selectionState)
    {
      case global::SelectionState.Normal:
        DoStateTransition(SelectionState.Normal, false);
        break;

      case global::SelectionState.Highlighted:
        DoStateTransition(SelectionState.Highlighted, false);
        break;

      case global::SelectionState.Disabled:
        DoStateTransition(SelectionState.Disabled, false);
        break;
    }
  }
}
