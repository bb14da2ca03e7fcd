/*
 * Inventory cell for one LoadoutAchievement. It swaps its frame sprite for hover, equipped and
 * error states, and reports focus to UILoadout.Select. On submit it asks UILoadout to equip its
 * achievement, then toggles its own equipped flag and lets UILoadout move focus to Continue when
 * the loadout is full. Unachieved entries cannot be equipped and show a black icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UILoadoutInventorySlot : Selectable, ISubmitHandler
{
    public Image slot;
    public Image icon;

    public Sprite overSprite;
    public Sprite selectedSprite;
    public Sprite overSelectedSprite;
    public Sprite errorSprite;

    UILoadout loadout;
    LoadoutAchievement achievement;

    /// <summary>
    /// Set once in Initialize from whether the achievement is achieved.
    /// </summary>
    bool selectable;
	public bool selected { get; private set; }

	public LoadoutAchievement Achievement
    {
        get
        {
            return achievement;
        }
    }

	public void Initialize(UILoadout loadout, LoadoutAchievement achievement, bool selected)
	{
		this.loadout = loadout;
		this.achievement = achievement;
		this.selected = selected;
		// Switches off Selectable's built-in transitions, since sprites are swapped by hand.
		transition = Transition.None;

		selectable = achievement.ItIsAchieved;
		icon.sprite = achievement.Icon;

		UpdateSlotAssets();
	}

	/// <summary>
	/// Equipped slots show the selected or hover-selected frame. Unequipped slots show the hover
	/// frame only while focused; otherwise the frame is hidden.
	/// </summary>
	void UpdateSlotAssets()
	{
		if (selectable && selected)
		{
			if(loadout.selectedSlot == this)
				slot.sprite = overSelectedSprite;
			else
				slot.sprite = selectedSprite;
		}
		else if (selectable && loadout.selectedSlot == this)
		{
			slot.sprite = overSprite;
		}
		else
		{
			slot.enabled = false;
		}

		if (achievement.ItIsAchieved)
		{
			icon.color = Color.white;
		}
		else
		{
			icon.color = Color.black;
		}
	}

    public void ToggleSlot()
    {
		selected = !selected;
        UpdateSlotAssets();
    }

    public void ToggleInventoryNavigation(bool is_currently_on)
    {
        Navigation nav = new Navigation();

        // Passing true turns navigation off; passing false restores automatic navigation.
        if (is_currently_on)
            nav.mode = Navigation.Mode.None;
        else
            nav.mode = Navigation.Mode.Automatic;

        navigation = nav;
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (selectable)
        {
            // An already-equipped slot, or a loadout with no free slot, shows the error flash.
            if (!selected && loadout.Equip(achievement))
            {
                ToggleSlot();
                loadout.TrySelectContinueButton();
            }
            else
            {
                StartCoroutine(Error());
            }
        }
        else
        {
            StartCoroutine(Error());
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (selected)
        {
            slot.sprite = overSelectedSprite;
        }
        else
        {
            slot.sprite = overSprite;
        }
        
        slot.enabled = true;

		loadout.Select (achievement, this);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        // Ends any error flash so its delayed sprite reset cannot override the deselected look.
        StopAllCoroutines();
        
		if (selected)
		{
			slot.sprite = selectedSprite;
		}
		else
		{
			slot.enabled = false;
		}
    }

    IEnumerator Error()
    {
        slot.sprite = errorSprite;
        slot.enabled = true;

        // After 0.16 s the frame returns to its focused look.
        yield return new WaitForSeconds(.16f);

        if (selected)
        {
            slot.sprite = overSelectedSprite;
        }
        else
        {
            slot.sprite = overSprite;
        }
    }
}
