/*
 * Chooses one of several prefabs by weighted chance. The total weight is summed on first use and
 * cached for that instance. If the total is zero, the choice is uniform instead.
 */
using System;
using UnityEngine;

public class RandomSpawnablePrefab : SpawnablePrefabBase
{
    [SerializeField]
    private Prefab[] prefabs;

    public void Initialize()
    {
        this.totalChance = 0;

        // Get the total chance.
        for (int i = 0; i < this.prefabs.Length; ++i)
            this.totalChance += this.prefabs[i].chance;

        this.isInitialized = true;
    }

    public override TileBehaviour GetPrefab()
    {
        // Both cached values are NonSerialized, so the sum is recomputed after the asset reloads.
        // Changes to prefabs after that are not picked up unless Initialize runs again.
        if (!this.isInitialized)
            this.Initialize();

        if (this.totalChance == 0)
            return this.prefabs[UnityEngine.Random.Range(0, this.prefabs.Length)].prefab;

        float chance_placeholder = 0;
        // Example: weights 1 and 3 give a total of 4. A draw of 2.5 fails the first cumulative sum
        // (1) and passes the second (4), so the second prefab is returned.
        float random_chance = UnityEngine.Random.Range(0, this.totalChance);

        for (int i = 0; i < this.prefabs.Length; ++i)
        {
            chance_placeholder += this.prefabs[i].chance;

            if (random_chance < chance_placeholder)
                return this.prefabs[i].prefab;
        }

        return null;
    }

    [Serializable]
    private struct Prefab
    {
        public TileBehaviour prefab;
        public float chance;
    }

    [NonSerialized]
    private bool isInitialized;
    [NonSerialized]
    private float totalChance;
}
