/*
 * Instantiates one of six fixed floor prefabs chosen by tile type alone. The location overload and
 * the prefab lookup both report no match, so only the type-only instance path gives a result.
 */
using UnityEngine;

public class FloorTileSet : SubTileset
{
	public GameObject floorTile1;

	public GameObject floorTile2;

	public GameObject floorTile3;

	public GameObject floorTile4;

	public GameObject floorTile5;

	public GameObject floorTileWater;

	public TransitionTileset[] transitionTilesetTable;

	public override bool GetTileInstance(TileType tile_type, Location location, out GameObject instance)
	{
		instance = null;
		return false;
	}

	/// <summary>
	/// Each successful call creates a new scene object that the caller owns and must destroy.
	/// </summary>
	public override bool GetTileInstance(TileType tile_type, out GameObject instance)
	{
		switch (tile_type)
		{
		case TileType.FLOOR_TILE_1:
			instance = GameObject.Instantiate<GameObject>(this.floorTile1);
			break;
		case TileType.FLOOR_TILE_2:
			instance = GameObject.Instantiate<GameObject>(this.floorTile2);
			break;
		case TileType.FLOOR_TILE_3:
			instance = GameObject.Instantiate<GameObject>(this.floorTile3);
			break;
		case TileType.FLOOR_TILE_4:
			instance = GameObject.Instantiate<GameObject>(this.floorTile4);
			break;
		case TileType.FLOOR_TILE_5:
			instance = GameObject.Instantiate<GameObject>(this.floorTile5);
			break;
		case TileType.FLOOR_TILE_WATER:
			instance = GameObject.Instantiate<GameObject>(this.floorTileWater);
			break;
		// Types other than the five numbered floor tiles and water end here with no instance.
		default:
			instance = null;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Prefab requests here always fail; callers must use GetTileInstance instead.
	/// </summary>
	public override bool GetTilePrefab(TileType tile_type, out GameObject prefab)
	{
		prefab = null;
		return false;
	}

	public override void Initialize()
	{
	}
}
