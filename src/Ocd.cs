/*
 * Unlocks a loadout item when every destructible in a room is cleared, listening to game events
 * only while not achieved.
 */
using UnityEngine;

public class OCD : LoadoutAchievement
{
    public OCD(Profile profile, string name, string description, ItemType item_to_unlock) : base(profile, name, description, item_to_unlock)
    {
        if(!ItIsAchieved)
        {
            GameManager.Instance.GameEvent.AddListener(this.OnGameEvent);
        }
    }

    void OnGameEvent(GameEventType evt, GameEventMessage msg)
    {
        // The listener stays after unlocking; the ItIsAchieved check in UnlockAchievement stops
        // any repeat.
        if(evt == GameEventType.ROOM_DESTRUCTIBLES_CLEARED)
        {
            UnlockAchievement();
        }
    }
}
