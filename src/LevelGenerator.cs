/// <summary>
/// Builds a deathmatch level as a grid of rooms drawn at random from the set-piece directory,
/// linking each room to its grid neighbours. Item totals scale with the number of rooms, and items
/// per room scale with the number of players. Returns null when the room directory can't be loaded.
/// </summary>
public class LevelGenerator {
	
	public LevelGenerator() {}
	
	public Level Generate(int room_count_x, int room_count_y) {
		LevelRoomSet set = new LevelRoomSet();
		if(set.LoadDirectory("Data/SetPieceRooms/deathmatch")) {

            System.Collections.Generic.List<Room> room_choice_table = new System.Collections.Generic.List<Room>();
			Room[,] room_table = new Room[room_count_x, room_count_y];
			
			int player_count = GameManager.Instance.PlayerTable.Count;
			int rooms_count = room_count_x * room_count_y;

            // Item Range table
            System.Collections.Generic.List<Level.ItemRange> item_range_table = new System.Collections.Generic.List<Level.ItemRange>();
            // For a 2x2 grid of 4 rooms, BOMB_UP ranges from 12 to 20 and FLAME_UP from 12 to 28.
            item_range_table.Add(new Level.ItemRange(ItemType.BOMB_UP, new Point(rooms_count * 3, rooms_count * 5)));
            item_range_table.Add(new Level.ItemRange(ItemType.FLAME_UP, new Point(rooms_count * 3, rooms_count * 7)));
            
			for(int row = 0; row < room_count_y; row++) {
				for(int col = 0; col < room_count_x; col++) {
					Room room = set.GetRoomInstance();
					
					// The centre room goes to index 0, so Level.Initialize picks it as FirstRoom
					// unless some room is an intro. For a 3x3 grid that is col 1, row 1.
					if(col == room_count_x / 2 && row == room_count_y / 2) {
						room_choice_table.Insert(0, room);
					} else room_choice_table.Add(room);

					room_table[col, row] = room;
				}
			}
			
			// Connect adjacent rooms
			for(int row = 0; row < room_count_y; row++) {
				for(int col = 0; col < room_count_x; col++) {
					Room room = room_table[col, row];
					// Both rooms of each neighbouring pair add the link from their own side, so
					// every adjacency is stored in both directions. row - 1 is BOTTOM and row + 1
					// is TOP.
					if(col > 0) room.AddConnection(room_table[col - 1, row], Location.LEFT);
					if(col < room_count_x - 1) room.AddConnection(room_table[col + 1, row], Location.RIGHT);
					if(row > 0) room.AddConnection(room_table[col, row - 1], Location.BOTTOM);
					if(row < room_count_y - 1) room.AddConnection(room_table[col, row + 1], Location.TOP);
				}
			}
			
			// With 2 players, each room gets a range of 8 to 16 items.
			return new Level(room_choice_table, new Point(player_count * 4 , player_count * 8), item_range_table.ToArray());
		}
		return null;
	}
}
