/*
 * Produces rooms from a stored room layout. Each instantiation clones the stored room and, if a
 * GridGenerator is set, lets the generator fill the clone's main grid within its padding.
 * Properties about generation fall back to no generation and a fixed spawn chance of 0.25 when no
 * generator is set. The room field is serialized by hand: it is written under "room", and read
 * either as a current Room or as the OldRoom layout converted through Room's constructor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Utility.JSON;
using UnityEngine;

[Serializable]
public class RoomSetPiece : RoomTechnique, ICustomSerializer
{
    public RoomSetPiece()
    {
    }

    public RoomSetPiece(Room room, GridGenerator grid_generator = null)
    {
        this.room = room;
        this.gridGenerator = grid_generator;

        // Rooms passed in directly are already in the current format, so deserialization will read
        // them as Room.
        this.itIsRefactoredRoom = true;
    }

    public Room Room
    {
        get { return this.room; }
    }

    public GridGenerator GridGenerator
    {
        get { return this.gridGenerator; }
        set { this.gridGenerator = value; }
    }

    public bool GenerateDestructibles
    {
        get { return gridGenerator != null ?  this.gridGenerator.GenerateDestructibles : false; }
    }

    public bool GenerateIndestructibles
    {
        get { return gridGenerator != null ? this.gridGenerator.GenerateIndestructibles : false; }
    }

    public Vector2 DestructibleSpawnChanceRange
    {
        // Without a generator the range is (0.25, 0.25), meaning a fixed chance of 0.25.
        get { return gridGenerator != null ? this.gridGenerator.DestructibleSpawnChance : new Vector2(0.25f, 0.25f); }
    }

    public void ClearGenerator()
    {
        gridGenerator = null;
    }

    protected override Room InternalInstantiateRoom()
    {
        Room model_room = this.room.Clone();

        if (this.gridGenerator != null)
        {
            // The generator works on the clone returned by Room.Clone, using the clone's own
            // padding.
            this.gridGenerator.GenerateGrid(model_room.MainGrid, model_room.Padding);
        }

        return model_room;
    }

    public void SerializeField(FieldInfo field_info, JSONWriter writer)
    {
        writer.SerializeField(this.room, "room");
    }

    public void DeserializeField(FieldInfo field_info, JSONReader reader)
    {
        // A parameterless instance starts with this flag false. Unless the flag has already been
        // read from the data by the time this runs, the field is parsed as OldRoom and converted.
        if (this.itIsRefactoredRoom)
            this.room = reader.DeserializeField(field_info.FieldType) as Room;
        else
            this.room = new Room(reader.DeserializeField(typeof(OldRoom)) as OldRoom);

        // Setting the flag after either branch means the next save writes, and the next load
        // reads, the current Room format.
        this.itIsRefactoredRoom = true;
    }

    [SerializeField]
    private bool itIsRefactoredRoom;
    [CustomSerializeField]
    private Room room;
    [SerializeField]
    private GridGenerator gridGenerator;

    [Serializable]
    public class OldRoom
    {
        [SerializeField]
        public int padding;
        [SerializeField]
        public Point defaultPlayerSpawnPoint;
        [SerializeField]
        public List<Point> playerSpawnPointTable;
        [SerializeField]
        public List<Room.BuildingData> buildingDataTable;
        [SerializeField]
        public bool itLocks;
        [SerializeField]
        public bool itIsBossRoom;
        [SerializeField]
        public bool itIsSecretRoom;

        [SerializeField]
        public TileType[] floorTiles;
        [SerializeField]
        public TileType[] tileTable;
        [SerializeField]
        public int width;
        [SerializeField]
        public int height;
        [SerializeField]
        public List<ISpawner> spawnerTable;
    }
}
