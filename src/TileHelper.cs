/// <summary>
/// Picks the wall piece for a grid cell from which of its four orthogonal neighbours are walls,
/// counting closed and open doors as walls. Straight runs are told apart by the grid border and by
/// which side is empty, and corners by one diagonal cell.
/// </summary>
public class TileHelper
{
	public static WallType GetWallType(TileGrid tile_grid, int x, int y)
	{
		if(!IsWall(tile_grid.GetTileType(x, y)))
			return WallType.NONE;

		// The radius-1 neighbourhood is read as a 3x3 table indexed [x, y] with the cell at [1,1];
		// [1,2] counts as above and [1,0] as below.
		return GetWallType(tile_grid.GetTileNeighborhood(x, y, 1), x, y, tile_grid.Width, tile_grid.Height);
	}

	public static WallType GetWallType(TileType[,] neighborhood_table, int x, int y, int grid_width, int grid_height)
	{
		LocationFlags flags = LocationFlags.NONE;

		if(IsWall(neighborhood_table[1, 2])) flags |= LocationFlags.TOP;
		if(IsWall(neighborhood_table[2, 1])) flags |= LocationFlags.RIGHT;
		if(IsWall(neighborhood_table[1, 0])) flags |= LocationFlags.BOTTOM;
		if(IsWall(neighborhood_table[0, 1])) flags |= LocationFlags.LEFT;

		switch(flags)
		{
		// A horizontal run on the grid's bottom or top row faces that border. Inside the grid, an
		// empty cell below with a filled one above gives BOTTOM, a filled cell below with an empty
		// one above gives TOP, and anything else gives NONE.
		case LocationFlags.RIGHT|LocationFlags.LEFT:			if(y == 0) return WallType.BOTTOM;
																if(y == grid_height-1) return WallType.TOP;
																if(neighborhood_table[1, 0] == TileType.NONE)
																{
																	if(neighborhood_table[1, 2] != TileType.NONE)
																		return WallType.BOTTOM;
																}
																else
																if(neighborhood_table[1, 2] == TileType.NONE)
																{
																	return WallType.TOP;
																}
																break;
		case LocationFlags.TOP|LocationFlags.BOTTOM:			if(x == 0) return WallType.LEFT;
																if(x == grid_width-1) return WallType.RIGHT;
																if(neighborhood_table[0, 1] == TileType.NONE)
																{
																	if(neighborhood_table[2, 1] != TileType.NONE)
																		return WallType.LEFT;
																}
																else
																if(neighborhood_table[2, 1] == TileType.NONE)
																{
																	return WallType.RIGHT;
																}
																break;
		// Corners test one diagonal: a filled cell gives OUTER and an empty one the matching INNER
		// piece. For example, walls to the right and below with [2,2] NONE give TOP_LEFT_INNER.
		case LocationFlags.RIGHT|LocationFlags.BOTTOM:			return (neighborhood_table[2, 2] != TileType.NONE) ? WallType.BOTTOM_RIGHT_OUTER : WallType.TOP_LEFT_INNER;
		case LocationFlags.BOTTOM|LocationFlags.LEFT:			return (neighborhood_table[0, 2] != TileType.NONE) ? WallType.BOTTOM_LEFT_OUTER : WallType.TOP_RIGHT_INNER;
		case LocationFlags.TOP|LocationFlags.RIGHT:				return (neighborhood_table[2, 0] != TileType.NONE) ? WallType.TOP_RIGHT_OUTER : WallType.BOTTOM_LEFT_INNER;
		case LocationFlags.TOP|LocationFlags.LEFT:				return (neighborhood_table[0, 0] != TileType.NONE) ? WallType.TOP_LEFT_OUTER : WallType.BOTTOM_RIGHT_INNER;
		}

		// Zero, one, three or four wall neighbours all end here as NONE.
		return WallType.NONE;
	}

	static bool IsWall(TileType tile_type)
	{
		return (tile_type == TileType.WALL || tile_type == TileType.DOOR_CLOSED || tile_type == TileType.DOOR_OPEN);
	}
}
