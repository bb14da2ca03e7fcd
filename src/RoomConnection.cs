/*
 * Describes a link between two rooms by their indices in a room list, with the end side set to the
 * opposite of the start side. Generate checks that both rooms have the required side free before
 * touching either one. It then adds a connection on each room and reports whether the link was
 * made.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class RoomConnection {
    public RoomConnection ()
    {
    }

    /// <summary>
    /// EndLocation is not passed in; it comes from LocationHelper.GetOpposite applied to
    /// start_location.
    /// </summary>
    public RoomConnection (int start_room_index, int end_room_index, Location start_location)
    {
        StartRoomIndex  = start_room_index;
        StartLocation   = start_location;
        EndRoomIndex    = end_room_index;
        EndLocation     = LocationHelper.GetOpposite(start_location);
    }

    [System.Serializable]
    struct Connection
    {
        public Location location;
        public int roomIndex;
    }

    public int RoomIndex                                { get; private set; }
    public Dictionary<Location, int> ConnectedRoomIndices   { get; set; }

    public int StartRoomIndex                           { get; private set; }
    public Location StartLocation                       { get; private set; }
    public int EndRoomIndex                             { get; private set; }
    public Location EndLocation                         { get; private set; }

    /// <summary>
    /// Both sides are checked before any connection is added, so a false result leaves both rooms
    /// as they were. The room at StartRoomIndex takes the link on StartLocation and the room at
    /// EndRoomIndex takes it on EndLocation. An index outside room_table throws from the List
    /// indexer.
    /// </summary>
    public bool Generate (List<Room> room_table)
    {
        Room end_room       = room_table[StartRoomIndex];
        Room start_room     = room_table[EndRoomIndex];

        if (end_room.HasLocationAvailable(StartLocation) && start_room.HasLocationAvailable(EndLocation))
        {
            end_room.AddConnection(start_room, StartLocation);
            start_room.AddConnection(end_room, EndLocation);
            return true;
        }

        return false;
    }
}
