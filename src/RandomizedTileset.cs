/*
 * Picks a prefab for one configured tile type by weighted random choice over its prefab list,
 * ignoring grid position. The grid-aware override just forwards to the simpler overload.
 */
using System;
using UnityEngine;

public class RandomizedTileset : SubTilesetRefactor
{
	public TileType tileType;

	[SerializeField]
	private RandomizedTileset.Prefab[] prefabs;

	[NonSerialized]
	private float totalChance;

	public override void Initialize()
	{
		this.totalChance = 0f;
		for (int i = 0; i < this.prefabs.Length; i++)
		{
			this.totalChance += this.prefabs[i].chance;
		}
    }

    public bool GetTilePrefab(TileType tile_type, out GameObject prefab)
    {
        // Totals are recomputed on every call, so totalChance always matches the current chance
        // values.
        this.Initialize();
        if (tile_type == this.tileType)
        {
            // All-zero weights fall back to a uniform pick; an empty list makes this index throw.
            if (this.totalChance == 0f)
            {
                prefab = this.prefabs[UnityEngine.Random.Range(0, this.prefabs.Length)].prefab;
                return true;
            }
            float cumulative_chance = 0f;
            // Example: chances 1 and 3 give a total of 4. A roll of 2.5 fails at cumulative 1 and
            // succeeds at cumulative 4, returning the second prefab.
            float roll = UnityEngine.Random.Range(0f, this.totalChance);
            for (int i = 0; i < this.prefabs.Length; i++)
            {
                cumulative_chance += this.prefabs[i].chance;
                if (roll < cumulative_chance)
                {
                    prefab = this.prefabs[i].prefab;
                    return true;
                }
            }
        }
        prefab = null;
        return false;
    }

    public override bool GetTilePrefab(TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab) => this.GetTilePrefab(tile_type, out prefab);

    [Serializable]
	private struct Prefab
	{
		public GameObject prefab;

		public float chance;
	}
}
