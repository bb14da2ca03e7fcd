/*
 * Base for multi-tile structures inside a room: Initialize marks the footprint as BUILDING tiles
 * in the room and lets the subclass build tileGrid, after which world-coordinate tile reads and
 * writes are translated into that grid. Update watches a single trigger tile by the door and
 * toggles the player between entering and leaving.
 */
using UnityEngine;

[System.Serializable]
public abstract class Building : IBuilding
{
    protected TileGrid tileGrid;

    protected GameObject floor;

    protected GameObject ceiling;

    private Point doorTrigger;

    private bool isActive;

    public abstract int Width
    {
        get;
    }

    public abstract int Height
    {
        get;
    }

    public abstract Point DoorTile
    {
        get;
    }

    public Point Position
    {
        get;
        private set;
    }

    public Rect Bounds
    {
        get;
        private set;
    }

    protected Building()
    {
        
    }

    public void Initialize(Room room, Room.BuildingData building_data)
    {
        Position = building_data.position;
        Bounds = new Rect(Position.x, Position.y, Width, Height);
        // The trigger starts one row further in y than the door tile.
        doorTrigger = Position + DoorTile + new Point(0, 1);

        for (int row = 0; row < Height; row++)
        {
            for (int col = 0; col < Width; col++)
            {
                // The whole footprint is marked BUILDING in the room, so Room.GetTileType hands
                // these tiles to the building's own tileGrid.
                room.SetTileType(Position.x + col, Position.y + row, TileType.BUILDING);
            }
        }

        // Runs after Position and Bounds are set, so subclasses can place content relative to
        // Position.
        InitializeInternal();
    }

    protected abstract void InitializeInternal();

    public abstract void Generate(Room room, Tileset tileset);

    /// <summary>
    /// Each call with the player on the trigger flips isActive; Enter moves the trigger onto the
    /// door tile itself and Exit moves it back, so leaving the trigger and returning toggles again.
    /// </summary>
    public virtual void Update(Player player)
    {
        if (player.Tile == doorTrigger)
        {
            if (isActive)
            {
                Exit(player);
            }
            else
            {
                Enter(player);
            }
        }
    }

    public void SetTileType(int x, int y, TileType tile_type)
    {
        tileGrid.SetTileType(x - Position.x, y - Position.y, tile_type, false, false);
    }

    public TileType GetTileType(int x, int y)
    {
        return tileGrid.GetTileType(x - Position.x, y - Position.y);
    }

    /// <summary>
    /// Rect.Contains excludes the max edges, so x from Position.x to Position.x+Width-1 match.
    /// </summary>
    public bool ContainsTile(int x, int y)
    {
        return Bounds.Contains(new Vector2(x, y));
    }

    private void Enter(Player player)
    {
        // The camera gets the trigger position before it is shifted below.
        LevelManager.Instance.Camera.GetComponent<CameraTracking>().ActivateStoreyCamera(doorTrigger);
        player.IsInShop = true;
        isActive = true;

        // Hack
        doorTrigger -= new Point(0, 1);
    }

    private void Exit(Player player)
    {
        LevelManager.Instance.Camera.GetComponent<CameraTracking>().ActivateStoreyCamera(doorTrigger);
        player.IsInShop = false;
        isActive = false;

        // Hack
        doorTrigger += new Point(0, 1);
    }
}
