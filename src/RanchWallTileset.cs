/*
 * Claims NONE cells whose y + 1 neighbour is WALL, returning true with a null prefab; the top row
 * is excluded so that y + 1 stays inside the grid.
 */
using UnityEngine;

public class RanchWallTileset : SubTilesetRefactor
{
	public override void Initialize()
	{
	}

	public override bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
	{
		prefab = null;
		return tile_type == TileType.NONE && y < tile_grid.Height - 1 && tile_grid.GetTileType(x, y + 1) == TileType.WALL;
	}
}
