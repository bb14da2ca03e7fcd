/*
 * Equipping this item raises the player's bomb flame count and maximum bomb count by one each, and
 * it always reports success.
 */
using UnityEngine;
using Utility.Audio;

public class AmmoPouch : EquipableItem
{
    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int uses)
    {
        player_data.IncreaseValue(PropertyType.BOMB_FLAME_COUNT, 1);
        player_data.IncreaseValue(PropertyType.BOMB_MAXIMUM, 1);

        return (true);
    }
}
