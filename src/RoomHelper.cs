/*
 * Provides two helpers. One gives grid coordinates to every room reachable from a first room
 * through a depth-first walk over ConnectedRoomTable. The other measures the smallest margin
 * between the WALL tiles of a flat tile table and its borders.
 */
using System.Collections.Generic;

public class RoomHelper {
	public static Dictionary<Room, Point> GetPositionedRoomTable (Room first_room)
	{
		Dictionary<Room, Point> positioned_room_table = new Dictionary<Room, Point> ();

		PositionRoom (first_room, new Point (), Location.NONE, positioned_room_table);

		return positioned_room_table;
	}

	/// <summary>
	/// Finds the bounding box of the WALL tiles in a row-major table and returns the smallest of
	/// the left, top, right (width - max.x) and bottom (height - max.y) margins. Example: width 20
	/// with walls from x 3 to x 15 gives a left margin of 3 and a right margin of 5. With no walls
	/// the result is the smaller of width and height.
	/// </summary>
	public static int CalculatePadding (TileType[] tile_table, int width, int height)
	{

        Point min = new Point(width, height);
        Point max = new Point(0, 0);

		for (int i = 0; i < height; i++)
		{
			int column_index = i * width;
			for (int j = 0; j < width; j++)
			{
				int tile_index = column_index + j;

				if (tile_table [tile_index] == TileType.WALL)
				{
					if (j < min.x)
						min.x = j;

					if (i < min.y)
						min.y = i;

					if (max.x < j)
						max.x = j;

					if (max.y < i)
						max.y = i;
				}
			}
		}

		int difference = min.x;
		max.x = width - max.x;
		max.y = height - max.y;

		if (min.y < difference)
			difference = min.y;

		if (max.x < difference)
			difference = max.x;

		if (max.y < difference)
			difference = max.y;

		return difference;
	}

	/// <summary>
	/// Moves one unit from the neighbour's position according to the side passed in: TOP y-1, RIGHT
	/// x-1, BOTTOM y+1, LEFT x+1. NONE leaves the first room at (0,0).
	/// </summary>
	private static void PositionRoom (Room room, Point connected_room_position, Location connected_room_location, Dictionary<Room, Point> positioned_room_table)
	{
		Point position = connected_room_position;

		switch (connected_room_location)
		{
			case Location.TOP:
				position.y--;
				break;
			case Location.RIGHT:
                position.x--;
				break;
			case Location.BOTTOM:
                position.y++;
				break;
			case Location.LEFT:
                position.x++;
				break;
		}

        positioned_room_table.Add(room, position);

        if (room.ConnectedRoomTable != null)
        {
            foreach (var connected_room in room.ConnectedRoomTable)
            {
                // A room that is already in the table is skipped, so each room is placed once,
                // from the first path that reaches it, and cycles cannot recurse forever.
                if (connected_room.Value != null && !positioned_room_table.ContainsKey(connected_room.Value))
                {
                    PositionRoom(connected_room.Value, position, LocationHelper.GetOpposite(connected_room.Key), positioned_room_table);
                }
            }
        }
	}
}
