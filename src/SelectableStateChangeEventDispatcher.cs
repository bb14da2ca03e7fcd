/*
 * Tracks pointer, hover and selection events on the Selectable on the same object and works out a
 * Normal, Highlighted, Pressed or Disabled state from them. It raises OnSelectionStateChange with
 * the Selectable and that state after each event, and also on enable and disable. Pressed requires
 * the pointer to be both down and inside; Highlighted comes from selection or from the pointer
 * cases checked in IsHighlighted. Disabled replaces any computed state while this component is
 * active and the Selectable is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Selectable))]
public class SelectableStateChangeEventDispatcher : UIBehaviour, ISelectHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IDeselectHandler
{
  Selectable selectable;
  bool isPointerDown;
  bool isPointerInside;
  bool hasSelection;

  public SelectionState State { get; private set; }

  SelectionStateEvent onSelectionStateChange;

  public SelectionStateEvent OnSelectionStateChange
  {
    get
    {
      if (onSelectionStateChange == null)
        onSelectionStateChange = new SelectionStateEvent();

      return onSelectionStateChange;
    }
  }

  protected override void Awake()
  {
    base.Awake();

    this.selectable = base.GetComponent<Selectable>();
  }
  protected override void OnEnable()
  {
    base.OnEnable();

    // On enable there is no event data, so the state starts as Highlighted only if this object is
    // the EventSystem's current selection.
    if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == base.gameObject)
      State = SelectionState.Highlighted;
    else
      State = SelectionState.Normal;

    InternalEvaluateSelectionState();
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    State = SelectionState.Normal;

    InternalEvaluateSelectionState();
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    // Listeners are dropped together with the component.
    OnSelectionStateChange.RemoveAllListeners();
  }

  bool IsHighlighted(BaseEventData eventData)
  {
    if (IsActive() == false)
      return false;

    if (IsPressed() == true)
      return false;

    bool is_highlighted = hasSelection;
    if (eventData is PointerEventData)
    {
      PointerEventData pointer = eventData as PointerEventData;
      // Highlighted if the pointer was pressed here and dragged out, is inside with no button down
      // after pressing here, or is inside with no press recorded at all.
      is_highlighted |= (isPointerDown && !isPointerInside && pointer.pointerPress == base.gameObject || !isPointerDown && isPointerInside && pointer.pointerPress == base.gameObject || !isPointerDown && isPointerInside && pointer.pointerPress == null);
    }
    else
    {
      // Non-pointer events such as select and deselect highlight while the pointer is still
      // inside.
      is_highlighted |= isPointerInside;
    }

    return is_highlighted;
  }

  bool IsPressed()
  {
    if (selectable.IsActive() == false)
      return false;

    return isPointerInside && isPointerDown;
  }

  void EvaluateSelectionState(BaseEventData eventData)
  {
    if (IsPressed() == true)
      State = SelectionState.Pressed;
    else if (IsHighlighted(eventData) == true)
      State = SelectionState.Highlighted;
    else
      State = SelectionState.Normal;

    InternalEvaluateSelectionState();
  }

  void InternalEvaluateSelectionState()
  {
    // This runs after every evaluation, so a non-interactable Selectable reports Disabled whatever
    // the pointer does.
    if (IsActive() == true && selectable.IsInteractable() == false)
      State = SelectionState.Disabled;

    OnSelectionStateChange.Invoke(this.selectable, State);
  }

  public virtual void OnPointerDown(PointerEventData eventData)
  {
    if (eventData.button != PointerEventData.InputButton.Left)
      return;

    isPointerDown = true;
    EvaluateSelectionState(eventData);
  }

  public virtual void OnPointerUp(PointerEventData eventData)
  {
    if (eventData.button != PointerEventData.InputButton.Left)
      return;

    isPointerDown = false;
    EvaluateSelectionState(eventData);
  }

  public virtual void OnPointerEnter(PointerEventData eventData)
  {
    isPointerInside = true;
    EvaluateSelectionState(eventData);
  }

  public virtual void OnPointerExit(PointerEventData eventData)
  {
    isPointerInside = false;
    EvaluateSelectionState(eventData);
  }

  public virtual void OnSelect(BaseEventData eventData)
  {
    hasSelection = true;
    EvaluateSelectionState(eventData);
  }

  public virtual void OnDeselect(BaseEventData eventData)
  {
    hasSelection = false;
    EvaluateSelectionState(eventData);
  }

  public class SelectionStateEvent : UnityEvent<Selectable, SelectionState> { }
}
