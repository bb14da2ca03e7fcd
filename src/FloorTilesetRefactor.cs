/*
 * Picks a floor prefab by passing the cell's radius-1 neighbourhood to each TransitionTileset in
 * table order, so the first set that matches wins.
 */
using UnityEngine;

public class FloorTilesetRefactor : SubTilesetRefactor
{
	public TransitionTileset[] transitionTilesetTable;

	public override void Initialize()
	{
	}

	public override bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
	{
		TileType[,] tileNeighborhood = tile_grid.GetTileNeighborhood(x, y, 1);
		// A null neighbourhood skips every transition set and gives null and false.
		if (tileNeighborhood != null)
		{
			TransitionTileset[] array = this.transitionTilesetTable;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].GetTilePrefab(tile_type, tileNeighborhood, out prefab))
				{
					return true;
				}
			}
		}
		prefab = null;
		return false;
	}
}
