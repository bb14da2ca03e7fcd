/*
 * Holds the serializable settings for a battle and turns them into the BattleManager subclass that
 * matches gameType, initialized with these settings.
 */
using UnityEngine;

[System.Serializable]
public class BattleSettings
{
    public BattleMode gameType;
    public LevelInfo levelInfo;

    // Used for PointsToWin, KilCount or AmmoCount depending on mode
    public int count;
    public int health;

    /// <summary>
    /// Returns null for any mode without a case, so Initialize is only called on a manager that was
    /// actually created.
    /// </summary>
    public BattleManager InstantiateManager()
    {
        BattleManager manager;
        switch (gameType)
        {
            case BattleMode.LastManStanding:
                manager = new LastManStandingManager();
                break;
            case BattleMode.MostWanted:
                manager = new MostWantedManager();
                break;
            case BattleMode.DeathMatch:
                manager = new DeathMatchManager();
                break;
            default:
                return null;
        }

        manager.Initialize(this);
        return manager;
    }
}
