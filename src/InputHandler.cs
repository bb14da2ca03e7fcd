/*
 * Captures a sequence of keys for a rebinding field. Submitting shows the first prompt, and keys
 * are then recorded one per slot until the table is full. The result is shown as a comma-separated
 * list and sent to OnValueChanged listeners. While capturing, EventSystem navigation is turned off
 * so arrow keys are recorded rather than moving the selection, and it is turned back on a frame
 * after capture ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using InControl;

public class InputHandler : Selectable, ISubmitHandler
{
  /// <summary>
  /// One prompt per captured key; Initialize requires the key table to have exactly this many
  /// entries.
  /// </summary>
  public string[] inputLabels = new string[]
  {
    "Press any key"
  };

  public Text inputField;

  bool itIsWaitingForInput;
  int inputIndex;

  public KeyInfo[] SelectedKeyTable { get; private set; }

  InputValueChanged onInputValueChanged;
  public InputValueChanged OnValueChanged
  {
    get
    {
      if (onInputValueChanged == null)
        onInputValueChanged = new InputValueChanged();

      return onInputValueChanged;
    }
  }

  public void Update()
  {
    if (itIsWaitingForInput == true && Input.anyKeyDown == true)
    {
      // Every KeyInfo pressed this frame fills the next slot, so two keys pressed together take
      // two slots; the loop stops early only when the table is full.
      foreach (KeyInfo key_info in KeyInfo.KeyList)
      {
        if (key_info.IsPressed == true)
        {
          SelectedKeyTable[inputIndex] = key_info;
          inputIndex++;

          if (inputIndex == SelectedKeyTable.Length)
          {
            itIsWaitingForInput = false;
            SetSelectedKeyTable(SelectedKeyTable);

            if (onInputValueChanged != null)
              onInputValueChanged.Invoke(SelectedKeyTable);

            // Waiting a frame keeps the key that completed the capture from also being handled as
            // navigation in this frame.
            StartCoroutine(ReactivateNavigationEvents());
            break;
          }
          else
            inputField.text = inputLabels[inputIndex];
        }
      }
    }
  }

  /// <summary>
  /// Looks each Key up in KeyInfo.KeyList by its Key value and shows the matched table without
  /// raising OnValueChanged.
  /// </summary>
  public void Initialize(Key[] selected_key_table)
  {
    if (inputLabels.Length != selected_key_table.Length)
      throw new System.NotSupportedException();

    KeyInfo[] key_info_table = new KeyInfo[selected_key_table.Length];
    for (int i = 0; i < key_info_table.Length; i++)
    {
      foreach (KeyInfo key_info in KeyInfo.KeyList)
      {
        if (key_info.Key == selected_key_table[i])
        {
          key_info_table[i] = key_info;
          break;
        }
      }
    }

    SetSelectedKeyTable(key_info_table);
  }

  public void OnSubmit(BaseEventData eventData)
  {
    inputIndex = 0;
    inputField.text = inputLabels[0];
    // The capture starts a frame later, so the submit key itself is not recorded.
    StartCoroutine(WaitForInput());

    EventSystem.current.sendNavigationEvents = false;

    return;
  }

  /// <summary>
  /// Rebuilds the label from the table, so {UpArrow, LeftArrow} shows "UP, LEFT"; if inputField is
  /// unassigned, it falls back to a Text on this object.
  /// </summary>
  void SetSelectedKeyTable(KeyInfo[] selected_key_table)
  {
    if (inputField == null)
      inputField = GetComponent<Text>();

    inputField.text = string.Empty;

    for (int i = 0; i < selected_key_table.Length; i++)
    {
      inputField.text += GetKeyName(selected_key_table[i]).ToUpper();
      if (i < selected_key_table.Length - 1)
        inputField.text += ", ";
    }

    SelectedKeyTable = selected_key_table;
  }

  string GetKeyName(KeyInfo key_info)
  {
    switch (key_info.Key)
    {
      case Key.UpArrow: return "Up";
      case Key.LeftArrow: return "Left";
      case Key.DownArrow: return "Down";
      case Key.RightArrow: return "Right";

      default: return key_info.Name;
    }
  }

  IEnumerator WaitForInput()
  {
    yield return null;
    itIsWaitingForInput = true;
  }

  IEnumerator ReactivateNavigationEvents()
  {
    yield return null;
    EventSystem.current.sendNavigationEvents = true;
    yield break;
  }

  public class InputValueChanged : UnityEvent<KeyInfo[]> { }
}
