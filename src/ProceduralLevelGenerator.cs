/*
 * Builds a random room layout on a square grid and turns it into a Level. It places a start room
 * at the grid centre, walks a path of standard rooms to a boss room, grows branch rooms from
 * random existing rooms, and may add extra links between adjacent rooms. Every random choice made
 * here uses Unity's global generator, seeded in the constructor, so a seed replays the same layout
 * only while the order of draws is unchanged. generateLevel runs the steps in a fixed order,
 * because later steps read the grid, room lists and distances that earlier steps fill in. Each
 * room then gets a difficulty from its distance to the start, some become item or building rooms,
 * and each is finally matched with a Room from a per-type pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ProceduralLevelGenerator {

    public int Seed { get; private set; }
    public ProceduralRoom StartRoom { get; private set; }
    public ProceduralRoom[,] RoomGrid { get; private set; }
    public List<ProceduralRoom> RoomList { get; private set; }
    public List<ProceduralRoom> MainPathList { get; private set; }

    ProceduralRoom bossRoom;

    /// <summary>
    /// One RoomPool per RoomType value, rebuilt by initialize and read by GetRandomRoom.
    /// </summary>
    Dictionary<RoomType, RoomPool> roomPathTable;
    string finalPath;
    string level;

    /// <summary>
    /// Item and building types still to be placed; filled by GenerateRoomPool and consumed by
    /// AsignSpecialRooms.
    /// </summary>
    List<RoomType> specialRoomTypePool;

    /// <summary>
    /// For the total, item, building and distance ranges, x is the minimum and y the inclusive
    /// maximum; crate and silver chest ranges are drawn with y excluded.
    /// </summary>
    Point totalRange;
    Point itemRange;
    Point buildingRange;
    Point distanceRange;
    Point crateRange;
    Point silverChestRange;

    /// <summary>
    /// Besides the room count, this sets the grid side length to twice its value.
    /// </summary>
    int totalNumber;
    int itemNumber;
    int buildingNumber;
    /// <summary>
    /// Number of standard rooms walked between the start room and the boss room.
    /// </summary>
    int pathDistance;

    /// <summary>
    /// When set, the first path step goes straight down from the start, the start room gets no
    /// branches or extra links, and one item and one building room are placed on the main path.
    /// </summary>
    bool firstLevelOn;

    public Level finalLevel;

    /// <summary>
    /// Probability from 0 to 1 that each eligible pair of adjacent, unlinked rooms gets linked.
    /// </summary>
    float connectionChance;

    #region CONSTRUCTOR
    public ProceduralLevelGenerator(string level, Point total_room, Point item_room, Point building_room, Point path_size, Point crate, Point silver_chest, float connection_chance, bool first_level = false, int seed = 0) {

        // A seed of 0 means none was given, so one is made from the clock ticks truncated to int
        // plus a random offset.
        if (seed == 0) {
            this.Seed = ((int)System.DateTime.Now.Ticks) + UnityEngine.Random.Range(0, 50000);
        }
        else {
            this.Seed = seed;
        }

        // Seeds Unity's shared generator, so any other code drawing from UnityEngine.Random also
        // shifts this sequence.
        UnityEngine.Random.InitState(this.Seed);

        this.totalRange = total_room;
        this.itemRange = item_room;
        this.buildingRange = building_room;
        this.distanceRange = path_size;
        this.crateRange = crate;
        this.silverChestRange = silver_chest;
        this.firstLevelOn = first_level;
        this.level = level;

        this.connectionChance = connection_chance;
    }
    #endregion

    #region MAIN LOGIC
    public Level generateLevel() {

        // The int overload of Random.Range excludes its maximum, hence the +1; a range of (8, 10)
        // yields 8, 9 or 10.
        this.totalNumber = UnityEngine.Random.Range(this.totalRange.x, this.totalRange.y + 1);
        this.itemNumber = UnityEngine.Random.Range(this.itemRange.x, this.itemRange.y + 1);
        this.buildingNumber = UnityEngine.Random.Range(this.buildingRange.x, this.buildingRange.y + 1);
        this.pathDistance = UnityEngine.Random.Range(this.distanceRange.x, this.distanceRange.y + 1);

        initialize();
        GenerateRoomPool();

        // A walk that hits a dead end, or a last room with neither its top nor bottom cell free,
        // is thrown away: a new seed is set and the whole method recurses, re-rolling all counts.
        if (!GenerateMainPath()) {
            UnityEngine.Debug.LogWarning("ProceduralLevelGenerator was unable to place boss room!");
            this.Seed = ((int)System.DateTime.Now.Ticks) + UnityEngine.Random.Range(0, 50000);
            UnityEngine.Random.InitState(this.Seed);
            return generateLevel();
        }

        GenerateOtherRooms();
        this.GenerateAdditionalConnections();
        this.GenerateRoomDifficulty();

        if (this.firstLevelOn) {
            // Item and Building go to main-path rooms first, then one of each is taken out of the
            // pool so the general pass does not place them twice.
            AsignSpecialRooms(this.MainPathList, new List<RoomType>(new RoomType[] { RoomType.Item, RoomType.Building }));
            this.specialRoomTypePool.Remove(RoomType.Item);
            this.specialRoomTypePool.Remove(RoomType.Building);
        }

        this.AsignSpecialRooms(this.RoomList, this.specialRoomTypePool);


        // Crate and silver chest counts are drawn after all room generation, so they depend on
        // every earlier draw; with the float-free int overload the upper value y itself is never
        // chosen.
        this.finalLevel = new Level(this.GenerateRooms(), UnityEngine.Random.Range(this.crateRange.x, this.crateRange.y), UnityEngine.Random.Range(this.silverChestRange.x, silverChestRange.y));
        this.finalLevel.Seed = this.Seed;

        return this.finalLevel;
    }
    #endregion

    #region LEVEL INITIALIZATION
    /// <summary>
    /// Resets all shared state so generateLevel can run again on the same instance, including after
    /// a failed attempt.
    /// </summary>
    void initialize() {

        if (this.roomPathTable == null) {
            this.roomPathTable = new Dictionary<RoomType, RoomPool>();
            this.RoomList = new List<ProceduralRoom>();
            this.MainPathList = new List<ProceduralRoom>();
            this.specialRoomTypePool = new List<RoomType>();
        }
        else {
            this.roomPathTable.Clear();
            this.RoomList.Clear();
            this.specialRoomTypePool.Clear();
            this.MainPathList.Clear();
        }

        // Grid side is 2 * totalNumber and the start sits at (totalNumber, totalNumber), the
        // centre, so the walk has room in every direction.
        this.RoomGrid = new ProceduralRoom[this.totalNumber * 2, this.totalNumber * 2];

        this.finalPath = FileHelper.ConcatenatePath("Levels", this.level, "rooms");

        // A pool is made for every RoomType, which is why GetRandomRoom normally finds one.
        foreach (RoomType room_type in (RoomType[])Enum.GetValues(typeof(RoomType))) {
            this.roomPathTable.Add(room_type, new RoomPool(room_type, finalPath));
        }
    }

    /// <summary>
    /// Inserts each Item and Building at a random index of the list built so far, mixing the two
    /// types in random order.
    /// </summary>
    void GenerateRoomPool() {

        for (int i = 0; i < this.itemNumber; i++) {
            this.specialRoomTypePool.Insert(UnityEngine.Random.Range(0, this.specialRoomTypePool.Count), RoomType.Item);
        }

        for (int i = 0; i < this.buildingNumber; i++) {
            this.specialRoomTypePool.Insert(UnityEngine.Random.Range(0, this.specialRoomTypePool.Count), RoomType.Building);
        }
    }
    #endregion

    #region ROOM GENERATION
    /// <summary>
    /// Returns false on a dead end or when no boss cell is free; rooms already placed stay in the
    /// lists until initialize clears them.
    /// </summary>
    bool GenerateMainPath() {

        this.StartRoom = new ProceduralRoom(RoomType.Start, new Point(this.totalNumber, this.totalNumber));
        this.StartRoom.distanceFromStart = 0;
        this.RoomGrid[this.totalNumber, this.totalNumber] = StartRoom;
        this.RoomList.Add(StartRoom);
        this.MainPathList.Add(StartRoom);
        ProceduralRoom previousRoom = this.StartRoom;

        for (int i = 0; i < this.pathDistance; i++) {
            Dictionary<Location, Point> availableNeighbors = GetEmptyNeighbors(previousRoom);

            if (availableNeighbors.Count == 0) {
                return false;
            }

            Point gridPosition;
            Location gridLocation;

            // The forced first step ignores availableNeighbors, which is safe only because every
            // neighbour of the fresh start room is empty.
            if (this.firstLevelOn && i == 0) {
                gridPosition = new Point(previousRoom.gridPosition.x, previousRoom.gridPosition.y - 1);
                gridLocation = Location.BOTTOM;
            } else {
                KeyValuePair<Location, Point> locationAndPoint = availableNeighbors.ElementAt(UnityEngine.Random.Range(0, availableNeighbors.Count));
                gridPosition = locationAndPoint.Value;
                gridLocation = locationAndPoint.Key;
            }

            ProceduralRoom nextRoom = new ProceduralRoom(RoomType.Standard, gridPosition);

            // The new room's distance starts at Int32.MaxValue, so AddRoomConnection sets it to
            // the previous room's distance plus one.
            AddRoomConnection(previousRoom, nextRoom, gridLocation);
            this.RoomGrid[nextRoom.gridPosition.x, nextRoom.gridPosition.y] = nextRoom;
            this.RoomList.Add(nextRoom);
            this.MainPathList.Add(nextRoom);

            previousRoom = nextRoom;
        }

        if (!AddBossRoom(previousRoom)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The boss may only sit directly above or below the last path room, with above preferred; left
    /// and right free cells are never used.
    /// </summary>
    bool AddBossRoom(ProceduralRoom last_room_of_path) {
        Dictionary<Location, Point> availableNeighbors = GetEmptyNeighbors(last_room_of_path);

        Point gridPosition;
        Location gridLocation;

        if (availableNeighbors.TryGetValue(Location.TOP, out gridPosition)) {
            gridLocation = Location.TOP;
        }
        else if (availableNeighbors.TryGetValue(Location.BOTTOM, out gridPosition)) {
            gridLocation = Location.BOTTOM;
        }
        else {
            return false;
        }

        this.bossRoom = new ProceduralRoom(RoomType.Boss, gridPosition);
        this.RoomGrid[this.bossRoom.gridPosition.x, this.bossRoom.gridPosition.y] = this.bossRoom;
        this.RoomList.Add(this.bossRoom);
        this.MainPathList.Add(this.bossRoom);
        AddRoomConnection(last_room_of_path, this.bossRoom, gridLocation);

        return true;
    }

    /// <summary>
    /// Adds totalNumber - pathDistance standard rooms, so with the start, pathDistance path rooms
    /// and the boss the level holds totalNumber + 2 rooms; e.g. 10 and 4 give 6 branches and 12
    /// rooms.
    /// </summary>
    void GenerateOtherRooms() {

        List<ProceduralRoom> availablePathRooms = new List<ProceduralRoom>();
        int roomNumber = 0;

        foreach (ProceduralRoom existingRoom in this.RoomList) {
            switch (existingRoom.type) {
                // The `when` guard lets Start fall through to the skip only on the first level;
                // otherwise Start goes to default and can have branches.
                case RoomType.Start when this.firstLevelOn:
                case RoomType.Boss:
                    continue;
                default:
                    availablePathRooms.Add(existingRoom);
                    continue;
            }
        }

        // A randomly picked room with no free neighbour is skipped without counting, and the loop
        // picks again; new rooms join the candidates so branches can grow deeper.
        while (roomNumber < this.totalNumber - this.pathDistance) {
            ProceduralRoom room = availablePathRooms[UnityEngine.Random.Range(0, availablePathRooms.Count)];
            Dictionary<Location, Point> emptyNeighbors = GetEmptyNeighbors(room);

            if (0 < emptyNeighbors.Count) {
                KeyValuePair<Location, Point> locationPointPair = emptyNeighbors.ElementAt(UnityEngine.Random.Range(0, emptyNeighbors.Count));
                ProceduralRoom new_room = new ProceduralRoom(RoomType.Standard, locationPointPair.Value);

                // A cell reported empty should never already have a link in that direction; if it
                // did, the Dictionary.Add in AddRoomConnection would throw.
                if (room.connectionTable.ContainsKey(locationPointPair.Key)) {
                    UnityEngine.Debug.Log("What?");
                }

                AddRoomConnection(room, new_room, locationPointPair.Key);
                this.RoomGrid[new_room.gridPosition.x, new_room.gridPosition.y] = new_room;
                this.RoomList.Add(new_room);
                availablePathRooms.Add(new_room);
                roomNumber++;
            }
        }

    }

    /// <summary>
    /// Links are only added between rooms already adjacent on the grid, turning the tree into a
    /// graph with loops; boss and first-level start rooms keep their single link.
    /// </summary>
    void GenerateAdditionalConnections() {
        foreach (ProceduralRoom room in this.RoomList) {

            if (room.type == RoomType.Boss || ( this.firstLevelOn && room.type == RoomType.Start)) {
                continue;
            }

            Dictionary<Location, ProceduralRoom> connectablePosition = GetUnconnectedNeighbors(room);

            if (connectablePosition.Count == 0) {
                continue;
            }

            var connectablePositionEnum = connectablePosition.GetEnumerator();

            while (connectablePositionEnum.MoveNext()) {

                if (connectablePositionEnum.Current.Value.type == RoomType.Boss || (this.firstLevelOn && connectablePositionEnum.Current.Value.type == RoomType.Start)) {
                    continue;
                }

                // Random.Range(0f, 1f) can return both ends, so a chance of 1 always links; a
                // linked pair is not seen again because the neighbour's opposite side is now
                // filled.
                if (this.connectionChance >= UnityEngine.Random.Range(0.0f, 1.0f)) {
                    AddRoomConnection(room, connectablePositionEnum.Current.Value, connectablePositionEnum.Current.Key);
                }
            }
        }
    }

    /// <summary>
    /// Distance 0 or 1 is always Easy, 3 always Medium and 6 or more always Hard; at 2 and at 4 or
    /// 5 the coin flip decides between the two neighbouring tiers.
    /// </summary>
    void GenerateRoomDifficulty() {
        foreach (ProceduralRoom room in this.RoomList) {
            if (room.distanceFromStart < 2) {
                room.difficulty = RoomDifficulty.Easy;
            }
            else if (room.distanceFromStart < 3 && UnityEngine.Random.Range(1, 100) < 50) {
                room.difficulty = RoomDifficulty.Easy;
            }
            else if (room.distanceFromStart < 4) {
                room.difficulty = RoomDifficulty.Medium;
            }
            else if (room.distanceFromStart < 6 && UnityEngine.Random.Range(1, 100) < 50) {
                room.difficulty = RoomDifficulty.Medium;
            }
            else {
                room.difficulty = RoomDifficulty.Hard;
            }
        }
    }

    /// <summary>
    /// Records the link on both rooms with opposite directions, then pulls the farther room's
    /// distance down to the nearer one's plus one; e.g. 2 and 5 become 2 and 3, and equal distances
    /// stay as they are.
    /// </summary>
    void AddRoomConnection(ProceduralRoom room, ProceduralRoom room_to_connect, Location connection_location) {
        room.connectionTable.Add(connection_location, room_to_connect);
        room_to_connect.connectionTable.Add(LocationHelper.GetOpposite(connection_location), room);

        // Only the two rooms given are updated; rooms reached through the farther one keep their
        // old distances.
        if(room.distanceFromStart < room_to_connect.distanceFromStart) {
            room_to_connect.distanceFromStart = room.distanceFromStart + 1;
        }
        else if(room_to_connect.distanceFromStart < room.distanceFromStart) {
            room.distanceFromStart = room_to_connect.distanceFromStart + 1;
        }
    }

    /// <summary>
    /// Only Standard rooms at distance 2 or more can become special, which keeps special rooms off
    /// the start and its immediate neighbours; each chosen room is removed so one room takes one
    /// type.
    /// </summary>
    void AsignSpecialRooms(List<ProceduralRoom> room_list, List<RoomType> room_type_list) {

        List<ProceduralRoom> tempList = new List<ProceduralRoom>();

        foreach (ProceduralRoom room in room_list) {
            if (room.type == RoomType.Standard && room.distanceFromStart > 1) {
                tempList.Add(room);
            }
        }

        foreach (RoomType room_type in room_type_list) {

            // When candidates run out, the remaining types in the list are not placed.
            if (tempList.Count == 0) {
                break;
            }

            int index = UnityEngine.Random.Range(0, tempList.Count);
            tempList[index].type = room_type;
            tempList.RemoveAt(index);
        }
    }

    /// <summary>
    /// Moves the first matching type from the pool onto a random room of room_list and removes that
    /// room from the list; does nothing if the pool holds no such type.
    /// </summary>
    void AssignSpecialRoomType(RoomType room_type, List<ProceduralRoom> room_list) {
        int index = this.specialRoomTypePool.IndexOf(room_type);

        if (-1 < index) {
            this.specialRoomTypePool.RemoveAt(index);
            int randomIndex = UnityEngine.Random.Range(0, room_list.Count);
            room_list[randomIndex].type = room_type;
            room_list.RemoveAt(randomIndex);
        }
    }

    /// <summary>
    /// Returns the free grid cells beside the room, keyed by direction.
    /// </summary>
    Dictionary<Location, Point> GetEmptyNeighbors(ProceduralRoom room) {
        int x = room.gridPosition.x;
        int y = room.gridPosition.y;

        Dictionary<Location, Point> availableLocation = new Dictionary<Location, Point>();

        // These bounds keep every placed room between index 1 and side - 2, leaving the outer ring
        // of the grid always empty.
        if (y < this.RoomGrid.GetLength(1) - 2 && null == this.RoomGrid[x, y + 1]) {
            availableLocation.Add(Location.TOP, new Point(x, y + 1));
        }
        if (x < this.RoomGrid.GetLength(0) - 2 && null == this.RoomGrid[x + 1, y]) {
            availableLocation.Add(Location.RIGHT, new Point(x + 1, y));
        }
        if (1 < y && null == this.RoomGrid[x, y - 1]) {
            availableLocation.Add(Location.BOTTOM, new Point(x, y - 1));
        }
        if (1 < x && null == this.RoomGrid[x - 1, y]) {
            availableLocation.Add(Location.LEFT, new Point(x - 1, y));
        }

        return availableLocation;
    }

    /// <summary>
    /// Returns occupied grid cells beside the room with no link from the room in that direction,
    /// i.e. candidates for an extra link.
    /// </summary>
    Dictionary<Location, ProceduralRoom> GetUnconnectedNeighbors(ProceduralRoom room) {
        Dictionary<Location, ProceduralRoom> unconnected = new Dictionary<Location, ProceduralRoom>();
        ProceduralRoom temp;

        if (!room.connectionTable.ContainsKey(Location.TOP) && room.gridPosition.y < this.RoomGrid.GetLength(1) - 1) {
            temp = this.RoomGrid[room.gridPosition.x, room.gridPosition.y + 1];
            if (null != temp) {
                unconnected.Add(Location.TOP, temp);
            }
        }
        if (!room.connectionTable.ContainsKey(Location.RIGHT) && room.gridPosition.x < this.RoomGrid.GetLength(0) - 1) {
            temp = this.RoomGrid[room.gridPosition.x + 1, room.gridPosition.y];
            if (null != temp) {
                unconnected.Add(Location.RIGHT, temp);
            }
        }
        if (!room.connectionTable.ContainsKey(Location.BOTTOM) && 0 < room.gridPosition.y ) {
            temp = this.RoomGrid[room.gridPosition.x, room.gridPosition.y - 1];
            if (null != temp) {
                unconnected.Add(Location.BOTTOM, temp);
            }
        }
        if (!room.connectionTable.ContainsKey(Location.LEFT) && 0 < room.gridPosition.x) {
            temp = this.RoomGrid[room.gridPosition.x - 1, room.gridPosition.y];
            if (null != temp) {
                unconnected.Add(Location.LEFT, temp);
            }
        }

        return unconnected;
    }

    /// <summary>
    /// First gives every room a Room from its pool, then copies each grid link to the Room objects
    /// in both directions.
    /// </summary>
    List<Room> GenerateRooms() {
        List<Room> finalList = new List<Room>();

        foreach (ProceduralRoom room in this.RoomList) {
            room.room = GetRandomRoom(room.type, room.difficulty);
        }

        foreach (ProceduralRoom room in this.RoomList) {
            foreach (KeyValuePair<Location, ProceduralRoom> connection in room.connectionTable) {
                // Skips a direction already recorded on this Room, such as one added earlier from
                // the neighbour's side, so each link is copied once.
                if (null == room.room.ConnectedRoomTable || !room.room.ConnectedRoomTable.ContainsKey(connection.Key)) {
                    room.room.AddConnection(connection.Value.room, connection.Key);
                    connection.Value.room.AddConnection(room.room, LocationHelper.GetOpposite(connection.Key));
                }
            }
            finalList.Add(room.room);
        }

        return finalList;
    }

    /// <summary>
    /// Throws if no pool exists for the type, which initialize prevents by creating one per
    /// RoomType value.
    /// </summary>
    Room GetRandomRoom(RoomType room_type, RoomDifficulty difficulty) {
        RoomPool pool;

        if (this.roomPathTable.TryGetValue(room_type, out pool)) {
            return pool.GetRoom(difficulty);
        } else {
            throw new NotImplementedException("No room pool for RoomType: " + room_type);
        }
    }

    /// <summary>
    /// Consistency check that every room stored in a cell has that cell as its gridPosition; throws
    /// with the given message and both coordinates otherwise.
    /// </summary>
    void CheckRoomGrid(string exception_message) {
        for (int i = 0; i < this.RoomGrid.GetLength(0); i++) {
            for (int j = 0; j < this.RoomGrid.GetLength(1); j++) {
                ProceduralRoom room = this.RoomGrid[i, j];

                if (null != room) {
                    if (room.gridPosition.x != i || room.gridPosition.y != j) {
                        throw new Exception(exception_message + " : [" + i + ", " + j + "] != [" + room.gridPosition.x + ", " + room.gridPosition.y + "]");
                    }
                }
            }
        }
    }
    #endregion

    #region INTERNAL
    /// <summary>
    /// Working record for one grid cell during generation, turned into a Room by GenerateRooms.
    /// </summary>
    public class ProceduralRoom {
        public RoomType type;
        public int distanceFromStart;
        public Point gridPosition;
        public Dictionary<Location, ProceduralRoom> connectionTable;
        public Room room;
        public RoomDifficulty difficulty;

        public ProceduralRoom(RoomType type, Point grid_position) {
            this.type = type;
            this.gridPosition = grid_position;
            // Int32.MaxValue marks a room not yet linked, so the first link always lowers it to
            // the linking room's distance plus one.
            this.distanceFromStart = Int32.MaxValue;
            this.connectionTable = new Dictionary<Location, ProceduralRoom>();
            this.difficulty = RoomDifficulty.None;
        }
    }
    #endregion
}
