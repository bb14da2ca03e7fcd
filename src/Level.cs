/*
 * Holds a level's rooms and item ranges, prepares them for play, and converts the room graph to
 * and from JSON. Initialize gives each room a tileset, places crates and chests in Adventure
 * games, picks the first room and raises LEVEL_INITIALIZED. Saving turns the rooms into paths plus
 * connection lists keyed by table index. Loading rebuilds every room from its path first and only
 * then relinks them, since an index can point to a room later in the table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using Utility.JSON;

[Serializable]
public class Level : ICustomSerializer {

	/// <summary>
	/// A saved link: the side of the owning room that the link leaves from, and the target room's
	/// index in roomTable.
	/// </summary>
	[Serializable]
	private struct RoomConnection {
		public Location location;
		public int roomIndex;
		
		public RoomConnection(Location location, int room_index) {
			this.location = location;
			this.roomIndex = room_index;
		}
	}
	
	/// <summary>
	/// Saved form of one room: the path its technique is loaded from plus its outgoing links.
	/// </summary>
	[Serializable]
	private struct RoomInstance {
		public string path;
		public List<RoomConnection> connectionTable;
		public RoomInstance(string path) {
			this.path = path;
			this.connectionTable = new List<RoomConnection>();
		}
	}
	
	[Serializable]
	public struct ItemRange {
		public ItemType itemType;
		public Point range;
		
		public ItemRange(ItemType item_type, Point range) {
			this.itemType = item_type;
			this.range = range;
		}
	}
	
	/// <summary>
	/// Written and read through SerializeField and DeserializeField below as RoomInstance records,
	/// not as Room objects.
	/// </summary>
	[CustomSerializeField]
	private List<Room> roomTable;
	[SerializeField]
	private Point roomItemRange;
	[SerializeField]
	private ItemRange[] itemRangeTable;

	/// <summary>
	/// Only the count constructor sets these. The other constructors leave both at zero, and
	/// DistributeItemContainers then places nothing.
	/// </summary>
	private int crateCount;
	private int silverChestCount;

	#region Properties

	public List<Room> RoomTable { get { return roomTable; } }

	public Point ItemsPerRoomRange { get { return roomItemRange; } }

	public ItemRange[] ItemRangeTable { get { return itemRangeTable; } }

	public Room FirstRoom { get; private set; }

	public int Seed { get; set; }

	#endregion

	public Level() {

	}

	public Level(List<Room> room_table, Point room_item_range, ItemRange[] item_range_table) {
		this.roomTable = room_table;
		this.roomItemRange = room_item_range;
		this.itemRangeTable = item_range_table;
	}

	public Level(List<Room> room_table, int crate_count, int silver_chest_count) {
		this.roomTable = room_table;
		this.crateCount = crate_count;
		this.silverChestCount = silver_chest_count;
	}

	public void Initialize(Tileset tileset, SetPieceTileset boss_room_tileset, Tileset intro_tileset) {

        foreach(Room r in roomTable) {
			if(r.ItIsIntro && intro_tileset != null) r.Initialize(intro_tileset);
			else if(r.ItIsBossRoom && boss_room_tileset != null) r.Initialize(boss_room_tileset);
			else r.Initialize(tileset);
		}
		// Only the Adventure game type gets crates and chests, and they always use the main
		// tileset, not the intro or boss tileset.
		if(GameManager.Instance.GameType == GameType.Adventure) 
			DistributeItemContainers(tileset);

		
		// An intro room takes priority as the first room; otherwise the first table entry is used.
		// The LEVEL_INITIALIZED event is raised in every case.
		if (roomTable.Count > 0) {
			FirstRoom = roomTable[0];
			foreach (Room r in roomTable) {
				if (r.ItIsIntro) {
					FirstRoom = r;
					break;
				}
			}
		}
        GameManager.Instance.HandleGameEvent(GameEventType.LEVEL_INITIALIZED);
	}

	#region Custom Serialization

	public void SerializeField(System.Reflection.FieldInfo field_info, JSONWriter writer) {
		// Create a room instance for each room in the level
		RoomInstance[] instance_table = new RoomInstance[roomTable.Count];

		for(int i = 0; i < roomTable.Count; i++) {
			Room room = roomTable[i];
			RoomInstance instance = new RoomInstance(room.Path);
			if(room.ConnectedRoomTable != null) {
				using(Dictionary<Location, Room>.Enumerator enumerator = room.ConnectedRoomTable.GetEnumerator()) {
					while(enumerator.MoveNext()) {
						// Each entry maps a side to the room behind it. That room is stored as its
						// position in roomTable so the link survives as plain data; IndexOf gives
						// -1 for a room that is not in the table.
						instance.connectionTable.Add(new RoomConnection(enumerator.Current.Key, roomTable.IndexOf(enumerator.Current.Value)));
					}
				}
			}
			instance_table[i] = instance;
		}
		
		// Serialize array of room instances
		writer.SerializeField(instance_table, field_info.Name);
	}
	
	public void DeserializeField(System.Reflection.FieldInfo field_info, JSONReader reader) {
		// Handmade Level
		// Deserialize array of room instances
		RoomInstance[] room_instance_table = (RoomInstance[])reader.DeserializeField(typeof(RoomInstance[]));
		
		// Instantiate each room and store it
		this.roomTable = new List<Room>();
		// Every room is instantiated before any link is made, because a connection's roomIndex may
		// point to a room later in the table.
		foreach(RoomInstance instance in room_instance_table) {
			RoomTechnique technique = RoomTechnique.Load(instance.path);
			this.roomTable.Add(technique.InstantiateRoom());
		}
		
		// Setup each room's connections
		for(int i = 0; i < room_instance_table.Length; i++) {
			RoomInstance instance = room_instance_table[i];
			foreach(RoomConnection connection in instance.connectionTable) {
				Room A = roomTable[i];
				Room B = roomTable[connection.roomIndex];
				Location location_to_B = connection.location;
				// The reverse side is derived, not stored: a link saved from A is added to B on
				// the opposite side given by LocationHelper.
				Location location_to_A = LocationHelper.GetOpposite(location_to_B);

				// Links are added in both directions at once, so a pair saved under both rooms is
				// met again when B's own entry is reached. The availability check on both rooms
				// decides whether it is added then.
				if(A.HasLocationAvailable(location_to_B) && B.HasLocationAvailable(location_to_A)) {
					A.AddConnection(B, location_to_B);
					B.AddConnection(A, location_to_A);
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// Candidates are destructible tile spawners with no PATH tile anywhere in the 5x5 matrix
	/// around them, grouped per room. Containers are then dealt out room by room, so the rooms are
	/// spread evenly: no room gets a second one before every listed room has one.
	/// </summary>
	private void DistributeItemContainers(Tileset tileset) {
		int crates_remaining = crateCount;
		int chests_remaining = silverChestCount;
		bool crates_left = crates_remaining > 0;
		bool chests_left = chests_remaining > 0;
		
		// Create table of tile spawners in each room of the level
		List<List<TileSpawner>> breakable_table = new List<List<TileSpawner>>();
		foreach(Room r in roomTable) {
			if(r.MainGrid.TileSpawnerTable != null) {
				List<TileSpawner> local_table = new List<TileSpawner>();
				foreach(TileSpawner t in r.MainGrid.TileSpawnerTable) {
					if(t != null && t.TileType == TileType.DESTRUCTIBLE) {
						TileType[,] tile_matrix = r.MainGrid.GetTileNeighborhood(t.Tile.x, t.Tile.y, 2);
						bool add = true;
						for(int i = 0; add && i < 5; i++) {
							for(int j = 0; add && j < 5; j++) {
								// The matrix is indexed [j, i], and both loops stop at the first
								// PATH found.
								if(tile_matrix[j, i] == TileType.PATH) add = false;
							}
						}
						if(add) local_table.Add(t);
					}
				}
				// Rooms without candidates are left out, so the outer loop ends once every
				// candidate has been used.
				if(local_table.Count > 0) breakable_table.Add(local_table);
			}
		}
		
		// Iterate throug available tile spawners until all crates are in
		while((crates_left || chests_left) && breakable_table.Count > 0) {
			// i advances only after a placement. A failed roll (Range(0, 100) > 66 holds for 33 of
			// 100 values) retries the same room, so each pass puts one container in every room
			// still listed.
			for(int i = 0; i < breakable_table.Count; ) {

				// One in three chance to place a container
				if(UnityEngine.Random.Range(0, 100) > 66) {
					// When only one kind is still owed, that kind is used. Otherwise Range(0, 100)
					// > 10 (89 of 100 values) gives a common chest and the rest a rare one.
					TileType tile_type;

					if(!chests_left) tile_type = TileType.CHEST_COMMON;
					else if(!crates_left) tile_type = TileType.CHEST_RARE;
					else if(UnityEngine.Random.Range(0, 100) > 10) tile_type = TileType.CHEST_COMMON;
					else tile_type = TileType.CHEST_RARE;

					List<TileSpawner> row = breakable_table[i];
					// The integer Range excludes its upper bound, so index covers every remaining
					// spawner in the row.
					int index = UnityEngine.Random.Range(0, row.Count);
					row[index].Initialize(tileset.GetTilePrefab(tile_type));
					row.RemoveAt(index);
					// Removing the row already moves the next room to position i, so i is only
					// advanced when the row remains.
					if(row.Count == 0) breakable_table.RemoveAt(i);
					else i++;

					// Common chests count down crates_remaining and rare ones chests_remaining.
					// For example, with crateCount 2 and silverChestCount 1, once two commons are
					// placed only rare can be chosen.
					switch(tile_type) {
						case TileType.CHEST_COMMON: crates_remaining--; break;
						case TileType.CHEST_RARE: chests_remaining--; break;
					}
					
					crates_left = crates_remaining > 0;
					chests_left = chests_remaining > 0;
					// Leaves the pass early; the while condition then fails as well.
					if(!crates_left && !chests_left) break;
				}
			}
		}
	}
}
