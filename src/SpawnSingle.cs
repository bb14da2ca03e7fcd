/*
 * Spawns one prefab of a spawnable type at a tile. Initialize must run first. It stores the room,
 * resolves the prefab (by type through SpawnableManager, or as given), flags enemy spawners for
 * the type-based overload, and sets enemy tiles to FLOOR. At runtime, Spawn instantiates the
 * prefab and hooks its disposal so the spawner removes itself from the room. Outside runtime it
 * creates a bare object showing the prefab's editor icon. Subclasses customize creation through
 * SpawnInternal, disposal through OnDisposeInstance and teardown through Unspawn.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SpawnSingle : ISpawner
{
    public SpawnSingle()
    {
    }

    public SpawnSingle(SpawnableType spawnable_type, Point tile)
    {
        this.type = spawnable_type;
        this.tile = tile;
    }
    public SpawnableType Type { get { return this.type; } }
    public Point Tile
    {
        get
        {
            // A non-default spawnPoint takes priority over the tile given to the constructor.
            if (this.spawnPoint != default(Point))
                return this.spawnPoint;
            
            return this.tile;
        }
    }
    public TileBehaviour Instance { get; private set; }
    public GameObject EditorInstance { get; protected set; }
    public bool ItIsEnemySpawner { get; private set; }

    ~SpawnSingle()
    {
        if (this.Instance != null)
            UnityEngine.Object.Destroy(this.Instance);
    }

    public void Initialize(Room room)
    {
        this.room = room;
        this.prefab = SpawnableManager.Instance.GetSpawnablePrefab(this.type);
        // FirePatch counts as an Enemy by type but is excluded from the enemy flag.
        this.ItIsEnemySpawner = this.prefab is Enemy && !(this.prefab is FirePatch);

        this.UpdateGrid(room, this.prefab);
    }

    public void Initialize(Room room, TileBehaviour prefab)
    {
        this.room = room;
        // This overload leaves ItIsEnemySpawner as it was.
        this.prefab = prefab;

        this.UpdateGrid(room, prefab);
    }

    private void UpdateGrid(Room room, TileBehaviour prefab)
    {
        // For enemy prefabs, the room tile under the spawner is reset to FLOOR.
        if (prefab is Enemy)
            room.SetTileType(this.tile.x, this.tile.y, TileType.FLOOR);
    }

    public void Spawn(Room room, Transform parent = null)
    {
        if (LevelManager.Instance.IsRuntime)
            this.SpawnRuntime(room, parent);
        else
            this.SpawnEditor(parent);
    }

    private void SpawnRuntime(Room room, Transform parent)
    {
        // A missing prefab only logs the tile. Nothing spawns, and Instance keeps its previous
        // value.
        if (this.prefab == null)
        {
            Debug.Log(this.Tile);
            return;
        }

        this.Instance = this.SpawnInternal(room);
        this.Instance.transform.parent = parent;
    }

    private void SpawnEditor(Transform parent)
    {
        this.EditorInstance = new GameObject();

        var sprite_renderer = this.EditorInstance.AddComponent<SpriteRenderer>();

        sprite_renderer.sprite = this.prefab.editorIcon;

        this.EditorInstance.transform.parent = parent;
    }

    public ISpawner Clone()
    {
        // A (0,0) tile falls back to spawnPoint. For example, tile (0,0) with spawnPoint (3,4)
        // clones with tile (3,4). Otherwise spawnPoint is not copied.
        return new SpawnSingle(this.type, (this.tile == new Point(0, 0)) ? this.spawnPoint : this.tile);
    }

    protected virtual TileBehaviour SpawnInternal(Room room)
    {
        TileBehaviour clone = UnityEngine.Object.Instantiate(this.prefab);

        clone.onDispose.AddListener(this.OnDisposeInstance);
        // The tile's x maps to world x and its y to world z, on the y = 0 plane. This uses the
        // tile field, not the Tile property.
        clone.transform.position = new Vector3(this.tile.x, 0, this.tile.y);

        return clone;
    }

    public virtual void Unspawn()
    {
        // The runtime instance is only forgotten here. Only the editor object is destroyed.
        this.Instance = null;
        
        if (this.EditorInstance != null)
        {
            UnityEngine.Object.Destroy(this.EditorInstance);
            this.EditorInstance = null;
        }
    }

    protected virtual void OnDisposeInstance(TileBehaviour sender)
    {
        this.room.RemoveSpawner(this);
    }

    [UnityEngine.SerializeField]
    private SpawnableType type;

    [SerializeField]
    private Point spawnPoint;

    [SerializeField]
    private Point tile;

    /// <summary>
    /// Both fields are rebuilt by Initialize, so a deserialized spawner needs Initialize before
    /// Spawn.
    /// </summary>
    [NonSerialized]
    protected TileBehaviour prefab;
    [NonSerialized]
    protected Room room;
}
