/*
 * An axis-aligned rectangle of tiles kept as an inclusive min and max corner plus a width and
 * height, with every setter recomputing max so the four stay in step. PopulateRoom stamps the
 * rectangle into a flat row-major tile array: a one-tile wall ring just outside it, floor inside,
 * then an optional nested Shop area whose coordinates are relative to this area's corner.
 * SetTileType gives floor priority over wall, so rooms stamped one after another into the same
 * array merge where they overlap.
 */
using UnityEngine;

public class Area
{
    private Point min;

    private Point max;

    private int width;

    private int height;

    public Area(int width, int height)
        : this(0, 0, width, height)
    {

    }

    public Area(int x, int y, int width, int height)
    {
        min = new Point(x, y);
        // Max is inclusive: x=2 with width=5 gives max.x=6.
        max = new Point(x + width - 1, y + height - 1);
        this.width = width;
        this.height = height;
        this.Shop = null;
    }

    public int X
    {
        get
        { 
            return min.x;
        }
        set
        {
            min.x = value;
            max.x = value + width - 1;
        }
    }

    public int Y
    {
        get
        { 
            return min.y;
        }
        set
        {
            min.y = value;
            max.y = value + height - 1;
        }
    }

    public int Width
    {
        get
        { 
            return width;
        }
        set
        {
            width = value;
            max.x = min.x + width - 1;
        }
    }

    public int Height
    {
        get
        { 
            return height;
        }
        set
        {
            height = value;
            max.y = min.y + height - 1;
        }
    }

    public Point Min
    {
        get
        { 
            return min;
        }
    }

    public Point Max
    {
        get
        { 
            return max;
        }
    }

    public Area Shop
    {
        get;
        set;
    }

    /// <summary>
    /// Only the corners move; the width and height fields are untouched, so the size is kept.
    /// </summary>
    public void ApplyOffset(Point offset)
    {
        min.x += offset.x;
        min.y += offset.y;
        max.x += offset.x;
        max.y += offset.y;
    }

    /// <summary>
    /// Walls sit at minx-1 and at maxx, one past the last floor column, so X and Y must be at least
    /// 1 and the array must reach column X+Width and row Y+Height. For X=1, Y=1, Width=3, Height=3:
    /// walls fill columns 0..4 of rows 0 and 4 and columns 0 and 4 of rows 1..3, and floor fills
    /// columns 1..3 of rows 1..3.
    /// </summary>
    public void PopulateRoom(TileType[] room_tile_table, int room_width)
    {
        int minx = X;
        int miny = Y;
        int maxx = minx + Width;
        int maxy = miny + Height;
        int index_offset;

        index_offset = (miny - 1) * room_width;
        for (int x = minx - 1; x <= maxx; x++)
        {
            SetTileType(room_tile_table, index_offset + x, TileType.WALL);
            SetTileType(room_tile_table, ((maxy) * room_width) + x, TileType.WALL);
        }

        for (int y = miny; y < maxy; y++)
        {
            index_offset = y * room_width;
            SetTileType(room_tile_table, index_offset + minx - 1, TileType.WALL);
            SetTileType(room_tile_table, index_offset + maxx, TileType.WALL);

            for (int x = minx; x < maxx; x++)
            {
                SetTileType(room_tile_table, index_offset + x, TileType.FLOOR);
            }
        }

        if (Shop != null)
        {
            PopulateShopArea(Shop, room_tile_table, new Point(minx, miny), room_width);
        }
    }

    /// <summary>
    /// FLOOR overwrites NONE or WALL, WALL fills only NONE, and any other requested type writes
    /// nothing, so a later room's wall never closes an earlier room's floor.
    /// </summary>
    private void SetTileType(TileType[] tile_table, int index, TileType type)
    {
        TileType tile = tile_table[index];

        switch (type)
        {
            case TileType.FLOOR:

                if (tile == TileType.NONE || tile == TileType.WALL)
                {
                    tile_table[index] = TileType.FLOOR;
                }

                break;

            case TileType.WALL:

                if (tile == TileType.NONE)
                {
                    tile_table[index] = TileType.WALL;
                }

                break;
        }
    }

    /// <summary>
    /// Writes directly instead of through SetTileType, so shop tiles replace the floor beneath
    /// them. Exactly one SHOP_ENTRY is placed, always in the first shop row: each column after the
    /// first has a 33 in 100 chance, and the last column is taken if none was picked.
    /// </summary>
    private void PopulateShopArea(Area shop, TileType[] room_tile_table, Point offset, int room_width)
    {
        int min_x = shop.X + offset.x;
        int min_y = shop.Y + offset.y;
        int max_x = min_x + shop.Width;
        int max_y = min_y + shop.Height;
        int row_offset;
        bool entry_created = false;

        for (int y = min_y; y < max_y; y++)
        {
            row_offset = y * room_width;

            for (int x = min_x; x < max_x; x++)
            {
                if (!entry_created)
                {
                    if (x == max_x - 1 || (x > min_x && Random.Range(0, 100) < 33))
                    {
                        entry_created = true;
                        room_tile_table[row_offset + x] = TileType.SHOP_ENTRY;

                        continue;
                    }
                }

                room_tile_table[row_offset + x] = TileType.SHOP;
            }
        }
    }

    public override string ToString()
    {
        return "[ x:" + X + ", y:" + Y + ", width:" + Width + ", height:" + Height + " ]";
    }
}
