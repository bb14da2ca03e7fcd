/*
 * Unlocks one loadout slot each time a game is finished, until the profile has 3 slots. It only
 * counts as achieved at 3, so earlier unlocks succeed and keep listening, and the listener is
 * removed once the third slot is reached.
 */
using UnityEngine;

public class UnlockSlot : AchievementBase
{
    public UnlockSlot(Profile profile, string name, string description, Sprite icon) : base(profile, name, description, icon)
    {
        if(!ItIsAchieved)
        {
            GameManager.Instance.GameEvent.AddListener(this.OnGameEvent);
        }
    }

    public override bool ItIsAchieved
    {
        get { return Profile.LoadoutSlotCount == 3; }
    }

    protected override bool UnlockAchievementSpecific ()
    {
        if(Profile.UnlockLoadoutSlot())        
        {
            if (ItIsAchieved)
                GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);

            return true;
        }

        return false;
    }

    void OnGameEvent(GameEventType evt, GameEventMessage msg)
    {
        if(evt == GameEventType.GAME_FINISHED)
        {
            UnlockAchievement();
        }
    }
}
