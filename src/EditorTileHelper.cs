/// <summary>
/// Fills a rectangle of a tile grid with one tile type, then re-evaluates that rectangle plus a
/// one-cell border. The re-evaluation puts walls around non-empty cells and, optionally, turns
/// floor cells on an alternating lattice indestructible. Raw writes all go through SetTileType with
/// both flags false, and tile_grid.Update runs once at the end for the whole evaluated area.
/// </summary>
public static class EditorTileHelper
{
    public static void SetTileType(TileGrid tile_grid, TileType tile_type, Point min, Point max, bool it_generates_indestructibles)
    {
        // The evaluated area is one cell larger on every side because filling the rectangle can
        // turn neighbouring cells into or out of walls. With min (3,3) and max (5,5), the filled
        // cells run 3..4 and the evaluated cells run 2..5.
        Point evaluationMin = min + new Point(-1, -1);
        Point evaluationMax = max + new Point(1, 1);
        // max is exclusive on both axes.
        for (int y = min.y; y < max.y; y++)
        {
            for (int x = min.x; x < max.x; x++)
            {
                tile_grid.SetTileType(x, y, tile_type, false, false);
            }
        }
        for (int y = evaluationMin.y; y < evaluationMax.y; y++)
        {
            for (int x = evaluationMin.x; x < evaluationMax.x; x++)
            {
                EvaluateTileType(tile_grid, x, y, it_generates_indestructibles);
            }
        }
        tile_grid.Update(evaluationMin, evaluationMax);
    }

    private static void EvaluateTileType(TileGrid tile_grid, int x, int y, bool it_generates_indestructibles)
    {
        // Border cells that fall outside the grid, such as x = -1, are skipped.
        if (-1 < x && x < tile_grid.Width && -1 < y && y < tile_grid.Height)
        {
            switch (tile_grid.GetTileType(x, y))
            {
                case TileType.NONE:
                case TileType.WALL:
                    // Empty or wall cells become WALL when any neighbour is something
                    // else. Otherwise they become NONE.
                    TileType[,] tileNeighborhood = tile_grid.GetTileNeighborhood(x, y);
                    foreach (TileType tileType in tileNeighborhood)
                    {
                        // The first neighbour of another type decides and returns at once;
                        // INDESTRUCTIBLE and FLOOR neighbours both count.
                        if (tileType != TileType.NONE && tileType != TileType.WALL)
                        {
                            tile_grid.SetTileType(x, y, TileType.WALL, false, false);
                            return;
                        }
                    }
                    tile_grid.SetTileType(x, y, TileType.NONE, false, false);
                    break;
                case TileType.FLOOR:
                    if (it_generates_indestructibles)
                    {
                        // Grid padding picks the lattice. With even padding, cells with odd x and
                        // odd y, such as (3,5), become INDESTRUCTIBLE; with odd padding, cells
                        // with even x and even y do. Other floor cells stay FLOOR.
                        if (tile_grid.Padding % 2 == 0)
                        {
                            if (x % 2 == 1 && y % 2 == 1)
                            {
                                tile_grid.SetTileType(x, y, TileType.INDESTRUCTIBLE, false, false);
                            }
                        }
                        else if (x % 2 == 0 && y % 2 == 0)
                        {
                            tile_grid.SetTileType(x, y, TileType.INDESTRUCTIBLE, false, false);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
