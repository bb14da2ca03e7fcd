/*
 * Keeps one lazily created global game state: the game type and its IGameManager, the joined
 * player IDs, the achievement list and a GameEvent that broadcasts game events. Initialize must
 * run before Start or End, because it creates GameEvent and they invoke it without a null check.
 * HandleGameEvent lets the internal manager hold back each event before listeners hear it. A
 * persistent GameObject that can host coroutines is created on first request and destroyed when a
 * game ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility.Persistence;

// Manages global game state
public class GameManager
{
    /// <summary>
    /// Empty component on the GameObject that CoroutineMotor hands out.
    /// </summary>
    public class GameManagerMotor : MonoBehaviour { }
    private static GameManager instance = null;
    private static GameManagerMotor coroutineMotor;
    private IGameManager internalManager;

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameManager();
            }

            return instance;
        }
    }


    public static GameManagerMotor CoroutineMotor
    {
        get
        {
            if (coroutineMotor == null)
            {
                // Made on first access and kept across scene loads; InternalEnd destroys it and
                // nulls the field, so the next access builds a fresh one.
                coroutineMotor = new GameObject().AddComponent<GameManagerMotor>();
                Object.DontDestroyOnLoad(coroutineMotor);
            }

            return coroutineMotor;
        }
    }
    
    public GameType GameType { get; private set; }
    public IGameManager GameTypeManager { get { return internalManager; } }
    public List<AchievementBase> Achievements { get; private set; }
    public List<Player.ID> PlayerTable { get; private set; }
    public GameEvent GameEvent { get; private set; }
    public string SceneName { get; set; }

    public bool IsMultiplayer
    {
        // A single player, or no table at all, counts as single player.
        get { return PlayerTable != null && PlayerTable.Count > 1; }
    }


    public List<AchievementBase> UnlockedAchievementTable { get; private set; }


    public void Initialize(GameType game_type, IGameManager game_manager)
    {
        GameType = game_type;
        internalManager = game_manager;

        // The existing GameEvent object is kept, but every listener from the previous game is
        // dropped.
        if (GameEvent == null)
        {
            GameEvent = new GameEvent();
        }
        else
        {
            GameEvent.RemoveAllListeners();
        }

        // Achievements are rebuilt only when a profile is already loaded or LoadProfile(false)
        // returns true; otherwise the previous list stays as it was.
        if (PersistenceManager.Profile != null || PersistenceManager.LoadProfile(false))
        {
            if (Achievements == null)
            {
                Achievements = new List<AchievementBase>();
            }
            else
            {
                Achievements.Clear();
            }

            Achievements = new List<AchievementBase>();
            Achievements.Add(new DefaultLoadout(PersistenceManager.Profile,
                "Wife's Memento",
                "This is one of the default loadout items",
                ItemType.MEMENTO));
            Achievements.Add(new DefaultLoadout(PersistenceManager.Profile,
                "Wife's locket",
                "This is one of the default loadout items",
                ItemType.LOCKET));
            Achievements.Add(new DefaultLoadout(PersistenceManager.Profile,
                "Wife's perfume",
                "This is one of the default loadout items",
                ItemType.PERFUME));

            Achievements.Add(new DefeatBoss(PersistenceManager.Profile,
                "Fast and furious",
                "Defeat the Evil Goat",
                ItemType.SPURS,
                0));
            Achievements.Add(new DefeatBoss(PersistenceManager.Profile,
                "Play with fire...",
                "Defeat the Flaming Rancher",
                ItemType.AMMO_POUCH,
                1));
            Achievements.Add(new DefeatBoss(PersistenceManager.Profile,
                "The Dowser",
                "Defeat the Prospector",
                ItemType.DOWSING_ROD,
                2));

            Achievements.Add(new OCD(PersistenceManager.Profile,
                "OCD",
                "If you look hard you might find something interesting",
                ItemType.BROOM));
            Achievements.Add(new GameFinished(PersistenceManager.Profile,
                "Strong spirit",
                "See the adventure through and get your revenge!",
                ItemType.PERFUME_TANK));

            Achievements.Add(new UnlockSlot(PersistenceManager.Profile,
                "Loadout slot",
                "You can now equip more loadout items",
                Resources.Load<Sprite>("Achievements/icons/unlock_loadout_slot")));

            // A profile with no loadout gets the three default items, the same three the
            // DefaultLoadout achievements above cover.
            if(PersistenceManager.Profile.Loadout == null)
            {
                PersistenceManager.Profile.SetLoadout(new List<ItemType>()
                {
                    ItemType.MEMENTO,
                    ItemType.LOCKET,
                    ItemType.PERFUME,
                });
            }
        }
    }


    public void Clear()
    {
        if (PlayerTable != null)
        {
            PlayerTable.Clear();
        }
    }


    /// <summary>
    /// The internal manager picks the scene; with no manager, null is passed to LoadMenuScene.
    /// GAME_START reaches listeners before the scene load is requested.
    /// </summary>
    public void Start()
    {
        string sceneName = null;
        if (internalManager != null)
        {
            sceneName = internalManager.Start();
        }

        GameEvent.Invoke(GameEventType.GAME_START, null);
        PersistentUI.Instance.LoadMenuScene(sceneName);
    }


    /// <summary>
    /// Resets LevelManager to level index -1, then returns to the loadout scene. The achievements
    /// are built again, because InternalEnd removed their listeners.
    /// </summary>
    public void Restart()
    {
        InternalEnd();
        Initialize(GameType, internalManager);
        LevelManager.Instance.Reset();
        PersistentUI.Instance.LoadMenuScene("Loadout");
    }


    /// <summary>
    /// Unlike Restart, achievements are not rebuilt, so GameEvent has no listeners until the next
    /// Initialize.
    /// </summary>
    public void End()
    {
        InternalEnd();
        PersistentUI.Instance.LoadMenuScene("MainMenu");
    }
    

    /// <summary>
    /// Toggles membership: returns false when the ID was present and is now removed, true when it
    /// was added. The first call always adds, since that call only creates the table.
    /// </summary>
    public bool TogglePlayer(Player.ID player_id)
    {
        if (PlayerTable == null)
        {
            PlayerTable = new List<Player.ID>();
        }
        else if (PlayerTable.Remove(player_id))
        {
            return false;
        }

        PlayerTable.Add(player_id);
        return true;
    }


    /// <summary>
    /// With no internal manager the value is 0 and false is returned, so callers can use their own
    /// default.
    /// </summary>
    public bool TryGetPropertyInitialValue(PropertyType property_type, out int value)
    {
        if (internalManager == null)
        {
            value = 0;
            return false;
        }
        return internalManager.TryGetPropertyInitialValue(property_type, out value);
    }


    public List<EquipableItem> GetDefaultPassiveItemTable()
    {
        if (internalManager == null)
        {
            return null;
        }
        return internalManager.GetDefaultPassiveItemTable();
    }


    /// <summary>
    /// The internal manager can return false to keep an event from listeners; with no manager every
    /// event is broadcast.
    /// </summary>
    public void HandleGameEvent(GameEventType evt, GameEventMessage msg = null)
    {
        if (internalManager != null && !internalManager.HandleGameEvent(evt, msg))
        {
            return;
        }

        if (GameEvent != null)
        {
            GameEvent.Invoke(evt, msg);
        }
    }


    /// <summary>
    /// The message type comes from the compile-time T, not the runtime type of sender: a Player
    /// passed as a plain Component gets a GameEventMessage rather than a PlayerEventMessage.
    /// </summary>
    public void HandleGameEventFromComponent<T>(GameEventType evt, T sender)
        where T: Component
    {
        System.Type t = typeof(T);
        if (t == typeof(Player))
        {
            HandleGameEvent(evt, new PlayerEventMessage(sender as Player));
        }
        else
        {
            HandleGameEvent(evt, new GameEventMessage(sender.gameObject));
        }
    }


    /// <summary>
    /// Duplicates are not checked; the table is emptied again by InternalEnd.
    /// </summary>
    public void UnlockAchievement(AchievementBase achievement)
    {
        if (UnlockedAchievementTable == null)
        {
            UnlockedAchievementTable = new List<AchievementBase>();
        }

        UnlockedAchievementTable.Add(achievement);
    }


    /// <summary>
    /// Order matters: the manager ends and GAME_END reaches listeners before RemoveAllListeners
    /// strips them; destroying the coroutine host also stops any coroutines running on it.
    /// </summary>
    void InternalEnd()
    {
        if (internalManager != null)
        {
            internalManager.End();
        }

        if (UnlockedAchievementTable != null)
        {
            UnlockedAchievementTable.Clear();
        }

        GameEvent.Invoke(GameEventType.GAME_END, null);
        GameEvent.RemoveAllListeners();

        if (coroutineMotor != null)
        {
            Object.Destroy(coroutineMotor.gameObject);
            coroutineMotor = null;
        }
    }

    
}
