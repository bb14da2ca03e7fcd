/*
 * Abstract contract for tilesets that resolve a prefab or a fresh instance from the tile type
 * alone, with an optional location, reporting success through the return value.
 */
using UnityEngine;

public abstract class SubTileset : ScriptableObject
{
	public abstract void Initialize();

	public abstract bool GetTilePrefab(TileType tile_type, out GameObject prefab);

	public abstract bool GetTileInstance(TileType tile_type, out GameObject instance);

	public abstract bool GetTileInstance(TileType tile_type, Location location, out GameObject instance);
}
