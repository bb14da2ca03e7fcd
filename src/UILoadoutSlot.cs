/*
 * A loadout slot that holds at most one achievement and shows its icon. Equipping fills only an
 * empty slot, unequipping needs the achievement that is held, and swapping forces both slots to
 * take each other's contents.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadoutSlot : MonoBehaviour
{
    public Image icon;
    public Color disabledColor;

    public LoadoutAchievement Achievement { get; private set; }

    public void Disable()
    {
        enabled = false;
        GetComponent<Image>().color = disabledColor;
    }

    public bool EquipAchievement(LoadoutAchievement achievement)
    {
        return EquipAchievement(achievement, false);
    }

    public bool UnequipAchievement(LoadoutAchievement achievement)
    {
        if(Achievement == achievement)
        {
            icon.enabled = false;
            Achievement = null;
            return true;
        }
        return false;
    }

    public void Swap(UILoadoutSlot other)
    {
        LoadoutAchievement temp = other.Achievement;
        other.EquipAchievement(this.Achievement, true);
        this.EquipAchievement(temp, true);
    }

    private bool EquipAchievement(LoadoutAchievement achievement, bool it_is_forced)
    {
        // Forced equips replace whatever is held. A null achievement hides the icon and empties
        // the slot, so swapping a filled slot with an empty one leaves this slot empty.
        if(it_is_forced || Achievement == null)
        {
            icon.enabled = achievement != null;
            if (icon.enabled)
            {
                icon.sprite = achievement.Icon;
            }
            Achievement = achievement;
            return true;
        }
        return false;
    }
}
