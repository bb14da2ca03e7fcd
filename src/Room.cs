/*
 * Holds one tiled room as a main grid and a floor layer, plus its spawn points, spawners,
 * buildings and connections to neighbouring rooms. A constructor fills the grids from a tile array
 * or an older room record. Initialize must run next: at runtime it counts spawners, adds random
 * detail spawners and picks a player spawn point, then initializes both grids and the buildings,
 * creates the lock and opens ground beside each connection. Generate then builds the scene
 * objects. AddConnection carves a corridor to an edge, and ExitRoom maps a corridor tile back to
 * its neighbour through the OnExit event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Room
{
    /// <summary>
    /// Links a corridor end tile to the side of the room it lies on and to the neighbour reached
    /// through it. Stored as the values of ConnectionTable, keyed by that end tile.
    /// </summary>
    public struct Connection
    {
        public Location location;
        public Room room;
    }

    /// <summary>
    /// Signature of OnExit handlers, which receive the destination room. That room can be this room
    /// itself when ExitToPreviousRoom has no previous room.
    /// </summary>
    public delegate void OnExitHandler(Room next_room);

    /// <summary>
    /// Serialized record from which InitializeBuildings creates one building. Storeyed records are
    /// loaded from path through BuildingFactory, Shop records are created directly, and any other
    /// type throws.
    /// </summary>
    [Serializable]
    public struct BuildingData
    {
        public string path;
        public Point position;
        public BuildingType type;

        /// <summary>
        /// Always sets type to Shop, so records added through AddBuildingData become shops unless
        /// type is changed afterwards.
        /// </summary>
        public BuildingData(string path, Point position)
        {
            this.path = path;
            this.position = position;
            this.type = BuildingType.Shop;
        }
    }

#pragma warning disable 0649
    /// <summary>
    /// Grid holding the room layout. TileTable, Width, Height and Padding all read from it, and
    /// AddConnection writes corridors straight into its tile array.
    /// </summary>
    [SerializeField]
    private TileGrid mainGrid;

    /// <summary>
    /// Layer generated before the main grid. When no floor data is supplied, every cell is
    /// FLOOR_TILE_1.
    /// </summary>
    [SerializeField]
    private TileGrid floorGrid;

    /// <summary>
    /// Fallback spawn tile, used by PlayerSpawnPosition when no matching connection and no explicit
    /// spawn point applies.
    /// </summary>
    [SerializeField]
    private Point defaultPlayerSpawnPoint;

    /// <summary>
    /// Explicit spawn tiles. When the list is empty at runtime initialization,
    /// GeneratePlayerSpawnPoint adds one; PlayerSpawnPosition only ever uses the first entry.
    /// </summary>
    [SerializeField]
    private List<Point> playerSpawnPointTable;

    [SerializeField]
    private List<BuildingData> buildingDataTable;

    /// <summary>
    /// Every spawner in the room, including enemies and the DETAIL spawners added by
    /// InitializeDetails. Spawn walks it in list order.
    /// </summary>
    [SerializeField]
    protected List<ISpawner> spawnerTable;

    /// <summary>
    /// Whether the room locks. Initialize forces it on in Battle games.
    /// </summary>
    [SerializeField]
    private bool itLocks;

    [SerializeField]
    private bool itIsBossRoom;

    [SerializeField]
    private bool itIsSecretRoom;

    [SerializeField]
    private bool itIsIntro;
#pragma warning restore 0649

    /// <summary>
    /// Building the player is inside, set by OnEnterBuilding and cleared by OnExitBuilding. While
    /// it is set, reads and writes on BUILDING tiles go to this building alone.
    /// </summary>
    private StoreyedBuilding currentBuilding;
    /// <summary>
    /// Set by GenerateBuildings. Until then, BUILDING tiles are read and written on the main grid
    /// itself.
    /// </summary>
    private bool buildingsGenerated;

    private RoomLock roomLock;

    private RoomState state;

    public Room() { }

    /// <summary>
    /// Builds a room from a raw tile array, with a floor layer of FLOOR_TILE_1 of the same size.
    /// The table must contain a BOTTOM entry, or the indexer throws KeyNotFoundException; that
    /// point becomes the default spawn.
    /// </summary>
    public Room(TileType[] tile_table, int width, int height, int padding, Dictionary<Location, Point> connection_point_table)
    {
        this.mainGrid = new TileGrid(tile_table, width, height, padding);
        this.floorGrid = new TileGrid(Utility.Helpers.ArrayHelper.InitializeArray<TileType>(tile_table.Length, TileType.FLOOR_TILE_1), width, height, padding);
        this.defaultPlayerSpawnPoint = connection_point_table[Location.BOTTOM];
    }

    /// <summary>
    /// Converts an older room record. Both tile arrays are cloned, so edits here do not reach the
    /// record. The spawn point, building and spawner lists are assigned as the same list objects.
    /// </summary>
    public Room(RoomSetPiece.OldRoom old_room)
    {
        this.mainGrid = new TileGrid((TileType[])old_room.tileTable.Clone(), old_room.width, old_room.height, old_room.padding);
        // A record without floor tiles gets a uniform FLOOR_TILE_1 floor sized to its main tile
        // array.
        if (old_room.floorTiles == null)
        {
            this.floorGrid = new TileGrid(Utility.Helpers.ArrayHelper.InitializeArray<TileType>(old_room.tileTable.Length, TileType.FLOOR_TILE_1), old_room.width, old_room.height, old_room.padding);
        }
        else
        {
            this.floorGrid = new TileGrid((TileType[])old_room.floorTiles.Clone(), old_room.width, old_room.height, old_room.padding);
        }
        this.defaultPlayerSpawnPoint = old_room.defaultPlayerSpawnPoint;
        this.playerSpawnPointTable = old_room.playerSpawnPointTable;
        this.buildingDataTable = old_room.buildingDataTable;
        this.spawnerTable = old_room.spawnerTable;
        this.itLocks = old_room.itLocks;
        this.itIsBossRoom = old_room.itIsBossRoom;
        this.itIsSecretRoom = old_room.itIsSecretRoom;
    }

    /// <summary>
    /// Raised by the ExitRoom overloads and ExitToFirstRoom with the destination room. Each raiser
    /// does nothing when no handler is attached.
    /// </summary>
    public event OnExitHandler OnExit;

    #region Properties
    public TileType[] TileTable { get { return this.mainGrid.TileTable; } }
    public int Width { get { return this.mainGrid.Width; } }
    public int Height { get { return this.mainGrid.Height; } }
    public int Padding { get { return this.mainGrid.Padding; } }

    public bool ItLocks { get { return this.itLocks; } set { this.itLocks = value; } }
    public bool ItIsBossRoom { get { return this.itIsBossRoom; } set { this.itIsBossRoom = value; } }
    public bool ItIsSecretRoom { get { return this.itIsSecretRoom; } set { this.itIsSecretRoom = value; } }
    public bool ItIsIntro { get { return this.itIsIntro; } set { this.itIsIntro = value; } }

    /// <summary>
    /// True only after InitializeBuildings has created at least one building.
    /// </summary>
    public bool ItHasBuilding { get { return this.buildingTable != null && this.buildingTable.Count > 0; } }
    public bool ItHasGoldenChest { get { return this.mainGrid.GoldChestCount > 0; } }
    public string Path { get; set; }

    public List<Point> PlayerSpawnPointTable { get { return this.playerSpawnPointTable; } }
    /// <summary>
    /// Filled by AddSpawnPoint, and null until the first call.
    /// </summary>
    public List<Point> SpawnPoints { get; private set; }

    /// <summary>
    /// Neighbour for each side. AddConnection creates it on its first call, together with
    /// ConnectionTable.
    /// </summary>
    public Dictionary<Location, Room> ConnectedRoomTable { get; set; }
    public List<BuildingData> BuildingDataTable { get { return this.buildingDataTable; } }
    public List<IBuilding> buildingTable { get; private set; }
    /// <summary>
    /// Maps each corridor end tile (ROOM_CONNECTION) to its side and neighbour. Filled by
    /// AddConnection.
    /// </summary>
    public Dictionary<Point, Connection> ConnectionTable { get; set; }
    public Tileset Tileset { get; private set; }
    public List<ISpawner> SpawnerTable { get { return this.spawnerTable; } }

    /// <summary>
    /// Tile x maps to world x and tile y to world z, at height 0. In a normal room, or a boss room
    /// with no enemy spawners left, a player arriving from a known previous room starts at the
    /// connection leading back to it. If no connection leads there, the default point is used. Boss
    /// rooms that still have enemy spawners, and entry with no previous room, use the first
    /// explicit spawn point, or else the default point.
    /// </summary>
    public Vector3 PlayerSpawnPosition
    {
        get
        {
            Room previous_room = LevelManager.Instance.PreviousRoom;

            // EnemyCount counts enemy spawners, and RemoveSpawner lowers it, so a cleared boss
            // room behaves like a normal room here.
            if (this.itIsBossRoom == false || 0 >= this.EnemyCount)
            {
                if (previous_room != null)
                {
                    foreach (var connection in this.ConnectionTable)
                    {
                        var check_connection = connection.Value;
                        if (check_connection.room == previous_room)
                        {
                            var point = connection.Key;
                            var connection_data = connection.Value;
                            // Walks inward from the corridor end until it leaves the corridor; see
                            // GetConnectionSpawnPosition.
                            return GetConnectionSpawnPosition(point, connection_data.location);
                        }
                    }

                    return new Vector3(this.defaultPlayerSpawnPoint.x, 0f, defaultPlayerSpawnPoint.y);
                }
            }

            // Reached for a boss room that still has enemy spawners, or when there is no previous
            // room.
            if (playerSpawnPointTable != null && playerSpawnPointTable.Count > 0)
            {
                return new Vector3(this.playerSpawnPointTable[0].x, 0f, this.playerSpawnPointTable[0].y);
            }
            else
            {
                return new Vector3(this.defaultPlayerSpawnPoint.x, 0f, defaultPlayerSpawnPoint.y);
            }
        }
    }

    /// <summary>
    /// State only moves forward. From Undiscovered any value is accepted, from Discovered anything
    /// but Undiscovered, and from any other state the setter ignores the value. For example,
    /// setting Discovered on an undiscovered room and then Undiscovered leaves it Discovered.
    /// </summary>
    public RoomState State
    {
        get { return this.state; }
        set
        {
            switch (this.state)
            {
                case RoomState.Undiscovered:
                    this.state = value;
                    break;

                case RoomState.Discovered:
                    if (value != RoomState.Undiscovered)
                    {
                        this.state = value;
                    }
                    break;
            }
        }
    }

    public TileGrid MainGrid { get { return this.mainGrid; } }
    public TileGrid FloorGrid { get { return this.floorGrid; } }
    public RoomType TypeOfRoom { get; set; }
    public Point GridPosition { get; set; }
    public string name { get; set; }
    #endregion

    /// <summary>
    /// Counts enemy spawners, not enemies. InitializeSpawners resets and counts it, and
    /// RemoveSpawner lowers it. It decides whether the lock arms and whether entry areas get
    /// blocking tiles.
    /// </summary>
    public int EnemyCount { get; private set; }

    #region Initialize
    /// <summary>
    /// Must run before Generate, which uses the lock created here. At runtime, spawners are counted
    /// before the details are added, so the random DETAIL spawners never raise EnemyCount. The
    /// spawn point is also chosen before the grids are initialized. Entry areas are cleared last,
    /// because ClearRoomEntryArea reads EnemyCount and the boss and intro flags.
    /// </summary>
    public void Initialize(Tileset tileset)
    {
        this.Tileset = tileset;

        if (LevelManager.Instance.IsRuntime)
        {
            this.InitializeSpawners();
            this.InitializeDetails(this.mainGrid.TileTable, tileset, this.mainGrid.Width, this.mainGrid.Height);
            this.GeneratePlayerSpawnPoint(this.mainGrid);
        }

        this.floorGrid.Initialize(tileset);
        this.mainGrid.Initialize(tileset);
        this.InitializeBuildings();

        this.roomLock = new RoomLock();
        this.roomLock.Initialize(this);

        // Battle games lock every room, whatever the serialized flag says.
        this.itLocks = this.itLocks || LevelManager.Instance.GameType == GameType.Battle;

        if (this.ConnectionTable != null)
        {
            // Each offset points from the corridor end into the room, opposite its side. A TOP
            // corridor steps by (0,-1), since larger y lies toward the top edge.
            foreach (var connection in this.ConnectionTable)
            {
                switch (connection.Value.location)
                {
                    case Location.TOP:
                        this.ClearRoomEntryArea(connection.Key, new Point(0, -1));
                        break;

                    case Location.RIGHT:
                        this.ClearRoomEntryArea(connection.Key, new Point(-1, 0));
                        break;

                    case Location.BOTTOM:
                        this.ClearRoomEntryArea(connection.Key, new Point(0, 1));
                        break;

                    case Location.LEFT:
                        this.ClearRoomEntryArea(connection.Key, new Point(1, 0));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the building list from the data records on every call. A null data table leaves an
    /// empty list, so ItHasBuilding is false.
    /// </summary>
    private void InitializeBuildings()
    {
        this.buildingTable = new List<IBuilding>();
        if (this.buildingDataTable != null)
        {
            foreach (var data in this.buildingDataTable)
            {
                IBuilding building = null;

                switch (data.type)
                {
                    case BuildingType.Storeyed:
                        building = BuildingFactory.Instance.Load(data.path);
                        break;

                    case BuildingType.Shop:
                        building = new Shop();
                        break;

                    default:
                        // A building type other than Storeyed or Shop stops initialization with
                        // NotImplementedException.
                        throw new NotImplementedException();
                }

                // Each building gets this room and its record before joining the table that tile
                // lookups and GenerateBuildings iterate.
                building.Initialize(this, data);
                this.buildingTable.Add(building);
            }
        }
    }

    /// <summary>
    /// Only spawners from the serialized table are initialized and counted here, because
    /// InitializeDetails adds its spawners afterwards.
    /// </summary>
    private void InitializeSpawners()
    {
        this.EnemyCount = 0;
        if (this.spawnerTable != null)
        {
            foreach (var spawner in this.spawnerTable)
            {
                spawner.Initialize(this);

                if (spawner.ItIsEnemySpawner == true)
                {
                    this.EnemyCount++;
                }
            }
        }
    }

    /// <summary>
    /// Scans the array row by row (index = row * width + column). Each FLOOR or DESTRUCTIBLE cell
    /// gets a 33 in 100 chance of a DETAIL spawner, since Range(0, 100) returns 0 to 99 and only 0
    /// to 32 pass. The tileset chooses the prefab against the floor grid. A cell whose prefab is
    /// null or lacks a TileBehaviour gets nothing. UnityEngine.Random drives the choice, so results
    /// differ on each call.
    /// </summary>
    private void InitializeDetails(TileType[] tile_table, Tileset tileset, int width, int height)
    {
        if (this.spawnerTable == null)
        {
            this.spawnerTable = new List<ISpawner>();
        }

        for (int row = 0; row < height; row++)
        {
            var row_offset = row * width;

            for (int column = 0; column < width; column++)
            {
                var index = row_offset + column;
                var tile_type = tile_table[index];

                if (tile_type == TileType.FLOOR || tile_type == TileType.DESTRUCTIBLE)
                {
                    if (UnityEngine.Random.Range(0, 100) < 33)
                    {
                        var prefab = tileset.GetTilePrefab(TileType.DETAIL, this.floorGrid, column, row);
                        TileBehaviour detail_behaviour = (prefab == null) ? null : prefab.GetComponent<TileBehaviour>();

                        if (detail_behaviour != null)
                        {
                            var spawner = new SpawnSingle(SpawnableType.DETAIL, new Point(column, row));
                            spawner.Initialize(this, detail_behaviour);

                            this.spawnerTable.Add(spawner);
                        }
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Needs Initialize to have run, because it uses roomLock. The secret flag is cleared on every
    /// generation. The buildings flag is held off while both grids generate, so tile lookups during
    /// that pass read the main grid directly; it is restored afterwards. The floor is generated
    /// before the main grid.
    /// </summary>
    public void Generate()
    {
        this.itIsSecretRoom = false;

        //Generate ground
        var b_gen = this.buildingsGenerated;
        this.buildingsGenerated = false;

        // A parent transform named Floor (and Main below) is created once and reused by later
        // calls.
        if (this.floorGrid.TileParent == null)
        {
            this.floorGrid.TileParent = new GameObject().transform;
            this.floorGrid.TileParent.position = Vector3.zero;
            this.floorGrid.TileParent.name = "Floor";
        }
        this.floorGrid.Generate();

        if (this.mainGrid.TileParent == null)
        {
            this.mainGrid.TileParent = new GameObject().transform;
            this.mainGrid.TileParent.position = Vector3.zero;
            this.mainGrid.TileParent.name = "Main";
        }
        this.mainGrid.Generate();

        // Restored before the lock is generated. The lock is armed when enemy spawners remain or
        // the room is a boss room; its last argument is true only for a boss room that still has
        // enemy spawners.
        this.buildingsGenerated = b_gen;

        //Generate locks
        this.roomLock.Generate(this, this.EnemyCount > 0 || this.itIsBossRoom, this.ItIsBossRoom && this.EnemyCount > 0);

        //Instantiate tiles from Setpiece
        var tileset = this.Tileset as SetPieceTileset;
        // Only a SetPieceTileset has set pieces to instantiate; other tilesets skip this step.
        if (tileset != null)
        {
            tileset.InstantiateSetPiece();
        }
    }

    /// <summary>
    /// Clears the generated output of both grids, passing the destroy flag through.
    /// </summary>
    public void ClearGeneration(bool destroy = false)
    {
        this.mainGrid.ClearGeneration(destroy);
        this.floorGrid.ClearGeneration(destroy);
    }

    /// <summary>
    /// Returns the main grid's value unless three things hold: buildings are generated, the caller
    /// allows building lookup, and the tile is BUILDING. In that case, the current building answers
    /// if the player is inside one. Otherwise the first building that claims the tile answers, and
    /// if none claims it, the raw BUILDING value is returned.
    /// </summary>
    public TileType GetTileType(Int32 x, Int32 y, Boolean it_checks_buildings = true)
    {
        var tile_type = this.mainGrid.GetTileType(x, y);
        if (this.buildingsGenerated == true && it_checks_buildings == true && tile_type == TileType.BUILDING)
        {
            var building = this.currentBuilding;
            if (building != null)
            {
                return building.GetTileType(x, y);
            }

            //It assumes that each tile belongs to only one building
            foreach (var user_building in this.buildingTable)
            {
                if (user_building.ContainsTile(x, y) == true)
                {
                    return user_building.GetTileType(x, y);
                }
            }
        }

        return tile_type;
    }

    public TileType GetTileType(Point tile, Boolean it_checks_buildings = true)
    {
        return this.GetTileType(tile.x, tile.y, it_checks_buildings);
    }

    public TileType[,] GetTileNeighborhood(Int32 x, Int32 y, Int32 depth = 1)
    {
        return this.mainGrid.GetTileNeighborhood(x, y, depth);
    }

    /// <summary>
    /// Mirrors GetTileType. After GenerateBuildings, a write to a BUILDING tile goes to the current
    /// building, or else to every building in the table that contains the tile, and the main grid
    /// keeps its BUILDING value. Otherwise the main grid is written, with both extra flags false.
    /// </summary>
    public void SetTileType(Int32 x, Int32 y, TileType tile_type)
    {
        if (this.buildingsGenerated == true)
        {
            var type = this.mainGrid.GetTileType(x, y);
            if (type == TileType.BUILDING)
            {
                var building = this.currentBuilding;
                if (building != null)
                {
                    building.SetTileType(x, y, tile_type);
                }
                else
                {
                    //It assumes that each tile belongs to only one building
                    foreach (StoreyedBuilding user_building in this.buildingTable)
                    {
                        if (user_building.ContainsTile(x, y) == true)
                        {
                            user_building.SetTileType(x, y, tile_type);
                        }
                    }
                }

                return;
            }
        }

        this.mainGrid.SetTileType(x, y, tile_type, false, false);
    }

    public void SetTileType(Point tile, TileType tile_type)
    {
        this.SetTileType(tile.x, tile.y, tile_type);
    }

    /// <summary>
    /// Both override methods go straight to the main grid and skip the building routing that
    /// SetTileType applies.
    /// </summary>
    public void OverrideTileType(Point tile, TileType tile_type)
    {
        this.mainGrid.OverrideTileType(tile.x, tile.y, tile_type);
    }

    public void RemoveOverrideTileType(Point tile)
    {
        this.mainGrid.RemoveOverrideTileType(tile.x, tile.y);
    }

    /// <summary>
    /// Returns the live object spawned for a main-grid tile. Returns null for out-of-range
    /// coordinates or for a tile without a spawner.
    /// </summary>
    public GameObject GetTileInstance(int x, int y)
    {
        int index;
        if (this.mainGrid.IsValidIndex(x, y, out index) == true)
        {
            var spawner = this.mainGrid.TileSpawnerTable[index];
            if (spawner != null)
            {
                return spawner.Instance;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the new count, which is one more than the index of the added point. Duplicate points
    /// are not checked.
    /// </summary>
    public int AddPlayerSpawnPoint(int x, int y)
    {
        if (this.playerSpawnPointTable == null)
        {
            this.playerSpawnPointTable = new List<Point>();
        }

        this.playerSpawnPointTable.Add(new Point(x, y));

        return this.playerSpawnPointTable.Count;
    }

    public void AddSpawnPoint(int x, int y)
    {
        if (this.SpawnPoints == null)
        {
            this.SpawnPoints = new List<Point>();
        }

        this.SpawnPoints.Add(new Point(x, y));
    }

    public void AddSpawner(ISpawner spawner)
    {
        if (this.spawnerTable == null)
        {
            this.spawnerTable = new List<ISpawner>();
        }

        this.spawnerTable.Add(spawner);
    }

    /// <summary>
    /// Replaces the first SpawnSingle on the same tile if it is a DETAIL, destroying its game
    /// object first. A non-detail spawner on that tile is kept, and the new one is added as well.
    /// Passing a non-detail spawner throws NotSupportedException.
    /// </summary>
    public void AddDetailSpawner(SpawnSingle spawner)
    {
        if (spawner.Type == SpawnableType.DETAIL)
        {
            SpawnSingle existing_spawner;
            Int32 index;
            if (this.spawnerTable != null && this.TryGetSpawner(spawner.Tile, out existing_spawner, out index))
            {
                if (existing_spawner.Type == SpawnableType.DETAIL)
                {
                    if (existing_spawner.Instance != null)
                    {
                        UnityEngine.Object.Destroy(existing_spawner.Instance.gameObject);
                    }
                    this.spawnerTable.RemoveAt(index);
                }
            }

            // Unlike AddSpawner, this method does not create the list, so spawnerTable must
            // already exist. InitializeDetails creates it at runtime.
            this.spawnerTable.Add(spawner);
        }
        else
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Removing an enemy spawner lowers EnemyCount but never below zero; an extra removal only
    /// logs. The spawner is removed by reference, and the table must exist.
    /// </summary>
    public void RemoveSpawner(ISpawner spawner)
    {
        if (spawner.ItIsEnemySpawner == true)
        {
            if (this.EnemyCount > 0)
            {
                this.EnemyCount--;
            }
            else
            {
                Debug.Log("Removing enemy spawner, but there should be no more enemies in the room!");
            }
        }

        this.spawnerTable.Remove(spawner);
    }

    /// <summary>
    /// Removes a spawner at a certain tile
    /// </summary>
    /// <returns>Returns if a spawner was removed or not</returns>
    public Boolean RemoveSpawner(Point tile)
    {
        SpawnSingle spawner;
        Int32 index;
        // Removes only the first SpawnSingle on the tile, whatever its type. EnemyCount is left
        // unchanged, and any spawned instance stays in the scene.
        if (this.spawnerTable != null && this.TryGetSpawner(tile, out spawner, out index) == true)
        {
            this.spawnerTable.RemoveAt(index);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Linear search for the first SpawnSingle on the tile; other ISpawner kinds are skipped. On
    /// failure, index is 0, which callers ignore because they check the return value. Requires a
    /// non-null spawnerTable.
    /// </summary>
    private Boolean TryGetSpawner(Point tile, out SpawnSingle spawner, out Int32 index)
    {
        for (int i = 0; i < this.spawnerTable.Count; i++)
        {
            var check_spawner = this.spawnerTable[i] as SpawnSingle;
            if (check_spawner != null && check_spawner.Tile == tile)
            {
                spawner = check_spawner;
                index = i;
                return true;
            }
        }

        spawner = null;
        index = 0;
        return false;
    }

    /// <summary>
    /// Spawns every entry in list order, passing this room and a null second argument.
    /// </summary>
    public void Spawn()
    {
        if (this.spawnerTable != null)
        {
            foreach (ISpawner spawner in this.spawnerTable)
            {
                spawner.Spawn(this, null);
            }
        }
    }

    /// <summary>
    /// Stores the path made relative by PathHelper, and BuildingData's constructor marks the record
    /// as a Shop. Buildings are only created from these records by the next InitializeBuildings.
    /// </summary>
    public void AddBuildingData(string path, Point position)
    {
        if (this.buildingDataTable == null)
        {
            this.buildingDataTable = new List<BuildingData>();
        }

        path = Utility.IO.PathHelper.GetRelativePath(path);
        this.buildingDataTable.Add(new BuildingData(path, position));
    }

    /// <summary>
    /// Generates each building, then turns on building routing in GetTileType and SetTileType, even
    /// when there are no buildings.
    /// </summary>
    public void GenerateBuildings()
    {
        if (this.buildingTable != null)
        {
            foreach (IBuilding building in this.buildingTable)
            {
                building.Generate(this, this.Tileset);
            }
        }
        this.buildingsGenerated = true;
    }

    public void UpdateBuildings(Player player)
    {
        if (this.buildingTable != null)
        {
            foreach (IBuilding building in this.buildingTable)
            {
                building.Update(player);
            }
        }
    }

    /// <summary>
    /// Sets the building that GetTileType and SetTileType route BUILDING tiles to. OnExitBuilding
    /// clears it, whichever building is passed.
    /// </summary>
    private void OnEnterBuilding(StoreyedBuilding building)
    {
        this.currentBuilding = building;
    }

    private void OnExitBuilding(StoreyedBuilding building)
    {
        this.currentBuilding = null;
    }

    #region Connection
    /// <summary>
    /// True when no connection exists yet on that side, including before the first connection
    /// creates the table.
    /// </summary>
    public Boolean HasLocationAvailable(Location location)
    {
        return this.ConnectedRoomTable == null || this.ConnectedRoomTable.ContainsKey(location) == false;
    }

    /// <summary>
    /// Finds the middle open tile in the row or column nearest the chosen edge, moving inward a
    /// line at a time until one is found. It then carves a corridor from that tile to the edge in
    /// the main tile array and records the end tile. A boss-room neighbour gets a closed door as
    /// the first corridor tile. Returns false for a side already in use, or for a location that is
    /// not one of the four sides.
    /// </summary>
    public Boolean AddConnection(Room room, Location location)
    {
        if (this.ConnectionTable == null || this.ConnectedRoomTable.ContainsKey(location) == false)
        {
            Int32 start_index_horizontal = 0;
            Int32 end_index_horizontal = this.Width - 1;
            // These are the first and last cells of the top row. For Width 10 and 100 tiles they
            // are 90 and 99; the horizontal pair is 0 and 9.
            Int32 start_index_vertical = this.TileTable.Length - this.Width;
            Int32 end_index_vertical = this.TileTable.Length - 1;

            Int32 connection_index;
            Boolean it_is_boss_room_connection = room != null && room.itIsBossRoom;
            Point connection_point;
            switch (location)
            {
                case Location.LEFT:
                    // Scans column 0 (indexes 0, 10, … 80, since the end is exclusive), moving one
                    // column right on each retry. The corridor then runs leftwards.
                    connection_index = this.GetConnectionTileIndex(this.TileTable, start_index_horizontal, start_index_vertical, this.Width, 1);
                    connection_point = this.CreateHorizontalConnectionPath(connection_index, -1, it_is_boss_room_connection);
                    break;

                case Location.RIGHT:
                    // Scans the last column (9, 19, … 89), moving one column left on each retry.
                    // The corridor then runs rightwards.
                    connection_index = this.GetConnectionTileIndex(this.TileTable, end_index_horizontal, end_index_vertical, this.Width, -1);
                    connection_point = this.CreateHorizontalConnectionPath(connection_index, 1, it_is_boss_room_connection);
                    break;

                case Location.TOP:
                    // Scans the top row (90 to 98), moving down a row on each retry. The corridor
                    // then runs upward, toward larger indexes.
                    connection_index = this.GetConnectionTileIndex(this.TileTable, start_index_vertical, end_index_vertical, 1, -this.Width);
                    connection_point = this.CreateVerticalConnectionPath(connection_index, this.Width, it_is_boss_room_connection);
                    break;

                case Location.BOTTOM:
                    // Scans the bottom row (0 to 8), moving up a row on each retry. The corridor
                    // then runs downward.
                    connection_index = this.GetConnectionTileIndex(this.TileTable, start_index_horizontal, end_index_horizontal, 1, this.Width);
                    connection_point = this.CreateVerticalConnectionPath(connection_index, -this.Width, it_is_boss_room_connection);
                    break;

                default:
                    return false;
            }

            if (this.ConnectionTable == null)
            {
                this.ConnectionTable = new Dictionary<Point, Connection>();
                this.ConnectedRoomTable = new Dictionary<Location, Room>();
            }

            Connection connection;
            connection.location = location;
            connection.room = room;
            // Add throws ArgumentException if another connection already ends on the same tile.
            this.ConnectionTable.Add(connection_point, connection);
            this.ConnectedRoomTable.Add(location, room);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a tile that is not a recorded corridor end.
    /// </summary>
    public Room GetConnectedRoom(Point tile)
    {
        return this.ConnectionTable[tile].room;
    }

    /// <summary>
    /// Collects the indexes from start up to, but not including, end, in steps of increment,
    /// skipping NONE, WALL and BLOCKED. It returns the middle one: for open indexes 3, 4, 5 and 6,
    /// Count / 2 is 2, so 5. An empty line shifts both bounds by empty_increment and retries while
    /// both stay inside the array. If every line is exhausted, the final indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private Int32 GetConnectionTileIndex(TileType[] tile_table, Int32 start_index, Int32 end_index, Int32 increment, Int32 empty_increment)
    {
        List<Int32> connectible_path_table = new List<Int32>();

        while (connectible_path_table.Count == 0 && this.IsValidIndex(start_index) && this.IsValidIndex(end_index))
        {
            for (var index = start_index; index < end_index; index += increment)
            {
                var type = tile_table[index];
                switch (type)
                {
                    case TileType.NONE:
                    case TileType.WALL:
                    case TileType.BLOCKED:
                        continue;
                }
                connectible_path_table.Add(index);
            }

            start_index += empty_increment;
            end_index += empty_increment;
        }

        return connectible_path_table[(connectible_path_table.Count / 2)];
    }

    /// <summary>
    /// Bounds check against the main tile array, which stops the inward scan in
    /// GetConnectionTileIndex.
    /// </summary>
    private Boolean IsValidIndex(Int32 index)
    {
        return (-1 < index && index < this.TileTable.Length);
    }

    /// <summary>
    /// Starts one step past the chosen tile, walls the cells either side (index ± 1), and lays PATH
    /// until the index reaches the outer rows. That last cell becomes ROOM_CONNECTION and is
    /// returned as (index % width, index / width). Example with width 10: chosen tile 24 and step
    /// -10 give PATH at 14, then 4 fails the loop test, so 4 becomes the connection at (4, 0).
    /// </summary>
    private Point CreateVerticalConnectionPath(int path_index, int index_increment, Boolean it_connects_to_boss_room)
    {
        var width = this.Width;
        var tile_table = this.TileTable;
        path_index += index_increment;

        if (it_connects_to_boss_room == true)
        {
            tile_table[path_index - 1] = TileType.WALL;
            tile_table[path_index] = TileType.DOOR_CLOSED;
            tile_table[path_index + 1] = TileType.WALL;

            path_index += index_increment;
        }

        // Stops once the index is at most width or at least Length - width, which are the outer
        // rows.
        while (path_index > width && path_index < tile_table.Length - width)
        {
            tile_table[path_index - 1] = TileType.WALL;
            tile_table[path_index] = TileType.PATH;
            tile_table[path_index + 1] = TileType.WALL;

            path_index += index_increment;
        }

        tile_table[path_index - 1] = TileType.WALL;
        tile_table[path_index] = TileType.ROOM_CONNECTION;
        tile_table[path_index + 1] = TileType.WALL;

        return new Point(path_index % width, path_index / width);
    }

    /// <summary>
    /// Like the vertical version, but walls the cells above and below (index ± width). Example with
    /// width 10: going left from 23 lays PATH at 22 and 21, and stops on 20, which becomes (0, 2).
    /// Going right from 26 lays PATH at 27 to 29, stops on 30, steps back, and overwrites 29 as (9,
    /// 2).
    /// </summary>
    private Point CreateHorizontalConnectionPath(int path_index, int path_index_increment, Boolean it_connects_to_boss_room)
    {
        var width = this.Width;
        var tile_table = this.TileTable;
        path_index += path_index_increment;

        if (it_connects_to_boss_room == true)
        {
            tile_table[path_index - width] = TileType.WALL;
            tile_table[path_index] = TileType.DOOR_CLOSED;
            tile_table[path_index + width] = TileType.WALL;

            path_index += path_index_increment;
        }

        // Stops on a column-0 index. Moving left, that cell is the edge itself; moving right, it
        // is the first cell of the next row, hence the step back below.
        while (path_index % width != 0)
        {
            tile_table[path_index - width] = TileType.WALL;
            tile_table[path_index] = TileType.PATH;
            tile_table[path_index + width] = TileType.WALL;

            path_index += path_index_increment;
        }

        if (path_index_increment > 0)
        {
            path_index -= path_index_increment;
        }

        tile_table[path_index - width] = TileType.WALL;
        tile_table[path_index] = TileType.ROOM_CONNECTION;
        tile_table[path_index + width] = TileType.WALL;

        return new Point(path_index % width, path_index / width);
    }
    #endregion

    /// <summary>
    /// With no explicit spawn points, scans the first row inside the padding and takes its middle
    /// open tile, moving up a row at a time if needed. Example: width 12 and padding 2 give
    /// block_length 7, start 26 and end 33, so cells 26 to 32 (columns 2 to 8) are scanned. When
    /// spawn points already exist, only their surroundings are cleared.
    /// </summary>
    private void GeneratePlayerSpawnPoint(TileGrid tile_grid)
    {
        var width = tile_grid.Width;
        var padding = tile_grid.Padding;

        if (this.PlayerSpawnPointTable == null)
        {
            this.playerSpawnPointTable = new List<Point>();
        }

        if (this.PlayerSpawnPointTable.Count == 0)
        {
            Int32 block_length = width - (padding * 2) - 1;
            int start_index = (padding * width) + padding;
            int end_index = start_index + block_length;

            int connectible_path_index = GetConnectionTileIndex(tile_grid.TileTable, start_index, end_index, 1, width);

            this.ClearSpawnArea(tile_grid, connectible_path_index);
            // The chosen index is turned back into (column, row) with % and /.
            this.PlayerSpawnPointTable.Add(new Point(connectible_path_index % width, connectible_path_index / width));
        }
        else
        {
            foreach (var spawn_point in this.PlayerSpawnPointTable)
            {
                this.ClearSpawnArea(tile_grid, spawn_point.y * width + spawn_point.x);
            }
        }
    }

    private void ClearSpawnArea(TileGrid tile_grid, Int32 index)
    {
        this.ClearSpawnArea(tile_grid, index % tile_grid.Width, index / tile_grid.Width);
    }

    /// <summary>
    /// Turns DESTRUCTIBLE cells into FLOOR in a plus shape: the tile and its four orthogonal
    /// neighbours. Cells of any other type are left as they are.
    /// </summary>
    private void ClearSpawnArea(TileGrid tile_grid, Int32 x, Int32 y)
    {
        this.ClearSpawnTile(tile_grid, x, y);
        this.ClearSpawnTile(tile_grid, x, y - 1);
        this.ClearSpawnTile(tile_grid, x - 1, y);
        this.ClearSpawnTile(tile_grid, x + 1, y);
        this.ClearSpawnTile(tile_grid, x, y + 1);
    }

    private void ClearSpawnTile(TileGrid tile_grid, Int32 x, Int32 y)
    {
        if (tile_grid.GetTileType(x, y) == TileType.DESTRUCTIBLE)
        {
            tile_grid.SetTileType(x, y, TileType.FLOOR, false, false);
        }
    }

    /// <summary>
    /// Starts on the corridor end and steps inward, opposite its side, while the tile is PATH or
    /// ROOM_CONNECTION, returning the first other tile. With a camera and no resurrection item, it
    /// stops early at the first corridor tile in view, so the player can appear inside the
    /// corridor. Example: a LEFT end at (0,5) with corridor up to (2,5) returns (3,5) when view
    /// checks are off.
    /// </summary>
    private Vector3 GetConnectionSpawnPosition(Point connection_tile, Location connection_location)
    {
        var camera = LevelManager.Instance.Camera;

        var tile_type = this.GetTileType(connection_tile);
        var spawn_point = connection_tile;
        Point increase_spawn_tile;
        switch (connection_location)
        {
            case Location.TOP:
                increase_spawn_tile = new Point(0, -1);
                break;

            case Location.RIGHT:
                increase_spawn_tile = new Point(-1, 0);
                break;

            case Location.BOTTOM:
                increase_spawn_tile = new Point(0, 1);
                break;

            case Location.LEFT:
                increase_spawn_tile = new Point(1, 0);
                break;

            default:
                // Any other location, such as NONE, throws.
                throw new NotSupportedException();
        }

        var check_in_view = AdventureData.Instance.ResurrectionItem == null && camera != null;

        while (tile_type == TileType.ROOM_CONNECTION || tile_type == TileType.PATH)
        {
            if (check_in_view == true && camera.IsTileInView(spawn_point) == true)
            {
                break;
            }

            spawn_point += increase_spawn_tile;
            tile_type = this.GetTileType(spawn_point);
        }

        return new Vector3(spawn_point.x, 0f, spawn_point.y);
    }

    /// <summary>
    /// Does nothing for intro and boss rooms. Walks from the corridor end along increment past the
    /// corridor tiles, clears the first room tile, then opens the tile beyond it or neighbouring
    /// side cells. When enemy spawners exist, TryBlockTile places BLOCKED tiles around the opened
    /// cells. Outcomes that open no area fall through to the warning.
    /// </summary>
    private void ClearRoomEntryArea(Point entry_tile, Point increment)
    {
        var search_spawn_point = true;

        var it_spawns_enemies = this.EnemyCount > 0;

        if (this.ItIsIntro == true)
        {
            return;
        }

        if (this.ItIsBossRoom == true)
        {
            return;
        }

        while (search_spawn_point == true)
        {
            var tile_type = this.GetTileType(entry_tile.x, entry_tile.y);
            switch (tile_type)
            {
                case TileType.PATH:
                case TileType.ROOM_CONNECTION:
                    entry_tile += increment;
                    break;

                default:
                    search_spawn_point = false;
                    break;
            }
        }

        this.TryClearTile(entry_tile);

        Point direction;
        // direction is perpendicular to increment: vertical entries spread along x, horizontal
        // ones along y. A random sign below picks which side is tried first.
        if (increment.x == 0)
        {
            direction = new Point(1, 0);
        }
        else
        {
            direction = new Point(0, 1);
        }

        direction = (UnityEngine.Random.Range(0, 2) == 0) ? direction : direction * -1;

        // Read with building lookup off, so a BUILDING tile is seen as BUILDING and falls into the
        // first case instead of being resolved through a building.
        var tile_type_towards_room = this.GetTileType(entry_tile + increment, false);
        switch (tile_type_towards_room)
        {
            // The cell beyond the entry cannot be opened, so the area widens sideways: the side
            // cell and the cell past it.
            case TileType.NONE:
            case TileType.INDESTRUCTIBLE:
            case TileType.BUILDING:
                if (this.TryClearTile(entry_tile + direction) == true && this.TryClearTile(entry_tile + direction + increment) == true && it_spawns_enemies == true)
                {
                    this.TryBlockTile(entry_tile - direction);
                    this.TryBlockTile(entry_tile + direction * 2);
                    this.TryBlockTile(entry_tile + direction + increment * 2);
                }
                else
                {
                    if (it_spawns_enemies == true)
                    {
                        this.TryBlockTile(entry_tile + direction);
                    }
                    direction *= -1;

                    if (this.TryClearTile(entry_tile + direction) == true && this.TryClearTile(entry_tile + direction + increment) == true && it_spawns_enemies == true)
                    {
                        this.TryBlockTile(entry_tile + direction * 2);
                        this.TryBlockTile(entry_tile + direction + increment * 2);
                        // This is the first case's only early return. Its other outcomes reach the
                        // break and the warning after the switch.
                        return;
                    }
                }

                break;

            // The cell beyond the entry can be opened. It is cleared, one side cell is opened, and
            // there is a 1 in 2 chance of also opening the opposite side.
            default:
                this.TryClearTile(entry_tile + increment);
                if (it_spawns_enemies == true)
                {
                    this.TryBlockTile(entry_tile + increment * 2);
                }

                if (this.TryClearTile(entry_tile + direction) == true)
                {
                    if (it_spawns_enemies == true)
                    {
                        this.TryBlockTile(entry_tile - direction);
                        this.TryBlockTile(entry_tile + direction * 2);
                    }

                    if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        direction *= -1;

                        if (this.TryClearTile(entry_tile + direction) == true && it_spawns_enemies == true)
                        {
                            this.TryBlockTile(entry_tile + direction * 2);
                        }
                    }
                }
                else
                {
                    direction *= -1;

                    if (this.TryClearTile(entry_tile + direction) == true && it_spawns_enemies == true)
                    {
                        this.TryBlockTile(entry_tile + direction * 2);
                    }
                    else
                    {
                        // Reached when the second side cannot be cleared, and also whenever there
                        // are no enemy spawners, because the test above includes
                        // it_spawns_enemies.
                        break;
                    }
                }

                // Every other outcome of this case ends here, without the warning.
                return;
        }

        Debug.LogWarning("Unable to clear player spawn area in room @ " + this.Path);
    }

    /// <summary>
    /// Succeeds for FLOOR, left unchanged, and for DESTRUCTIBLE, which becomes FLOOR through
    /// SetTileType, so building routing applies. Any other type is left alone and returns false.
    /// </summary>
    private Boolean TryClearTile(Point tile)
    {
        switch (this.GetTileType(tile))
        {
            case TileType.DESTRUCTIBLE:
                this.SetTileType(tile.x, tile.y, TileType.FLOOR);
                break;

            case TileType.FLOOR:
                break;

            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Turns FLOOR into BLOCKED and counts DESTRUCTIBLE as already blocking. Returns false for
    /// anything else, leaving it unchanged.
    /// </summary>
    private Boolean TryBlockTile(Point tile)
    {
        switch (this.GetTileType(tile))
        {
            case TileType.FLOOR:
                this.SetTileType(tile.x, tile.y, TileType.BLOCKED);
                break;

            case TileType.DESTRUCTIBLE:
                break;

            default:
                return false;
        }

        return true;
    }

    public void ExitRoom(Vector3 exit_position)
    {
        this.ExitRoom(new Point(exit_position));
    }

    /// <summary>
    /// Only corridor tiles (PATH or ROOM_CONNECTION) lead anywhere. The nearest edge is chosen by
    /// comparing distances to x=0, x=Width, y=0 and y=Height in that order; a tie keeps the earlier
    /// side because the test is strict. Example in a 20x15 room: (2,14) gives 2, 18, 14 and 1, so
    /// TOP. OnExit fires only if a neighbour is recorded on that side.
    /// </summary>
    public void ExitRoom(Point exit_point)
    {
        if (this.OnExit != null)
        {
            var tile_type = this.GetTileType(exit_point.x, exit_point.y);
            switch (tile_type)
            {
                case TileType.PATH:
                case TileType.ROOM_CONNECTION:
                    Location exit_location = Location.NONE;
                    Single distance;
                    Single shortest_distance = Single.MaxValue;

                    distance = Mathf.Abs(exit_point.x);
                    if (distance < shortest_distance)
                    {
                        shortest_distance = distance;
                        exit_location = Location.LEFT;
                    }

                    distance = Mathf.Abs(exit_point.x - this.Width);
                    if (distance < shortest_distance)
                    {
                        shortest_distance = distance;
                        exit_location = Location.RIGHT;
                    }

                    distance = Mathf.Abs(exit_point.y);
                    if (distance < shortest_distance)
                    {
                        shortest_distance = distance;
                        exit_location = Location.BOTTOM;
                    }

                    distance = Mathf.Abs(exit_point.y - this.Height);
                    if (distance < shortest_distance)
                    {
                        shortest_distance = distance;
                        exit_location = Location.TOP;
                    }

                    switch (exit_location)
                    {
                        case Location.TOP:
                        case Location.RIGHT:
                        case Location.BOTTOM:
                        case Location.LEFT:
                            // Requires ConnectedRoomTable to exist, which AddConnection sees to on
                            // its first call.
                            if (this.ConnectedRoomTable.ContainsKey(exit_location) == true)
                            {
                                this.OnExit(this.ConnectedRoomTable[exit_location]);
                            }
                            break;

                        default:
                            throw new NotImplementedException();
                    }
                    break;

                default:
                    break;
            }
        }
    }

    public void ExitRoom(Room next_room)
    {
        if (this.OnExit != null)
        {
            this.OnExit(next_room);
        }
    }

    /// <summary>
    /// With no previous room, the event still fires, with this room as the destination.
    /// </summary>
    public void ExitToPreviousRoom()
    {
        if (LevelManager.Instance.PreviousRoom == null)
        {
            this.ExitRoom(this);
        }
        else
        {
            this.ExitRoom(LevelManager.Instance.PreviousRoom);
        }
    }

    public void ExitToFirstRoom()
    {
        if (this.OnExit != null)
        {
            this.OnExit(LevelManager.Instance.CurrentLevel.FirstRoom);
        }
    }

    /// <summary>
    /// Lock and Unlock do nothing until Initialize has created roomLock.
    /// </summary>
    public void Lock()
    {
        if (this.roomLock != null)
        {
            this.roomLock.Lock(false);
        }
    }

    public void Unlock()
    {
        if (this.roomLock != null)
        {
            this.roomLock.Unlock();
        }
    }

    /// <summary>
    /// Clearing the room releases its lock.
    /// </summary>
    protected void OnCleared()
    {
        this.Unlock();
    }

    /// <summary>
    /// Builds a new room from cloned grids and copies of the spawn points, flags, building data and
    /// spawners. The lock, connections, tileset, state, EnemyCount, current building, buildings
    /// flag, TypeOfRoom, GridPosition and name are not carried over, so Initialize must run on the
    /// copy before Generate.
    /// </summary>
    public Room Clone()
    {
        var room = new Room();

        //Grids
        room.mainGrid = this.mainGrid.Clone();
        room.floorGrid = this.floorGrid.Clone();

        //Spawn points and misc
        room.defaultPlayerSpawnPoint = this.defaultPlayerSpawnPoint;
        room.playerSpawnPointTable = this.playerSpawnPointTable;
        room.Path = this.Path;
        room.itLocks = this.itLocks;
        room.itIsBossRoom = this.itIsBossRoom;
        room.itIsSecretRoom = this.itIsSecretRoom;
        room.itIsIntro = this.itIsIntro;
        room.SpawnPoints = this.SpawnPoints.DeepClone();

        //Buildings
        room.buildingDataTable = this.buildingDataTable.DeepClone();
        room.buildingTable = room.buildingTable.DeepClone();

        //Spawners (enemies)
        if (this.spawnerTable != null)
        {
            var spawner_table = new List<ISpawner>();
            foreach (var spawner in this.spawnerTable)
            {
                // Each spawner is copied through its own Clone method into a new list.
                spawner_table.Add(spawner.Clone());
            }

            room.spawnerTable = spawner_table;
        }

        return room;
    }

}
