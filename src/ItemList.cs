/*
 * Named list of item types, resolved to item instances on Initialize. GetRandomItem groups the
 * items by their rarity for the player, rolls a rarity from the given weights, and picks an item
 * uniformly within that rarity. The whole draw is written to the log.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StringSerializedItemId : Utility.Serialization.StringSerializedEnum<ItemId>
{
}

[Serializable]
public class ItemList
{
	[SerializeField]
	private string name;
	[SerializeField]
	private List<ItemType> itemTypeTable;

	/// <summary>
	/// Filled at runtime from itemTypeTable, not serialized.
	/// </summary>
	[NonSerialized]
	private List<Item> itemTable;


	public string Name
	{
		get { return this.name; }
	}


	public void Initialize()
	{
		if (this.itemTable == null)
			this.itemTable = new List<Item>();
		else if (this.itemTable.Count > 0)
			Debug.LogWarning("Reinitializing ItemList that still has items available in itemTable");

		// Appends to any existing entries; each type becomes its own copy obtained from
		// ItemManager.
		foreach (ItemType type in this.itemTypeTable)
			this.itemTable.Add(ItemManager.Instance.GetItem(type));
	}


	public Item GetRandomItem(Player player, ItemRarityRatio item_rarity_ratio)
	{
		// Rarities are recomputed on every draw from the player passed in.
		Dictionary<ItemRarity, List<Item>> item_rarity_table = GenerateItemRarityTable(player, this.itemTable);
		string log = "Item Rarity Table: \n";
		foreach(KeyValuePair<ItemRarity, List<Item>> kvp in item_rarity_table)
		{
			log += " + " + kvp.Key.ToString() + "\n";
			foreach (Item item in kvp.Value)
				log += "\t - " + item.itemType.Value.ToString() + "\n";
		}
		
		List<Item> available_items = item_rarity_table[item_rarity_ratio.GenerateRarity(item_rarity_table.Keys, ref log)];
		
		// Uniform pick: with three items of the rolled rarity, each has a one-in-three chance.
		Item found_item = available_items[UnityEngine.Random.Range(0, available_items.Count)];
		log += "\nItem: " + found_item.itemType.Value.ToString();
		Debug.Log(log);

		return found_item;
	}

	private Dictionary<ItemRarity, List<Item>> GenerateItemRarityTable(Player player, List<Item> available_item_table)
	{
		Dictionary<ItemRarity, List<Item>> item_rarity_table = new Dictionary<ItemRarity, List<Item>>();

		foreach (Item item in available_item_table)
		{
			ItemRarity item_rarity = item.GetItemRarity(player);

			// Items whose rarity resolves to NONE are left out, so they can never be drawn.
			if (item_rarity == ItemRarity.NONE)
				continue;
			
			List<Item> items;
			if (item_rarity_table.TryGetValue(item_rarity, out items))
				items.Add(item);
			else
				item_rarity_table.Add(item_rarity, new List<Item>() { item });
		}

		return item_rarity_table;
	}
}
