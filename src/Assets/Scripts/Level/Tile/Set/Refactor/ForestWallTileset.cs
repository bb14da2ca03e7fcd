/*
 * Claims WALL cells whose y + 1 neighbour is destructible, hazard, floor or path, returning true
 * with a null prefab, so Tileset.GetTilePrefab returns null there instead of trying later
 * tilesets.
 */
using UnityEngine;

namespace Assets.Scripts.Level.Tile.Set.Refactor
{
	public class ForestWallTileset : SubTilesetRefactor
	{
		public override void Initialize()
		{
		}

		public override bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
		{
			prefab = null;
			if (tile_type == TileType.WALL)
			{
				switch (tile_grid.GetTileType(x, y + 1))
				{
				case TileType.DESTRUCTIBLE:
				case TileType.HAZARD:
				case TileType.FLOOR:
				case TileType.PATH:
					return true;
				}
			}
			return false;
		}
	}
}
