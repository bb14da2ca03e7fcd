/*
 * One selectable entry on the resurrection screen, showing an item icon and a selection frame. It
 * passes select and submit events to listeners through its own UnityEvents. Each entry plays its
 * intro animation when initialized, and the first one takes the event system's selection once that
 * animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

public class ResurrectionUIItem : Selectable, ISubmitHandler
{
    public Image selectionImage;
    public Image itemImage;

    public Sprite selectedSprite;
    public Sprite submitSprite;

    public ResurrectionItemEvent onSelect;
    public ResurrectionItemEvent onSubmit;

    private SimpleAnimatorController animatorController;

    public class ResurrectionItemEvent : UnityEvent<ResurrectionUIItem>
    {
    }

    public IResurrectionItem ResurrectionItem { get; private set; }
    public Item Item { get; private set; }

    /// <summary>
    /// resurrection_item must also be an Item, since its icon is read right away. Both events are
    /// rebuilt here, which drops any listeners added earlier.
    /// </summary>
    public void Initialize(IResurrectionItem resurrection_item, bool first_selected)
    {
        ResurrectionItem = resurrection_item;
        Item = resurrection_item as Item;
        itemImage.sprite = Item.icon;
        selectionImage.enabled = false;

        onSelect = new ResurrectionItemEvent();
        onSubmit = new ResurrectionItemEvent();

        animatorController = GetComponent<SimpleAnimatorController>();

        StartCoroutine(SetFirstSelect(first_selected));
    }

    public override void OnSelect(BaseEventData eventData)
    {
        selectionImage.sprite = selectedSprite;
        selectionImage.enabled = true;

        onSelect.Invoke(this);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        selectionImage.enabled = false;
    }

    public void OnSubmit(BaseEventData eventData)
    {
        selectionImage.enabled = false;

        onSubmit.Invoke(this);

        GetComponent<SimpleAnimatorController>().Play("resurrection_item_select", 0, float.NegativeInfinity);
    }

    private IEnumerator SetFirstSelect(bool first_selected)
    {
        animatorController.Play("resurrection_item_in", 0, float.NegativeInfinity);

        if (first_selected)
        {
            yield return new WaitForSeconds(animatorController.CurrentAnimationClip.length);
            // Waits until the event system is not in the middle of changing selection before
            // selecting this entry.
            while (EventSystem.current.alreadySelecting)
            {
                yield return null;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
