/*
 * Granted on construction: if the profile lacks the item, it is unlocked at once, with no popup or
 * report.
 */
using UnityEngine;

public class DefaultLoadout : LoadoutAchievement
{
    public DefaultLoadout(Profile profile, string name, string description, ItemType item_to_unlock) : base(profile, name, description, item_to_unlock)
    {
        if(!ItIsAchieved)
        {
            profile.UnlockLoadoutItem(item_to_unlock);
        }
    }
}
