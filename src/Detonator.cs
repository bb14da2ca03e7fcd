/*
 * Equipping puts this item over the special slot at zero mana cost and returns false. Each Use
 * raises a DETONATE player event and removes the override once the player has no active detonator
 * bombs left.
 */
using UnityEngine;
using Utility.Audio;

public class Detonator : SpecialItem
{
    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int uses)
    {
        player_data.Special.OverrideItem(this);
        manaCost = 0;
        return (false);
    }

	public override bool Use(Player player)
    {
        LevelManager.Instance.OnPlayerEvent(PlayerEventType.DETONATE, player);
        if (BombDetonator.ActiveDetonatorBombCount(player) == 0)
        {
            player.Data.Special.RemoveOverrideItem();
        }

        return (true);
    }
}
