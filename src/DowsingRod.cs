/*
 * Equipping raises the adventure-wide GOLD_OFFSET by 3 and always succeeds; the inherited Unequip
 * does nothing.
 */
using UnityEngine;
using Utility.Audio;

public class DowsingRod : EquipableItem
{
    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int currently_equiped_amount)
    {
        AdventureData.Instance.IncreaseValue(PropertyType.GOLD_OFFSET, 3);
        return true;
    }
}
