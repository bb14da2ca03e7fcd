/*
 * Base for items held in a player slot. Pickup equips the item through PlayerData and then updates
 * the world pickup. Equip and Unequip are hooks that subclasses override; by default Equip accepts
 * and Unequip does nothing.
 */
using UnityEngine;

public abstract class EquipableItem : Item
{
    public int min = 1;
    public int max = 1;

    public int priority = int.MaxValue;
    public bool itIsVisibleInUI = true;

    public EquipableItem()
    {
        IsAvailable = true;
    }

    public bool IsAvailable { get; private set; }

    public override bool Pickup(Player player, Pickup pickup)
    {
        EquipableItem replaced_item;

        // A null pickup means the item is being equipped directly with amount 0, and there is no
        // world object to update.
        if (player.Data.EquipItem(this, (pickup == null) ? 0 : pickup.amount, out replaced_item))
        {
            if (pickup == null)
            {
                return (true);
            }
            else if((replaced_item != null)&&(!pickup.itIsInShop))
            {
                pickup.SetItem(replaced_item, 1, pickup.creator);
            }
            else
            {
                pickup.Dispose();
            }

            return (true);
        }
        return false;
    }

    public virtual bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int currently_equiped_amount)
    {
        return true;
    }

    public virtual void Unequip()
    {

    }
}
