/*
 * Picks a prefab for one tile type by weighted random choice through the older SubTileset
 * interface. GetTileInstance instantiates the chosen prefab, while the location-based overload
 * never returns one.
 */
using System;
using UnityEngine;

public class SpawnableTileset : SubTileset
{
	public TileType tileType;

	[SerializeField]
	private SpawnableTileset.Prefab[] prefabs;

	[NonSerialized]
	private float totalChance;

	public bool prefabOnly = true;

	/// <summary>
	/// Must run before picking; until it does, totalChance stays 0 and every pick is uniform. It
	/// also must be rerun after the chances change.
	/// </summary>
	public override void Initialize()
	{
		this.totalChance = 0f;
		for (int i = 0; i < this.prefabs.Length; i++)
		{
			this.totalChance += this.prefabs[i].chance;
		}
    }

    public override bool GetTilePrefab(TileType tile_type, out GameObject prefab)
    {
        prefab = null;
        if (tile_type == this.tileType)
        {
            if (this.totalChance == 0f)
            {
                prefab = this.prefabs[UnityEngine.Random.Range(0, this.prefabs.Length)].prefab;
                return true;
            }
            float cumulative_chance = 0f;
            // Example: chances 2, 0 and 2 give a total of 4 and cumulative sums 2, 2 and 4. A roll
            // of 1.5 returns the first prefab, and a roll of 3 skips the zero-chance entry to
            // return the third.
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
        return false;
    }

    /// <summary>
    /// The new instance belongs to the caller; nothing is created when the type does not match.
    /// </summary>
    public override bool GetTileInstance(TileType tile_type, out GameObject instance)
	{
		GameObject prefab;
		if (this.GetTilePrefab(tile_type, out prefab))
		{
			instance = GameObject.Instantiate<GameObject>(prefab);
			return true;
		}
		instance = null;
		return false;
	}

	public override bool GetTileInstance(TileType tile_type, Location location, out GameObject instance)
	{
		instance = null;
		return false;
	}

	[Serializable]
	private struct Prefab
	{
		public GameObject prefab;

		public float chance;
	}
}
