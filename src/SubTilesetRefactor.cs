/*
 * Abstract base for tilesets that choose a prefab from the cell's grid, position and neighbours.
 */
using UnityEngine;

public abstract class SubTilesetRefactor : ScriptableObject
{
	public abstract void Initialize();

	public abstract bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab);
}
