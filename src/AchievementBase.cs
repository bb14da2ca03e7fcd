/*
 * Base for achievements: each keeps its profile and display data, and subclasses define when it
 * counts as achieved and what unlocking does. UnlockAchievement runs the subclass step first, then
 * reports to the GameManager and shows the shared popup if one is set.
 */
using UnityEngine;

public abstract class AchievementBase 
{
    public static AchievementPopup Popup { get; set; }
    protected Profile Profile { get; private set; }

    public string Name { get; private set; }
    public string Description { get; private set; }
    public Sprite Icon { get; protected set; }
    public abstract bool ItIsAchieved { get; }

    public AchievementBase(Profile profile, string name, string description, Sprite icon = null)
    {
        this.Profile = profile;
        this.Name = name;
        this.Description = description;
        this.Icon = icon;
    }

    protected bool UnlockAchievement()
    {
        // An achievement that is already achieved returns false before the subclass step runs, so
        // it is never reported or shown twice.
        if(ItIsAchieved || !UnlockAchievementSpecific())
            return false;

        GameManager.Instance.UnlockAchievement(this);

        if(Popup != null)
            Popup.Show(this);

        return true;
    }

    protected abstract bool UnlockAchievementSpecific();
}
