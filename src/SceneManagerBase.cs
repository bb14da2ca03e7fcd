/*
 * Registers itself as the LevelManager's scene manager and, when no current room exists yet,
 * initializes spawnables, audio, persistence and the default level itself before taking its room.
 * Start then builds that room, the minimap and the players, in that order.
 */
using UnityEngine;

public abstract class SceneManagerBase : MonoBehaviour
{
    public LevelInfo defaultLevelInfo;
    public Tileset introTileset;
    public bool loadFromResources;
    public GameObject playerPrefab;

    protected Room Room { get; private set; }


    protected virtual void Awake()
    {
        LevelManager levelManager = LevelManager.Instance;
        // Only one scene manager is registered at a time; a second one logs an error and is not
        // stored. OnDestroy clears the registration.
        if (levelManager.SceneManager == null)
        {
            levelManager.SceneManager = this;
        }
        else
        {
            Debug.LogError("Trying to set LevelManager.SceneManager but it is already set: " + levelManager.SceneManager.name);
        }

        Room = levelManager.CurrentRoom;

        if (Room == null)
        {
            SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
            Utility.Audio.AudioManager.Instance.Initialize();
            Utility.Persistence.PersistenceManager.Initialize();
            FileHelper.ItReadsFromResources = loadFromResources;
            levelManager.Initialize(defaultLevelInfo);
            levelManager.IntroTileset = introTileset;
            levelManager.LoadLevel();
            Room = levelManager.CurrentRoom;
        }
    }


    protected virtual void Start()
    {
        InitializeRoom();
        InitializeMinimap();

        LevelManager.Instance.SpawnPlayers(playerPrefab);
    }


    protected virtual void OnDestroy()
    {
        LevelManager.Instance.SceneManager = null;
    }


    /// <summary>
    /// Clears any earlier generation, then generates tiles, then buildings, then spawns contents.
    /// </summary>
    void InitializeRoom()
    {
        Room.ClearGeneration();
        Room.Generate();
        Room.GenerateBuildings();
        Room.Spawn();
    }


    void InitializeMinimap()
    {
        Minimap minimap = FindObjectOfType<Minimap>();

        if (minimap != null)
        {
            minimap.GenerateLevelMap(Room);
            minimap.GenerateRoomMap(Room.MainGrid.TileTable, Room.Width, Room.Height);
        }
    }
}
