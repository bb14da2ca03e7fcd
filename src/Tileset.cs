/*
 * Looks up prefabs for one level theme. The grid-aware GetTilePrefab asks each SubTilesetRefactor
 * in table order, then the wall tileset, then falls back to the type-only lookup. That lookup maps
 * chests and pickup spawns to fixed prefabs and otherwise asks each RandomizedTileset. Initialize
 * forwards to the refactor table.
 */
using UnityEngine;

public class Tileset : ScriptableObject
{
	public Material groundTileMaterial;

	[SerializeField]
	private SubTilesetRefactor[] tilesetRefactorTable;

	[SerializeField]
	public RandomizedTileset[] randomizedTilesetTable;

	[SerializeField]
	private LevelExit levelExit;

	[SerializeField]
	private WallTileset wallTileset;

	[SerializeField]
	private GameObject chestCommon;

	[SerializeField]
	private GameObject chestRare;

	[SerializeField]
	private GameObject chestSpecial;

	[SerializeField]
	private PickupSpawnTile pickupSpawner;

    public Color shadowColor = Color.white;

    public LevelExit LevelExit => this.levelExit;

    public WallTileset WallTileset => this.wallTileset;

	public void Initialize()
	{
		// Only the refactor table is initialized here; RandomizedTileset recomputes its totals on
		// each lookup.
		for (int i = 0; i < this.tilesetRefactorTable.Length; i++)
		{
			this.tilesetRefactorTable[i].Initialize();
		}
	}

    public GameObject GetTilePrefab(TileType tile_type)
    {
        switch (tile_type)
        {
            case TileType.CHEST_COMMON:
                return this.chestCommon;
            case TileType.CHEST_RARE:
                return this.chestRare;
            case TileType.CHEST_SPECIAL:
                return this.chestSpecial;
            case TileType.PICKUP_SPAWN:
                return this.pickupSpawner.gameObject;
            default:
                GameObject result;
                foreach (RandomizedTileset t in this.randomizedTilesetTable)
                {
                    if (t.GetTilePrefab(tile_type, out result))
                    {
                        return result;
                    }
                }
                // No matching randomized tileset means there is no prefab for this type.
                return null;
        }
    }

    public GameObject GetTilePrefab(TileGrid tile_grid, int x, int y) => this.GetTilePrefab(tile_grid.GetTileType(x, y), tile_grid, x, y);

    public GameObject GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y)
	{
		GameObject result;
		// The first subtileset returning true wins even with a null prefab; ForestWallTileset and
		// RanchWallTileset use this to leave a cell empty.
		foreach (SubTilesetRefactor t in this.tilesetRefactorTable)
		{
			if (t.GetTilePrefab(tile_type, tile_grid, x, y, out result))
			{
				return result;
			}
		}
		// The wall tileset comes after the table, so table entries take precedence for walls, NONE
		// cells and doors.
		if (this.wallTileset.GetTilePrefab(tile_type, tile_grid, x, y, out result))
		{
			return result;
		}
		return this.GetTilePrefab(tile_type);
	}
}
