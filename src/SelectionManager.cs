using InControl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Lazily created singleton that holds the current multi-selection. It is a plain object with no
/// Unity lifetime, so the list can hold destroyed items, and Clear skips those.
/// </summary>
public class SelectionManager
{
    public static SelectionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SelectionManager();
            }

            return instance;
        }
    }

    public List<ManagedSelectable> Selection { get; private set; }
    public Transform Context
    {
        get
        {
            return this.context;
        }
        // Moves the PointerDown trigger from the old context to the new one. A press on the
        // context itself clears the selection.
        set
        {
            if (this.context != null)
            {
                Object.Destroy(this.context.gameObject.GetComponent<EventTriggerExtended>());
            }

            this.context = value;
            EventTriggerExtended trigger = this.context.gameObject.AddComponent<EventTriggerExtended>();
            trigger.AddEntry(EventTriggerType.PointerDown, this.OnContextPointerDown);
        }
    }

    private static SelectionManager instance;

    private KeyCode keyCode = KeyCode.LeftControl;
    private bool isClearing;
    private ManagedSelectable ignore;
    private Transform context;

    private SelectionManager()
    {
        this.Selection = new List<ManagedSelectable>();
    }

    public void Clear()
    {
        // NOTE: To prevent processing setSelectedGameObject more than once
        if (!this.isClearing)
        {
            this.isClearing = true;

            foreach (ManagedSelectable selectable in this.Selection)
            {
                if (selectable != null)
                {
                    selectable.Deselect();
                }
            }

            this.Selection.Clear();

            this.isClearing = false;
        }
    }

    /// <summary>
    /// Returns whether the item now counts as selected. An item marked as ignore is accepted once
    /// without toggling. With the modifier held and the same context, the item is toggled in or
    /// out. Otherwise it replaces the whole selection.
    /// </summary>
    public bool Select(ManagedSelectable selectable)
    {
        if (selectable == this.ignore)
        {
            this.ignore = null;
        }
        else if (Input.GetKey(this.keyCode) && (selectable.Context == this.Context))
        {
            if (!this.Selection.Contains(selectable))
            {
                this.Selection.Add(selectable);

                if (this.Selection.Count == 1)
                {
                    this.Context = selectable.Context;
                }
            }
            else
            {
                this.Selection.Remove(selectable);
                selectable.Deselect();
                return false;
            }
        }
        else
        {
            this.Clear();

            this.Selection.Add(selectable);
            this.Context = selectable.Context;
        }

        return true;
    }

    /// <summary>
    /// Returns true only when the selection was cleared. Null event data (keyboard or code) counts
    /// as inside the context. With the modifier held, a press on anything that is not a Selectable
    /// restores this item's selection after the frame.
    /// </summary>
    public bool Deselect(ManagedSelectable selectable, PointerEventData event_data)
    {
        if ((event_data == null) || (event_data.pointerPressRaycast.gameObject == null) || this.IsInContext(event_data.pointerPressRaycast.gameObject.transform))
        {
            if (!Input.GetKey(this.keyCode))
            {
                this.Clear();
                return true;
            }
            else
            {
                if ((event_data != null) && ((event_data.pointerCurrentRaycast.gameObject == null) || !(this.IsSelectable(event_data.pointerCurrentRaycast.gameObject.transform))))
                {
                    selectable.StartCoroutine(this.Reselect(selectable));
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Walks up the parent chain looking for any Selectable component.
    /// </summary>
    private bool IsSelectable(Transform selected)
    {
        Selectable selectable = selected.GetComponent<Selectable>();

        if (selectable != null)
        {
            return true;
        }

        if (selected.parent == null)
        {
            return false;
        }
        else
        {
            return this.IsSelectable(selected.parent);
        }
    }

    /// <summary>
    /// This method recovers selection event when the area outside the context is clicked 
    /// while a key used for multi-selection is being pressed.
    /// </summary>
    private IEnumerator Reselect(ManagedSelectable selectable)
    {
        // Waits until the EventSystem has finished the current deselect before selecting again.
        yield return new WaitForEndOfFrame();

        // Skip if we're still selecting
        if (EventSystem.current.alreadySelecting)
        {
            yield return 0;
        }

        // Set before selecting so that the Select call it triggers accepts the item instead of
        // toggling it out.
        this.ignore = selectable;
        EventSystem.current.SetSelectedGameObject(selectable.gameObject);
    }

    /// <summary>
    /// True when transform is the context or one of its descendants.
    /// </summary>
    private bool IsInContext(Transform transform)
    {
        if (transform == this.context)
        {
            return true;
        }
        else if (transform.parent != null)
        {
            return this.IsInContext(transform.parent);
        }

        return false;
    }

    private void OnContextPointerDown(BaseEventData event_data)
    {
        this.Clear();
    }
}
