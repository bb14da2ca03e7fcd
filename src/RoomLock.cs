/*
 * Creates a RoomEntrance for each connection of a room that should be barred and opens or closes
 * them all together. Generate builds the entrances, and any entrance whose trigger fires closes
 * every one of them through Lock. hasLocked decides whether Unlock opens them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RoomLock {
    private bool hasLocked;
    private List<RoomEntrance> roomEntranceTable;

    public void Initialize(Room room) {
        Vector2 tile = new Vector2(room.Width, room.Height);
        tile.x -= room.Padding*2f;
        tile.y -= room.Padding*2f;

        hasLocked 		= false;
    }

    /// <summary>
    /// A new call clears the list first, but entrances made by earlier calls are not destroyed
    /// here.
    /// </summary>
    public void Generate(Room room, bool it_locks, bool locked) {
        if (room.ConnectionTable != null) {
            if (roomEntranceTable == null)
                roomEntranceTable = new List<RoomEntrance>();
            else
                roomEntranceTable.Clear();

            foreach (KeyValuePair<Point, Room.Connection> room_connection in room.ConnectionTable) {
                bool it_is_boss_room = room_connection.Value.room != null && room_connection.Value.room.ItIsBossRoom;
                bool it_is_secret_room = room_connection.Value.room != null && room_connection.Value.room.ItIsSecretRoom;

                // Secret-room links always get an entrance. Other links get one only when it_locks
                // is set and the neighbour is not a boss room.
                if ((it_locks && !it_is_boss_room) || it_is_secret_room) {
                    RoomEntrance room_entrance = new GameObject().AddComponent<RoomEntrance>();
                    room_entrance.Initialize(room, room_connection.Value.room, room_connection.Key, room_connection.Value.location);
                    room_entrance.OnTriggerEnter.AddListener(this.OnTriggerEnter);
                    roomEntranceTable.Add(room_entrance);
                }
            }

            // A room with no enemies counts as locked, so Unlock opens its entrances without any
            // earlier Lock.
            hasLocked = (room.EnemyCount == 0);

            if (locked) {
                Lock(true);
            }
        }
    }

    public void OnTriggerEnter() {
        Lock(instant: false);
    }

    public void Lock(bool instant = false) {
        if (roomEntranceTable != null) {
            foreach (RoomEntrance entrance in roomEntranceTable) {
                entrance.Close(instant);
            }

            // Set whenever Generate has created the list, even if the list is empty.
            hasLocked = true;
        }
    }

    public void Unlock() {
        // Open has no effect on entrances that are already open or still secret.
        if (hasLocked) {
            foreach (RoomEntrance entrance in roomEntranceTable) {
                entrance.Open();
            }
        }
    }
}
