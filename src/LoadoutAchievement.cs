/*
 * Ties an achievement to a loadout item: it counts as achieved once the item is in the profile's
 * loadout inventory, and unlocking adds the item there. The item's icon becomes the achievement
 * icon.
 */
using UnityEngine;

public abstract class LoadoutAchievement : AchievementBase
{
    public LoadoutAchievement(Profile profile, string name, string description, ItemType item_to_unlock) : base(profile, name, description)
    {
        this.Item = ItemManager.Instance.GetItem(item_to_unlock);
        this.Icon = this.Item.icon;
    }

    public override bool ItIsAchieved
    {
        get { return this.Profile.IsInLoadoutInventory((ItemType)this.Item.itemType); }
    }

    public Item Item { get; private set; }

    protected override bool UnlockAchievementSpecific ()
    {
        this.Profile.UnlockLoadoutItem((ItemType)this.Item.itemType);
        return true;
    }
}
