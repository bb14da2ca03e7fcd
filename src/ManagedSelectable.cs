using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Selectable whose selection state is decided by SelectionManager. The built-in transition is left
/// at None, so tinting happens only through the explicit calls below.
/// </summary>
public class ManagedSelectable : Selectable
{
    public Transform Context
    {
        get
        {
            // When no context is set, the parent transform is the context. Items are
            // multi-selected together only when they share a context.
            if (this.context == null)
            {
                return this.transform.parent;
            }

            return this.context;
        }
        set
        {
            this.context = value;
        }
    }

    private SelectionManager selectionManager;
    private bool isSelected;
    private Transform context;

    protected override void Awake()
    {
        base.Awake();
        this.selectionManager = SelectionManager.Instance;
        this.isSelected = false;

        ColorBlock color_block = ColorBlock.defaultColorBlock;
        color_block.highlightedColor = Color.yellow;
        this.colors = color_block;

        this.transition = Transition.None;
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        // Do nothing otherwise
        if (!this.isSelected)
        {
            this.DoStateTransition(SelectionState.Normal);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        this.DoStateTransition(SelectionState.Highlighted);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        // The manager's result is stored; it is false when a held-modifier click toggled this item
        // out.
        this.isSelected = this.selectionManager.Select(this);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        PointerEventData pointer_data = eventData as PointerEventData;

        // Visuals are reset only when the manager actually cleared the selection.
        if (this.selectionManager.Deselect(this, pointer_data))
        {
            this.Deselect();
        }
    }

    public void Deselect()
    {
        this.isSelected = false;
        this.DoStateTransition(SelectionState.Normal);
    }

    /// <summary>
    /// 오브젝트의 상태가 Normal로 보장된 경우에만 호출한다.
    /// </summary>
    private void DoStateTransition(SelectionState selection_state)
    {
        // NOTE: Do color transition on forced basis
        this.transition = Transition.ColorTint;
        // The second argument applies the tint instantly, so nothing is still fading when the
        // transition is set back to None.
        this.DoStateTransition(selection_state, true);

        // NOTE: Remove color effect to make the graphics change effected only by manager
        this.transition = Transition.None;
    }
}
