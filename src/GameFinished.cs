/*
 * Unlocks a loadout item when a GAME_FINISHED event arrives. It subscribes to game events only
 * while the item is missing from the profile's loadout inventory.
 */
using UnityEngine;

public class GameFinished : LoadoutAchievement
{
	public GameFinished(Profile profile, string name, string description, ItemType item_to_unlock) : base(profile, name, description, item_to_unlock)
    {
        if(!ItIsAchieved)
        {
            GameManager.Instance.GameEvent.AddListener(this.OnGameEvent);
        }
    }

    void OnGameEvent(GameEventType evt, GameEventMessage msg)
    {
        if (evt == GameEventType.GAME_FINISHED)
        {
            UnlockAchievement();
        }
    }
}
