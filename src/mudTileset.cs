/*
 * Gives FLOOR_TILE_1 cells in alternate columns a mud prefab. The columns start at 1 or 0
 * depending on padding parity, and the piece is chosen from whether neighbourhood entries [1, 2]
 * and [1, 0] are also FLOOR_TILE_1.
 */
using UnityEngine;

internal class mudTileset : SubTilesetRefactor
{
	public GameObject mud;

	public GameObject mudTop;

	public GameObject mudBottom;

	public GameObject mudAlone;

	public override bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
	{
		prefab = null;
		if (tile_type == TileType.FLOOR_TILE_1)
        {
            int first_column;
            // Zero or even padding starts at column 1 and odd padding at column 0; for example,
            // padding 3 marks columns 0, 2, 4 and so on.
            if (tile_grid.Padding == 0 || tile_grid.Padding % 2 == 0)
                first_column = 1;
            else
                first_column = 0;
            // Every marked cell of the grid is visited and its flat index compared with the
            // target's, so each call costs up to width times height checks.
            for (int i = 0; i < tile_grid.Height; i++)
            {
                for (int j = first_column; j < tile_grid.Width; j += 2)
                {
                    int column_cell_index;
                    int cell_index;
                    tile_grid.IsValidIndex(j, i, out column_cell_index);
                    tile_grid.IsValidIndex(x, y, out cell_index);
                    if (column_cell_index == cell_index)
                    {
                        TileType[,] tileNeighborhood = tile_grid.GetTileNeighborhood(x, y, 1);
                        prefab = this.mud;
                        // Example: [1, 2] not mud floor and [1, 0] mud floor gives mudTop; the
                        // reverse gives mudBottom; neither gives mudAlone; both keep mud.
                        if (tileNeighborhood[1, 2] != tile_type && tileNeighborhood[1, 0] == tile_type)
                            prefab = this.mudTop;
                        if (tileNeighborhood[1, 2] == tile_type && tileNeighborhood[1, 0] != tile_type)
                            prefab = this.mudBottom;
                        if (tileNeighborhood[1, 2] != tile_type && tileNeighborhood[1, 0] != tile_type)
                            prefab = this.mudAlone;
                        return true;
                    }
                }
            }
        }
        // Cells in unmarked columns and all other tile types end here with a null prefab, so
        // false.
        return prefab != null;
    }

	public override void Initialize()
	{
    }
}
