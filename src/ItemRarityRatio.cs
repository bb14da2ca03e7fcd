/*
 * Rolls one rarity out of those present, weighted by a serialized table. Weights are summed into
 * cumulative bounds in the order given. A roll in [0, total) picks the first bound above it. When
 * a log string is passed, each rarity's share is appended to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemRarityRatio
{
	[SerializeField]
	private ItemRarityWeight[] itemRarityWeightTable;


	public ItemRarity GenerateRarity(IEnumerable<ItemRarity> item_rarity_table)
	{
		string log = string.Empty;
		return this.GenerateRarity(item_rarity_table, ref log);
	}

	public ItemRarity GenerateRarity(IEnumerable<ItemRarity> item_rarity_table, ref string log)
	{
		List<ItemRarityWeight> cumulative_weight_table = new List<ItemRarityWeight>();
		int total_weight = 0;

		// Example: Common 70 and Rare 30 give bounds 70 and 100, and a roll of 75 lands on Rare. A
		// rarity absent from the weight table adds nothing, so it is never chosen.
		foreach (ItemRarity item_rarity in item_rarity_table)
		{
			foreach (ItemRarityWeight rarity_weight in this.itemRarityWeightTable)
			{
				if (rarity_weight.itemRarity == item_rarity)
				{
					total_weight += rarity_weight.weight;
					break;
				}
			}

			ItemRarityWeight cumulative_weight = new ItemRarityWeight();
			cumulative_weight.weight = total_weight;
			cumulative_weight.itemRarity = item_rarity;
			cumulative_weight_table.Add(cumulative_weight);
		}

		// With a zero total the int range yields 0, no bound exceeds it, and NONE is returned.
		int roll = UnityEngine.Random.Range(0, total_weight);

		if (log != null)
		{
			int previous_weight = 0;
			log += "\nItem Rarity Chances:\n";
			foreach (ItemRarityWeight cumulative_weight in cumulative_weight_table)
			{
				// Each share is a bound minus the previous one, over the total: 30 out of 100
				// prints 0.3 for Rare.
				log += string.Empty + cumulative_weight.itemRarity + ":\t\t " + ((float)(cumulative_weight.weight - previous_weight) / (float)total_weight) + "\n";
				previous_weight = cumulative_weight.weight;
			}
		}

		for (int i = 0; i < cumulative_weight_table.Count; ++i)
		{
			if (roll < cumulative_weight_table[i].weight)
				return cumulative_weight_table[i].itemRarity;
		}

		return ItemRarity.NONE;
	}


	[Serializable]
	private struct ItemRarityWeight
	{
		public ItemRarity itemRarity;
		public int weight;
	}
}
