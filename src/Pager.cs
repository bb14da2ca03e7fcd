/*
 * Lets the player step left and right through a list of string values with navigation moves,
 * showing the current one in a Text and disabling the arrow button at either end. With
 * itRequiresSubmit set, a move only changes the shown value: OnValueChanged fires on submit, and
 * deselecting without submitting restores the last committed value. Without it, every move fires
 * OnValueChanged at once. The arrow buttons mirror this control's own Normal, Highlighted or
 * Disabled state, kept in currentState, except where an end disables one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Pager : Selectable, ISubmitHandler
{
  public bool itRequiresSubmit = true;
  public PagerButton buttonLeft;
  public PagerButton buttonRight;
  public Text value;
  public Text label;

  List<string> valueTable;
  /// <summary>
  /// Index last committed by submit or set by Initialize; OnDeselect reverts to it.
  /// </summary>
  int initialValueIndex;
  int valueIndex;

  global::SelectionState currentState;

  PagerValueChanged onValueChanged;
  public PagerValueChanged OnValueChanged
  {
    get
    {
      if (onValueChanged == null)
        onValueChanged = new PagerValueChanged();

      return onValueChanged;
    }
  }

  public int SelectedIndex { get { return valueIndex; } }
  public string SelectedValue { get { return value.text; } }

  public void Initialize(string[] value_table, int value_index)
  {
    this.valueTable = new List<string>(value_table);
    this.valueIndex = this.initialValueIndex = value_index;

    value.text = value_table[value_index];

    UpdateButtonStates();
  }

  /// <summary>
  /// Builds an inclusive range of numbers and swaps reversed bounds, so (7, 3, 5) becomes "3" to
  /// "7", five entries, with index 2 selected.
  /// </summary>
  public void Initialize(int lower_bounds, int upper_bounds, int selected_value)
  {
    int count = upper_bounds - lower_bounds;
    if (count < 0)
    {
      int temp = lower_bounds;
      lower_bounds = upper_bounds;
      upper_bounds = temp;

      count *= -1;
    }

    count++;

    valueTable = new List<string>(count);
    for (int i = 0; i < count; i++)
    {
      valueTable.Add(lower_bounds.ToString());
      if (lower_bounds == selected_value)
        valueIndex = i;

      lower_bounds += 1;
    }

    initialValueIndex = valueIndex;

    value.text = valueTable[valueIndex];
    UpdateButtonStates();
  }

  public void Initialize<T>(int value_index, params T[] value_table)
  {
    this.valueTable = new List<string>(value_table.Length);
    for (int i = 0; i < value_table.Length; i++)
      this.valueTable.Add(value_table[i].ToString());

    this.valueIndex = this.initialValueIndex = value_index;

    value.text = valueTable[value_index];

    UpdateButtonStates();
  }

  /// <summary>
  /// The inserted entry becomes the current value but initialValueIndex is unchanged, so with
  /// itRequiresSubmit a deselect returns to the stored index.
  /// </summary>
  public void InsertValue(string value_to_insert, int index)
  {
    if (valueTable == null)
      return;

    valueTable.Insert(index, value_to_insert);
    valueIndex = index;
    value.text = valueTable[index];
    UpdateButtonStates();
  }

  /// <summary>
  /// Enums are parsed by name and other types go through Convert.ChangeType, so a pager built from
  /// a range returns 5 for "5".
  /// </summary>
  public T ConvertSelectedValue<T>() where T : IConvertible
  {
    Type type = typeof(T);

    if (type.IsEnum == true)
      return (T)Enum.Parse(type, SelectedValue);
    else
      return (T)Convert.ChangeType(SelectedValue, typeof(T));
  }

  public override void OnMove(AxisEventData eventData)
  {
    base.OnMove(eventData);

    // Moves past either end are ignored, which keeps valueIndex between 0 and Count - 1.
    if (eventData.moveDir == MoveDirection.Left)
    {
      if (valueIndex > 0)
        ChangeValue(-1, buttonLeft);
    }
    else if (eventData.moveDir == MoveDirection.Right)
    {
      if (valueIndex < valueTable.Count - 1)
        ChangeValue(+1, buttonRight);
    }
  }

  void ChangeValue(int increment, PagerButton button)
  {
    valueIndex += increment;
    value.text = valueTable[valueIndex];
    UpdateButtonStates();
    // Flashes the arrow that matches the move direction.
    button.SetPressed();

    if (itRequiresSubmit == false)
      OnValueChanged.Invoke(valueIndex);
  }

  protected override void DoStateTransition(SelectionState state, bool instant)
  {
    base.DoStateTransition(state, instant);

    // Any other state, such as Pressed, returns without touching currentState or the arrows.
    switch (state)
    {
      case SelectionState.Normal:
        currentState = global::SelectionState.Normal;
        break;
      case SelectionState.Highlighted:
        currentState = global::SelectionState.Highlighted;
        break;
      case SelectionState.Disabled:
        currentState = global::SelectionState.Disabled;
        break;

      default:
        return;
    }

    UpdateButtonStates();
  }

  /// <summary>
  /// With 5 values, index 0 disables the left arrow and index 4 the right, while indexes 1 to 3
  /// leave both mirroring currentState; fewer than two values disable both.
  /// </summary>
  void UpdateButtonStates()
  {
    if (valueTable == null || valueTable.Count < 2)
    {
      buttonLeft.SetSelectionState(global::SelectionState.Disabled);
      buttonRight.SetSelectionState(global::SelectionState.Disabled);
    }
    else if (valueIndex == 0)
    {
      buttonLeft.SetSelectionState(global::SelectionState.Disabled);
      buttonRight.SetSelectionState(this.currentState);
    }
    else if (valueIndex == valueTable.Count - 1)
    {
      buttonLeft.SetSelectionState(this.currentState);
      buttonRight.SetSelectionState(global::SelectionState.Disabled);
    }
    else
    {
      buttonLeft.SetSelectionState(this.currentState);
      buttonRight.SetSelectionState(this.currentState);
    }
  }

  public void OnSubmit(BaseEventData eventData)
  {
    if (itRequiresSubmit == true && initialValueIndex != valueIndex)
    {
      initialValueIndex = valueIndex;
      OnValueChanged.Invoke(valueIndex);
    }
  }

  public override void OnDeselect(BaseEventData eventData)
  {
    base.OnDeselect(eventData);

    if (itRequiresSubmit == true)
    {
      valueIndex = initialValueIndex;
      value.text = valueTable[valueIndex];
      UpdateButtonStates();
    }
  }

  public class PagerValueChanged : UnityEvent<int> { }
}
