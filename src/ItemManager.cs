/*
 * Lazily created singleton that loads every Item asset under Items/, groups the unlocked ones into
 * per-category pools and initializes the ItemData lists. Callers get instantiated copies rather
 * than the loaded assets, by type, by category with fallback, or from a named list. GetItemPickup
 * wraps an item in a scene Pickup. Instance is assigned before Initialize runs, so
 * ItemList.Initialize can call back into Instance without creating a second manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utility.JSON;

public class ItemManager
{
	private static ItemManager instance;

	/// <summary>
	/// Every loaded item asset, locked ones included; GetItem(ItemType) searches it.
	/// </summary>
	private Item[] itemTable;
	private List<ItemPool> itemPoolTable;
	private ItemData itemData;


	private ItemManager()
	{ }


	public static ItemManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ItemManager();
				// Initialize loads itemTable before the lists, because the lists resolve their
				// types through GetItem.
				instance.Initialize("Items/");
			}

			return instance;
		}
	}

	public void Initialize(string item_resources_path)
	{
		this.itemTable = Resources.LoadAll<Item>(item_resources_path);

		this.itemPoolTable = new List<ItemPool>();
		foreach (Item item in this.itemTable)
			this.AddItemToPool(item);

		this.itemData = Resources.Load<ItemData>(item_resources_path + "ItemData");
		foreach (ItemList list in this.itemData.itemListTable)
			list.Initialize();
	}

	public Item GetItem(ItemType item_type)
	{
		// Linear scan: the first asset of the type wins and is cloned; an unknown type yields
		// null.
		foreach (Item item in this.itemTable)
			if (item.Type == item_type)
				return UnityEngine.Object.Instantiate(item);

		return null;
	}

	public Item GetItem(ItemCategory item_category, bool is_in_shop, Player player = null)
	{
		Item item;
		// Fallback on a failed draw: Gold retries as Silver, Bronze returns null, and every other
		// category retries as Bronze.
		if(this.TryGetItemByCategory(item_category, player, is_in_shop, out item) == false)
		{
			switch (item_category)
			{
				case ItemCategory.Gold:
					// A failing Gold draw can recurse through Silver to Bronze, so there are three
					// attempts at most.
					return this.GetItem(ItemCategory.Silver, is_in_shop, player);
				case ItemCategory.Bronze:
					return null;
				default:
					return this.GetItem(ItemCategory.Bronze, is_in_shop, player);
			}
		}

		return item;
	}

	public bool TryGetItemFromList(Player player, string list_name, out Item item)
	{
		foreach (ItemList list in this.itemData.itemListTable)
		{
			// Only the first list with a matching name is consulted; a null draw from it ends the
			// search.
			if (list.Name == list_name)
			{
				Item found_item = list.GetRandomItem(player, this.itemData.itemRarityRatio);

				if (found_item == null)
					break;

				item = UnityEngine.Object.Instantiate(found_item);
				return true;
			}

		}

		item = null;
		return false;
	}

	public Pickup GetItemPickup(ItemType item_type, bool attach_collider = false)
	{
		return this.GetItemPickup(this.GetItem(item_type), attach_collider);
	}

	public Pickup GetItemPickup(ItemCategory item_category, Player player = null, bool attach_collider = false)
	{
		// Passes is_in_shop as true, so Bronze draws here skip the mana and health-refill roll.
		return GetItemPickup(this.GetItem(item_category, true, player), attach_collider);
	}

	private bool TryGetItemByCategory(ItemCategory item_category, Player player, bool is_in_shop, out Item item)
	{
		switch (item_category)
		{
			case ItemCategory.Bronze:
				if (player != null)
				{
					// Bronze draws favour what a weak player lacks, checked in order. Below 2
					// health there is a 50% chance of a health restore. Then flame and bomb
					// upgrades each get a 25% chance while that stat is below 2.
					if (player.Data.HealthProperties.Health.Value < 2 && UnityEngine.Random.Range(0, 100) < 50)
					{
						item = this.GetItem(ItemType.HEALTH_RESTORE);
						return true;
					}


					if (player.Data.Bomb.FlameCount < 2 && UnityEngine.Random.Range(0, 100) < 25)
					{
						item = this.GetItem(ItemType.FLAME_UP);
						return true;
					}

					if (player.Data.Bomb.BombMaximum < 2 && UnityEngine.Random.Range(0, 100) < 25)
					{
						item = this.GetItem(ItemType.BOMB_UP);
						return true;
					}
				}
				
				// Outside the shop, half the draws reaching this point become consumables split
				// evenly, so mana and health refill each come up 25% of the time.
				if (!is_in_shop && UnityEngine.Random.Range(0, 100) < 50)
				{
					if(UnityEngine.Random.Range(0, 100) < 50)
					{
						item = this.GetItem(ItemType.MANA);
					}
					else
					{
						item = this.GetItem(ItemType.HEALTH_REFILL);
					}

					return true;
				}

				break;
		}
		// Other categories, and Bronze draws that fell through, take a clone of an item drawn from
		// the first pool of that category.
		for (int i = 0; i < this.itemPoolTable.Count; ++i)
		{
			if (this.itemPoolTable[i].Category == item_category)
			{
				item = UnityEngine.Object.Instantiate(itemPoolTable[i].GetItem());
				return true;
			}
		}

		Debug.LogWarning("No item found in cate: " + item_category);
		item = null;
		return false;
	}

	private Pickup GetItemPickup(Item item, bool attach_collider = false)
	{
		Pickup pickup;

		// Uses the prefab when set. Otherwise a bare Pickup is built with a child sprite of the
		// item's icon, offset half a unit on z and billboarded toward the camera.
		if (item.pickupPrefab != null)
		{
			pickup = GameObject.Instantiate(item.pickupPrefab);
			pickup.item = item;
		}
		else
		{
			pickup = new GameObject().AddComponent<Pickup>();
			pickup.item = item;

			SpriteRenderer spriteRenderer = new GameObject().AddComponent<SpriteRenderer>();

			spriteRenderer.transform.SetParent(pickup.transform, false);
			spriteRenderer.transform.localPosition = new Vector3(0.0f, 0.0f, -0.5f);

			spriteRenderer.gameObject.AddComponent<CameraBillboard>();
			spriteRenderer.gameObject.name = "sprite";

			spriteRenderer.sprite = item.icon;
		}

		// Equipable items drop with their max amount; anything else counts as one.
		if (item is  EquipableItem)
			pickup.amount = (item as EquipableItem).max;
		else
			pickup.amount = 1;
						
		// A collider is added only when requested and the pickup does not already have one.
		if(attach_collider && pickup.GetComponent<BoxCollider>() == null)
			pickup.gameObject.AddComponent<BoxCollider>();

		return pickup;
	}

	private void AddItemToPool(Item item)
	{
		// Locked items never enter a pool. An item joins the first pool that accepts its category,
		// or a new pool is created for it.
		if (item.isUnlocked)
		{
			foreach (ItemPool pool in this.itemPoolTable)
				if (pool.AddItem(item))
					return;
			
			ItemPool itemPool = new ItemPool(item.itemCategory);
			itemPool.AddItem(item);
			this.itemPoolTable.Add(itemPool);
		}
	}
}
