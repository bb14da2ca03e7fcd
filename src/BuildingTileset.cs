/*
 * Builds building walls, doors, floors and ceilings from prefab tables. GetWall and GetDoor pick a
 * prefab by wall type, storey part and building side, instantiate it and turn it with Rotate.
 * GetFloorTile and GetCeilingTile return prefabs, without instantiating them, from a nine-slot
 * table indexed by wall type.
 */
using UnityEngine;

public class BuildingTileset : ScriptableObject
{
	/// <summary>
	/// The side selects the row of sideTileSetTable: Front reads entry 0 and Back reads entry 1.
	/// </summary>
	public enum BuildingSide
	{
		Front = 0,
		Back = 1,
	}

	[System.Serializable]
	public struct BuildingTile
	{
		public GameObject bottom;

		public GameObject top;

		/// <summary>
		/// TOP returns the top prefab; every other storey part returns bottom.
		/// </summary>
		public GameObject GetPrefab(StoreyPartType part)
		{
			if (part == StoreyPartType.TOP)
			{
				return this.top;
			}
			return this.bottom;
		}
	}

	[System.Serializable]
	public struct BuildingSideTileSet
	{
		public string name;

        public BuildingTileset.BuildingTile cornerLeft;

        public BuildingTileset.BuildingTile cornerRight;

        public BuildingTileset.BuildingTile side;
	}

	[System.Serializable]
	public struct BuildingFloorTileSet
	{
		public string name;

		public GameObject[] prefabTable;
	}

	/// <summary>
	/// Needs at least two entries, because GetWall indexes 0 and 1 directly.
	/// </summary>
	public BuildingTileset.BuildingSideTileSet[] sideTileSetTable;

	public BuildingTileset.BuildingTile doorTile;

	public GameObject door;

	public BuildingTileset.BuildingFloorTileSet[] floor_tile_table;

	public GameObject[] ceiling_tile_table;

	public GameObject shopInterior;

	public Material opaqueMaterial;

	public Material transparentMaterial;

	/// <summary>
	/// Straight walls use the side piece, left inner corners use cornerLeft and right inner corners
	/// use cornerRight; the chosen prefab is instantiated, then turned to face its wall type.
	/// </summary>
	public GameObject GetWall(WallType wall_type, StoreyPartType part, BuildingTileset.BuildingSide side)
	{
		GameObject gameObject;
		switch (wall_type)
		{
		case WallType.TOP:
		case WallType.RIGHT:
		case WallType.BOTTOM:
		case WallType.LEFT:
		{
            GameObject prefab;
			if (side == BuildingTileset.BuildingSide.Front)
			{
				prefab = this.sideTileSetTable[0].side.GetPrefab(part);
			}
			else
			{
				prefab = this.sideTileSetTable[1].side.GetPrefab(part);
			}
			gameObject = GameObject.Instantiate<GameObject>(prefab);
			break;
		}
		case WallType.BOTTOM_LEFT_INNER:
		case WallType.TOP_LEFT_INNER:
			GameObject prefab2;
			if (side == BuildingTileset.BuildingSide.Front)
			{
				prefab2 = this.sideTileSetTable[0].cornerLeft.GetPrefab(part);
			}
			else
			{
				prefab2 = this.sideTileSetTable[1].cornerLeft.GetPrefab(part);
			}
			gameObject = GameObject.Instantiate<GameObject>(prefab2);
			break;
		case WallType.TOP_RIGHT_INNER:
		case WallType.BOTTOM_RIGHT_INNER:
			GameObject prefab3;
			if (side == BuildingTileset.BuildingSide.Front)
			{
				prefab3 = this.sideTileSetTable[0].cornerRight.GetPrefab(part);
			}
			else
			{
				prefab3 = this.sideTileSetTable[1].cornerRight.GetPrefab(part);
			}
			gameObject = GameObject.Instantiate<GameObject>(prefab3);
			break;
		default:
			gameObject = null;
			break;
		}
		this.Rotate(gameObject, wall_type);
		return gameObject;
	}

	public GameObject GetFloorTile(WallType wall_type)
	{
		// Each call draws a new random floor set, since the integer Range excludes its upper bound
		// and so covers every entry once per draw, then picks the slot for the wall type.
		return this.GetTile(wall_type, this.floor_tile_table[UnityEngine.Random.Range(0, this.floor_tile_table.Length)].prefabTable);
	}

	public GameObject GetCeilingTile(WallType wall_type) => this.GetTile(wall_type, this.ceiling_tile_table);

    /// <summary>
    /// The table is read as a 3 by 3 grid in row order: top row 0 to 2, middle 3 to 5, bottom 6 to
    /// 8. TOP_RIGHT_INNER, for example, maps to slot 2, and any unlisted type takes the centre,
    /// slot 4, so a table needs nine entries.
    /// </summary>
    private GameObject GetTile(WallType wall_type, GameObject[] tileset)
    {
        switch (wall_type)
        {
            case WallType.TOP_LEFT_INNER:
                return tileset[0];
            case WallType.TOP:
            return tileset[1];
            case WallType.TOP_RIGHT_INNER:
                return tileset[2];
            case WallType.LEFT:
                return tileset[3];
            case WallType.RIGHT:
                return tileset[5];
            case WallType.BOTTOM_LEFT_INNER:
                return tileset[6];
            case WallType.BOTTOM:
                return tileset[7];
            case WallType.BOTTOM_RIGHT_INNER:
                return tileset[8];
            default:
                return tileset[4];
        }
    }

	public GameObject GetDoor(TileType tile_type, WallType wall_type, StoreyPartType part)
	{
		// A door is the door tile for the storey part, turned in the same way as a wall of the
		// same type.
		GameObject gameObject = GameObject.Instantiate<GameObject>(this.doorTile.GetPrefab(part));
		this.Rotate(gameObject, wall_type);
		return gameObject;
	}

	/// <summary>
	/// TOP and TOP_RIGHT_INNER turn 90 degrees, RIGHT and BOTTOM_RIGHT_INNER 180, and BOTTOM and
	/// BOTTOM_LEFT_INNER 270. LEFT, TOP_LEFT_INNER and every other type keep the rotation the
	/// instance was created with.
	/// </summary>
	private void Rotate(GameObject instance, WallType wall_type)
	{
		switch (wall_type)
		{
		case WallType.TOP:
		case WallType.TOP_RIGHT_INNER:
			instance.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
			break;
		case WallType.RIGHT:
		case WallType.BOTTOM_RIGHT_INNER:
			instance.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			break;
		case WallType.BOTTOM:
		case WallType.BOTTOM_LEFT_INNER:
			instance.transform.localRotation = Quaternion.Euler(0f, 270f, 0f);
			break;
		}
	}
}
