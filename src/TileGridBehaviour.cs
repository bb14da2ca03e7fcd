/*
 * Tile component bound to one cell of a TileGrid; it reads and writes that cell's type through its
 * room-local Tile point. The grid overload of Initialize stores the grid, flat index, current room
 * and position. Start falls back to the room's main grid when only the base Initialize ran.
 */
using System;

public class TileGridBehaviour : TileBehaviour
{
	public TileGrid TileGrid
	{
		get;
		private set;
	}

	public int Index
	{
		get;
		private set;
	}

	protected override void Start()
	{
		base.Start();
		if (this.TileGrid == null)
		{
			if (this.Room == null)
			{
				// Without a grid or a room the tile cannot resolve its type, so Start throws.
				throw new Exception("TileGridBehaviour " + this.name + " was not initialized");
			}
			this.TileGrid = this.Room.MainGrid;
		}
	}

	public virtual void Initialize(TileGrid tile_grid, Point tile)
    {
        int value;
        // IsValidIndex also yields the flat index kept in Index; an out-of-range point throws
        // instead.
        if (tile_grid.IsValidIndex(tile.x, tile.y, out value))
        {
            this.TileGrid = tile_grid;
            this.Index = value;
            base.Initialize(LevelManager.Instance.CurrentRoom, tile);
            return;
        }
        throw new Exception("TileGridBehaviour " + this.name + " was initialized with an invalid index (" + tile.ToString() + ")");
    }

    public override TileType GetTileType () => this.TileGrid.GetTileType(base.Tile.x, base.Tile.y);

	/// <summary>
	/// Returns true, and disposes this tile unless dispose is false, when the grid's type at this
	/// cell differs from the requested one; it never writes the new type.
	/// </summary>
	public virtual bool ChangeTileType(TileType other_tile_type, bool dispose = true)
	{
		TileType tileType = this.GetTileType();
		if (tileType != other_tile_type)
		{
			if (dispose)
			{
				this.Dispose();
			}
			return true;
		}
		return false;
	}

	public virtual bool ChangeTileSpawner (TileSpawner spawner) => true;

	protected bool SetTileType(TileType tile_type) => this.TileGrid.SetTileType(base.Tile.x, base.Tile.y, tile_type, false, false);


    protected void OverrideTileType(TileType tile_type) => this.TileGrid.OverrideTileType(base.Tile.x, base.Tile.y, tile_type);

    protected void RemoveOverrideTileType() => this.TileGrid.RemoveOverrideTileType(base.Tile.x, base.Tile.y);

	/// <summary>
	/// Writes TileTable directly instead of going through SetTileType; a cell outside the grid is
	/// silently ignored.
	/// </summary>
	protected void SetTileTypeUnsafe(TileType tile_type)
	{
		int value;
		if (this.TileGrid.IsValidIndex(base.Tile.x, base.Tile.y, out value))
		{
			this.TileGrid.TileTable[value] = tile_type;
		}
	}
}
