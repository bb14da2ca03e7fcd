/*
 * Unlocks a loadout item when a boss is defeated while the player is on the level given to the
 * constructor. It listens to game events only if the item is not yet owned.
 */
using UnityEngine;

public class DefeatBoss : LoadoutAchievement
{
    private int level;
    public DefeatBoss(Profile profile, string name, string description, ItemType item_to_unlock, int level) : base(profile, name, description, item_to_unlock)
    {
        this.level = level;
        if(!ItIsAchieved)
        {
            GameManager.Instance.GameEvent.AddListener(this.OnGameEvent);
        }
    }

    void OnGameEvent(GameEventType evt, GameEventMessage msg)
    {
        if (evt == GameEventType.BOSS_DEFEATED && LevelManager.Instance.PlayerLevel == level)
        {
            UnlockAchievement();
        }
    }
}
