/*
 * Picks a prefab from a serialized list, weighted by each entry's chance, and can instantiate it.
 * The chance total is summed once, on first use, and kept out of serialization.
 */
using UnityEngine;
using System;

[Serializable]
public class RandomPrefab
{
	public void Initialize()
	{
		totalChance = 0;
		for (int i = 0; i < prefabs.Length; ++i)
		{
			totalChance += prefabs[i].chance;
		}

		isInitialized = true;
	}

	public GameObject Instantiate()
	{
		return GameObject.Instantiate(GetPrefab());
	}

	public GameObject Instantiate(Vector3 position, Quaternion rotation)
	{
		return (GameObject)GameObject.Instantiate(GetPrefab(), position, rotation);
	}

	public GameObject GetPrefab()
	{
		if (!isInitialized)
		{
			Initialize();
		}

		// When the chances sum to zero, as when all are zero, every prefab is equally likely.
		if (totalChance == 0)
		{
			// Simple random selection
			return prefabs[UnityEngine.Random.Range(0, prefabs.Length)].prefab;
		}

		// Weighted selection
		float passed_total_chance = 0f;
		// With chances 1 and 3, pick lies in 0 to 4; a pick below 1 gives the first prefab,
		// otherwise the running total of 4 selects the second.
		float pick = UnityEngine.Random.Range(0f, totalChance);

		for (int i = 0; i < prefabs.Length; ++i)
		{
			passed_total_chance += prefabs[i].chance;

			if (pick < passed_total_chance)
			{
				return prefabs[i].prefab;
			}
		}

		return null;
	}

	// Variables
	[SerializeField]
	private Prefab[] prefabs;

	[NonSerialized]
	private bool isInitialized;

	[NonSerialized]
	private float totalChance;

	[Serializable]
	private struct Prefab
	{
		public GameObject prefab;
		public float chance;
	}
}
