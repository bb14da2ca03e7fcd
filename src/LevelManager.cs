/*
 * Singleton that tracks the running level: its LevelInfo list and index, the current and previous
 * room, spawned players, living enemies, the camera and per-room events. Initialize sets the list
 * and puts the index at -1; NextLevel then advances and loads, and loading builds the Level and
 * enters its first room through OnExitRoom. Enemies register on spawn, and their disposal drives
 * OnEnemyKilled, which handles the level exit or game end once the last one dies. With an editor
 * attached, CurrentRoom builds its state from the editor on first read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// Manages in game Level behaviour
public class LevelManager
{
    #region Singleton instance
    private static LevelManager instance = null;
    public static LevelManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelManager();
            }

            return instance;
        }
    }
    #endregion

    #region Properties
    public LevelInfo[] LevelInfoTable { get; private set; }
    public Level CurrentLevel { get { return level; } }
    public Player Player { get; private set; }
    public RuntimeEditor Editor { get; set; }
    public int PlayerLevel { get; private set; }
    public Tileset Tileset { get; set; }
    public SetPieceTileset BossRoomTileset { get; private set; }
    public Tileset IntroTileset { get; set; }
    public LevelInfo LevelInfo { get; private set; }
    public PlayerEvent PlayerEvent { get; private set; }
    public TileEvent TileEvent { get; private set; }
    // This event is called by the last enemy in a room before Room.OnExit
    public UnityEvent RoomClearedEvent { get; private set; }
    public SceneManagerBase SceneManager { get; set; }
    public CameraShake CameraShake { get; private set; }
    public List<TileBehaviour> RegisteredEnemyTable { get; private set; }
    public int LivingEnemyCount { get { return livingEnemyCount; } }

    /// <summary>
    /// The setter also caches the CameraShake found on the camera or its children, so the value
    /// must not be null.
    /// </summary>
    public CameraTracking Camera
    {
        get
        {
            return camera;
        }
        set
        {
            camera = value;
            CameraShake = camera.GetComponentInChildren<CameraShake>();
        }
    }

    public Room PreviousRoom
    {
        get
        {
            return previousRoom;
        }
    }

    /// <summary>
    /// With no room set and an editor attached, the first read loads the editor's level through
    /// SetLevel, or, when the editor has no level, takes its single room with fresh events. Without
    /// an editor it can return null.
    /// </summary>
    public Room CurrentRoom
    {
        get
        {
            if (currentRoom == null && Editor != null)
            {
                if (Editor.Level != null)
                {
                    SetLevel(Editor.Level, RuntimeEditorManager.Instance.Tileset, null);
                }
                else
                {
                    CreateOrClearEvents();
                    currentRoom = Editor.Room;
                }
            }

            return currentRoom;
        }
    }

    /// <summary>
    /// With no editor attached this is always true; the stored flag only matters while an editor
    /// exists.
    /// </summary>
    public bool IsRuntime
    {
        get
        {
            if (Editor == null)
            {
                return true;
            }
            return isRuntime;
        }
        set
        {
            isRuntime = value;
        }
    }

    public GameType GameType { get; set; }
    #endregion

    #region Private Members
    int levelIndex;
    Level level;
    Room previousRoom;
    Room currentRoom;
    int spawnedPlayerCount;
    int livingPlayerCount;
    int spawnedEnemyCount;
    int livingEnemyCount;
    bool isRuntime;
    Dictionary<Player.ID, Player> playerTable;
    CameraTracking camera;
    #endregion

    #region Initialize
    private LevelManager() { }
    #endregion

    #region Public Methods
    /// <summary>
    /// Index -1 means no level loaded yet, so the first NextLevel loads entry 0; with three
    /// entries, three calls load 0, 1 and 2 and the fourth returns false. PlayerLevel follows the
    /// same count.
    /// </summary>
    public void Initialize(params LevelInfo[] level_info_table)
    {
        LevelInfoTable = level_info_table;
        levelIndex = -1;
        PlayerLevel = -1;
        CreateOrClearEvents();
    }


    public void Reset()
    {
        Initialize(LevelInfoTable);
    }


    /// <summary>
    /// Loads by index without changing levelIndex or PlayerLevel.
    /// </summary>
    public void LoadLevel(int level_index = 0)
    {
        LoadLevel(LevelInfoTable[level_index]);
    }


    /// <summary>
    /// The index is incremented before the check, even when false is returned.
    /// </summary>
    public bool NextLevel()
    {
        ++levelIndex;
        if (LevelInfoTable == null || levelIndex == LevelInfoTable.Length)
        {
            return false;
        }

        ++PlayerLevel;
        LoadLevel(LevelInfoTable[levelIndex]);
        return true;
    }


    /// <summary>
    /// Multiplayer spawns the i-th ID in GameManager.PlayerTable at the room's i-th spawn point,
    /// with point x and y placed on world x and z. Single player spawns P1, stores it in Player and
    /// points the minimap at it, so the scene needs a Minimap.
    /// </summary>
    public void SpawnPlayers(GameObject player_prefab)
    {
        GameManager gm = GameManager.Instance;
        if (playerTable == null)
        {
            playerTable = new Dictionary<Player.ID, Player>();
        }
        else
        {
            playerTable.Clear();
        }

        if (gm.IsMultiplayer)
        {
            for (int i = 0; i < gm.PlayerTable.Count; ++i)
            {
                Point p = CurrentRoom.PlayerSpawnPointTable[i];
                SpawnPlayer(player_prefab, gm.PlayerTable[i], new Vector3(p.x, 0.0f, p.y));
            }
        }
        else
        {
            Player = SpawnPlayer(player_prefab, Player.ID.P1, CurrentRoom.PlayerSpawnPosition);
            Minimap minimap = GameObject.FindObjectOfType<Minimap>();
            minimap.Player = Player.transform;
        }
    }


    // Places player at the given spawn position
    Player SpawnPlayer(GameObject player_prefab, Player.ID player_id, Vector3 position)
    {
        GameObject playerProxy = MonoBehaviour.Instantiate(player_prefab, position, Quaternion.identity) as GameObject;
        Player player = playerProxy.GetComponent<Player>();
        player.Id = player_id;

        RegisterPlayer(player);

        return player;
    }
    #endregion

    #region Public Game Methods
    /// <summary>
    /// A player whose Id is already registered is ignored and counted once; playerTable must
    /// already exist, which SpawnPlayers ensures.
    /// </summary>
    public void RegisterPlayer(Player player)
    {
        if (!playerTable.ContainsKey(player.Id))
        {
            playerTable.Add(player.Id, player);
            ++spawnedPlayerCount;
            ++livingPlayerCount;
        }
    }


    public Player GetPlayer(Player.ID player_id)
    {
        Player player;

        if (playerTable.TryGetValue(player_id, out player))
        {
            return player;
        }

        return null;
    }

    /// <summary>
    /// Each enemy raises both counters and subscribes OnEnemyKilled to its onDispose, which later
    /// removes it from the table and the living count.
    /// </summary>
    public void RegisterEnemy(Enemy enemy)
    {
        ++spawnedEnemyCount;
        ++livingEnemyCount;

        enemy.onDispose.AddListener(OnEnemyKilled);
        if (RegisteredEnemyTable == null)
        {
            RegisteredEnemyTable = new List<TileBehaviour>();
        }
        RegisteredEnemyTable.Add(enemy);
    }

    public void OnPlayerEvent(PlayerEventType event_type, Player player)
    {
        if (PlayerEvent != null)
        {
            PlayerEvent.Invoke(event_type, player);
        }
    }


    public void OnTileEvent(TileEventType event_type, TileBehaviour sender)
    {
        if (TileEvent != null)
        {
            TileEvent.Invoke(event_type, sender);
        }
    }


    /// <summary>
    /// At zero living enemies in a boss room, a level exit is spawned if another level follows,
    /// otherwise GAME_FINISHED is raised. RoomClearedEvent then fires, followed by ROOM_CLEARED.
    /// </summary>
    void OnEnemyKilled(TileBehaviour enemy)
    {
        RegisteredEnemyTable.Remove(enemy);
        --livingEnemyCount;

        if (livingEnemyCount == 0)
        {
            if (currentRoom.ItIsBossRoom)
            {
                if (HasNextLevel())
                {
                    if (Tileset.LevelExit == null)
                    {
                        Debug.LogError("LevelExit not set on tileset: " + Tileset.name);
                    }
                    // The default exit is the centre column, one row past the centre row: a 10 by
                    // 8 room gives (5, 5). It moves when the last enemy died there or the tile is
                    // not floor.
                    Point exitTile = new Point(currentRoom.Width / 2, currentRoom.Height / 2 + 1);
                    if (exitTile == enemy.Tile || currentRoom.GetTileType(exitTile) != TileType.FLOOR)
                    {
                        // The radius-1 neighborhood is read as a 3 by 3 grid whose index (1, 1) is
                        // the exit tile itself, which is why that index is skipped.
                        TileType[,] surrounding = currentRoom.GetTileNeighborhood(exitTile.x, exitTile.y, 1);
                        List<Point> freeTiles = new List<Point>();
                        for (int y = 0; y < surrounding.GetLength(1); y++)
                        {
                            for (int x = 0; x < surrounding.GetLength(0); x++)
                            {
                                // Deals with grid issues, skipping middle tile
                                if (x == 1 && y == 1)
                                {
                                    continue;
                                }
                                if (surrounding[x, y] == TileType.FLOOR)
                                {
                                    freeTiles.Add(new Point(x, y));
                                }
                            }
                        }

                        if (freeTiles.Count == 0)
                        {
                            Debug.LogError("No floor tile found near center of room, spawning level exit on enemy tile");
                            exitTile = enemy.Tile;
                        }
                        else
                        {
                            // A random floor neighbour's grid index is turned back into room
                            // coordinates by subtracting 1; index (2, 0) turns (5, 5) into (6, 4).
                            Point freeTile = freeTiles[UnityEngine.Random.Range(0, freeTiles.Count)];
                            exitTile.x += freeTile.x - 1;
                            exitTile.y += freeTile.y - 1;
                        }
                    }
                    SpawnSingle abstractLevelExit = new SpawnSingle(SpawnableType.LEVEL_EXIT, exitTile);
                    abstractLevelExit.Initialize(currentRoom, Tileset.LevelExit);
                    abstractLevelExit.Spawn(currentRoom);
                    currentRoom.AddSpawner(abstractLevelExit);
                }
                else
                {
                    GameManager.Instance.HandleGameEvent(GameEventType.GAME_FINISHED, null);
                }
            }

            // Listeners are removed right after the invoke, so each one hears a room clear once.
            if (RoomClearedEvent != null)
            {
                RoomClearedEvent.Invoke();
                RoomClearedEvent.RemoveAllListeners();
                GameManager.Instance.HandleGameEvent(GameEventType.ROOM_CLEARED, null);
            }
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Clearing both rooms first lets OnExitRoom enter the first room with no room to leave and no
    /// previous room.
    /// </summary>
    void LoadLevel(LevelInfo level_info)
    {
        previousRoom = null;
        currentRoom = null;
        LevelInfo = level_info;
        SetLevel(level_info.LoadLevel(), level_info.tileset, level_info.bossRoomTileset);
    }


    void SetLevel(Level new_level, Tileset tileset, SetPieceTileset boss_room_tileset)
    {
        level = new_level;
        Tileset = tileset;
        Tileset.Initialize();
        BossRoomTileset = boss_room_tileset;

        if (BossRoomTileset != null)
        {
            BossRoomTileset.Initialize();
        }

        IsRuntime = true;
        level.Initialize(Tileset, BossRoomTileset, IntroTileset);

        /// Exit on level start to initialize states
        OnExitRoom(level.FirstRoom);
    }


    /// <summary>
    /// Runs for the first room and through each room's OnExit, with the room being entered. Battle
    /// games reset player counters per room; enemy counts reset every time. The handler moves from
    /// the old room to the new one, the entered room and its non-null neighbours become Discovered
    /// and the left room Explored. All level events lose their listeners at the end, so listeners
    /// must subscribe after the room is entered.
    /// </summary>
    void OnExitRoom(Room next_room)
    {
        if (GameType == GameType.Battle)
        {
            spawnedPlayerCount = 0;
            livingPlayerCount = 0;
        }

        spawnedEnemyCount = 0;
        livingEnemyCount = 0;
        if (RegisteredEnemyTable != null)
        {
            RegisteredEnemyTable.Clear();
        }

        GameManager.Instance.HandleGameEvent(GameEventType.ROOM_EXIT, null);

        if (currentRoom != null)
        {
            currentRoom.OnExit -= OnExitRoom;
            currentRoom.State = RoomState.Explored;
        }

        if (next_room != currentRoom)
        {
        previousRoom = currentRoom;
    }
        currentRoom = next_room;
        currentRoom.State = RoomState.Discovered;
        currentRoom.OnExit += OnExitRoom;

        if(currentRoom.ConnectedRoomTable != null)
        {
            foreach(Room room in currentRoom.ConnectedRoomTable.Values)
            {
                if (room != null)
                {
                    room.State = RoomState.Discovered;
                }
            }
        }

        CreateOrClearEvents();
    }


    /// <summary>
    /// Creates each event the first time and afterwards only removes listeners, keeping the same
    /// objects for anyone holding them.
    /// </summary>
    void CreateOrClearEvents()
    {
        if (PlayerEvent == null)
        {
            PlayerEvent = new PlayerEvent();
        }
        else
        {
            PlayerEvent.RemoveAllListeners();
        }

        if (TileEvent == null)
        {
            TileEvent = new TileEvent();
        }
        else
        {
            TileEvent.RemoveAllListeners();
        }

        if (RoomClearedEvent == null)
        {
            RoomClearedEvent = new UnityEvent();
        }
        else
        {
            RoomClearedEvent.RemoveAllListeners();
        }
    }


    /// <summary>
    /// With three levels, index 1 gives true and index 2 gives false.
    /// </summary>
    bool HasNextLevel()
    {
        return LevelInfoTable != null && levelIndex + 1 != LevelInfoTable.Length;
    }
    #endregion
}
