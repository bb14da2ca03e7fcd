/*
 * Picks a bridge prefab for each BRIDGE cell from its neighbours: a vertical run takes precedence
 * over a horizontal one, and a cell at the end of a run gets a cap piece instead of the straight
 * piece.
 */
using UnityEngine;

internal class BridgeTileset : SubTilesetRefactor
{
	public GameObject bridgeHorizontal;

	public GameObject bridgeVertical;

	public GameObject bridgeTop;

	public GameObject bridgeRight;

	public GameObject bridgeBottom;

	public GameObject bridgeLeft;

	public override void Initialize()
	{
    }

	public override bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
	{
		prefab = null;
		if (tile_type == TileType.BRIDGE)
		{
			// Entries [1, 2] and [1, 0] are the pair tested for the vertical pieces, and [0, 1]
			// and [2, 1] the pair tested for the horizontal pieces.
			TileType[,] tileNeighborhood = tile_grid.GetTileNeighborhood(x, y, 1);
			if (tileNeighborhood[1, 2] == TileType.BRIDGE || tileNeighborhood[1, 0] == TileType.BRIDGE)
			{
				prefab = this.bridgeVertical;
				// With bridges on both sides the straight piece stays; otherwise the cap for the
				// side lacking a bridge is used.
				if (tileNeighborhood[1, 2] != TileType.BRIDGE)
				{
					prefab = this.bridgeTop;
				}
				else if (tileNeighborhood[1, 0] != TileType.BRIDGE)
				{
					prefab = this.bridgeBottom;
				}
			}
			else if (tileNeighborhood[0, 1] == TileType.BRIDGE || tileNeighborhood[2, 1] == TileType.BRIDGE)
			{
				prefab = this.bridgeHorizontal;
				if (tileNeighborhood[0, 1] != TileType.BRIDGE)
				{
					prefab = this.bridgeLeft;
				}
				else if (tileNeighborhood[2, 1] != TileType.BRIDGE)
				{
					prefab = this.bridgeRight;
				}
			}
		}
		// A bridge with no bridge neighbours, or an unassigned prefab field, ends here with false.
		return prefab != null;
	}
}
