/*
 * Maps the three chest tile types to the game objects of their assigned ItemContainer prefabs. It
 * creates no instances, so both GetTileInstance overloads report no match.
 */
using UnityEngine;

public class ChestTileset : SubTileset
{
    public ItemContainer commonChestPrefab;
	public ItemContainer rareChestPrefab;
	public ItemContainer specialChestPrefab;

    public override void Initialize()
    {
    }

	public override bool GetTilePrefab(TileType tile_type, out GameObject prefab)
	{
		switch (tile_type)
		{
		case TileType.CHEST_COMMON:
            prefab = commonChestPrefab.gameObject;
			break;
		case TileType.CHEST_RARE:
			prefab = rareChestPrefab.gameObject;
			break;
		case TileType.CHEST_SPECIAL:
			prefab = specialChestPrefab.gameObject;
			break;
		// Any non-chest type yields null and false, so a caller can ask another subtileset.
		default:
			prefab = null;
			return false;
		}
		return true;
	}

	public override bool GetTileInstance(TileType tile_type, out GameObject prefab)
	{
		prefab = null;
		return false;
	}

	public override bool GetTileInstance(TileType tile_type, Location location, out GameObject prefab)
	{
		prefab = null;
		return false;
	}
}
