/*
 * Maps WALL cells to one of twelve wall prefabs, using the wall type that TileHelper derives from
 * the cell's neighbourhood and the grid size. NONE cells map to none and open or closed doors map
 * to bossDoor. Tileset consults this tileset after its table, and both instance helpers return new
 * objects the caller owns.
 */
using UnityEngine;

public class WallTileset : SubTilesetRefactor
{
	public GameObject top;

	public GameObject right;

	public GameObject bottom;

	public GameObject left;

	public GameObject topRightInner;

	public GameObject bottomRightInner;

	public GameObject bottomLeftInner;

	public GameObject topLeftInner;

	public GameObject topRightOuter;

	public GameObject bottomRightOuter;

	public GameObject bottomLeftOuter;

	public GameObject topLeftOuter;

	public GameObject none;

	public GameObject bossDoor;

	public override void Initialize()
	{
	}

	public override bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
	{
		prefab = null;
		switch (tile_type)
		{
		case TileType.WALL:
			// A wall type without a matching field, or an unassigned field, leaves prefab null and
			// the result false.
			prefab = this.GetWallTilePrefab(TileHelper.GetWallType(tile_grid.GetTileNeighborhood(x, y, 1), x, y, tile_grid.Width, tile_grid.Height));
			break;
		case TileType.NONE:
			prefab = this.none;
			break;
		case TileType.DOOR_CLOSED:
		case TileType.DOOR_OPEN:
			prefab = this.bossDoor;
			break;
		}
		return prefab != null;
	}

	public GameObject GetTileInstance(TileType tile_type)
	{
		TileType tileType = tile_type;
		// Only NONE produces an instance, and only when a none prefab is assigned; every other
		// type gives null.
		if (tileType == TileType.NONE && this.none != null)
		{
			return GameObject.Instantiate<GameObject>(this.none);
		}
		return null;
	}

	public GameObject GetTileInstance(TileType tile_type, WallType wall_type)
	{
		// Instantiates the prefab for the given wall type, without checking the tile type.
		return GameObject.Instantiate<GameObject>(this.GetWallTilePrefab(wall_type));
	}

	/// <summary>
	/// Each wall type maps to the field of the same name; any other type gives null.
	/// </summary>
	private GameObject GetWallTilePrefab(WallType wall_type)
	{
		switch (wall_type)
		{
		case WallType.TOP:
			return this.top;
		case WallType.RIGHT:
			return this.right;
		case WallType.BOTTOM:
			return this.bottom;
		case WallType.LEFT:
			return this.left;
		case WallType.TOP_RIGHT_INNER:
			return this.topRightInner;
		case WallType.BOTTOM_RIGHT_INNER:
			return this.bottomRightInner;
		case WallType.BOTTOM_LEFT_INNER:
			return this.bottomLeftInner;
		case WallType.TOP_LEFT_INNER:
			return this.topLeftInner;
		case WallType.TOP_RIGHT_OUTER:
			return this.topRightOuter;
		case WallType.BOTTOM_RIGHT_OUTER:
			return this.bottomRightOuter;
		case WallType.BOTTOM_LEFT_OUTER:
			return this.bottomLeftOuter;
		case WallType.TOP_LEFT_OUTER:
			return this.topLeftOuter;
		default:
			return null;
		}
	}
}
