/*
 * Holds the items of one category plus a draw list. Bronze draws pick at random and leave the list
 * intact. Other categories remove each drawn item and refill from the full pool once the list is
 * empty. Items the adventure already holds are redrawn, with a throw after ten redraws in a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemPool
{
	private List<Item> itemPool;
	private List<Item> availableItemTable;

	public ItemPool(ItemCategory category)
	{
		this.Category = category;
		this.itemPool = new List<Item>();
		this.availableItemTable = new List<Item>();
	}

	public ItemCategory Category { get; private set; }
	public bool IsEmpty
	{
		get
		{
			return availableItemTable == null || availableItemTable.Count == 0;
		}
	}


	public bool AddItem(Item item)
	{
		// Only unlocked items of this category are accepted; the return value tells ItemManager
		// whether to try another pool.
		if (item.isUnlocked && item.itemCategory == this.Category)
		{
			this.itemPool.Add(item);
			if (item.isUnlocked)
                this.availableItemTable.Add(item);	

			return true;
		}

		return false;
	}

	public Item GetItem(int depth = 0)
	{
		if(depth == 10)
			throw new  NotSupportedException("No more items available in category: " + this.Category);

		switch (this.Category)
		{
			case ItemCategory.Bronze:
				return this.availableItemTable[UnityEngine.Random.Range(0, this.availableItemTable.Count)];
		}

		// Refill happens only after every item has been drawn, so a four-item pool gives no repeat
		// until all four are out.
		if (this.IsEmpty)
			this.availableItemTable.AddRange(this.itemPool);

		int index = UnityEngine.Random.Range(0, this.availableItemTable.Count);
		Item item = availableItemTable[index];
		availableItemTable.RemoveAt(index);	

		// The held item is already removed, so the retry draws from what remains; the call reached
		// at depth 10 throws.
		if (AdventureData.Instance.ItHoldsItem(item.itemType))
			return this.GetItem(depth: depth + 1);

		return item;
	}
}
