/*
 * Defines the base item asset, the string-serialized wrappers for its enum fields, and the
 * ItemData asset holding rarity weights and named item lists. Items carry display data, a pickup
 * prefab, prices and rarity rules. isUnlocked and isAvailableInShop are the fields marked for
 * saving.
 */
using UnityEngine;
using System;
using Utility.JSON;

[Savable]
public abstract class Item : ScriptableObject
{
	[Utility.Serialization.StringSerializableEnum]
	public StringSerializedItemType itemType;
	[Utility.Serialization.StringSerializableEnum]
	public StringSerializedItemClass itemClass;
	[Utility.Serialization.StringSerializableEnum]
	public StringSerializedItemCategory itemCategory;
	[Utility.Serialization.StringSerializableEnum]
	public StringSerializedItemRarity itemRarity;
	public RarityModifier itemRarityModifier;
	public string itemName;
	public string itemDescription;
	public Sprite icon;
	public Pickup pickupPrefab;
	public int[] prices;
	[SaveField]
	public bool isUnlocked = true;
	[SaveField]
	public bool isAvailableInShop = true;


	public ItemType Type
	{
		get
		{
			return this.itemType.Value;
		}
	}

	/// <summary>
	/// Uses only the first price; a null or empty price array makes the item free.
	/// </summary>
	public int GetPrice(Player player)
	{
		Debug.Log(":TODO: Implement variable pricing?");
		if (this.prices == null || this.prices.Length == 0)
			return 0;

		return this.prices[0];
	}

	/// <summary>
	/// Without a modifier the stored rarity is returned unchanged. Otherwise the modifier maps it
	/// for this player, and ItemList drops any item mapped to NONE.
	/// </summary>
	public virtual ItemRarity GetItemRarity(Player player)
	{
		if (this.itemRarityModifier == null)
			return this.itemRarity;
		else
			return this.itemRarityModifier.GetItemRarity(player, this.itemRarity);
	}

	public abstract bool Pickup(Player player, Pickup pickup);
}

[Serializable]
public class StringSerializedItemCategory : Utility.Serialization.StringSerializedEnum<ItemCategory>
{

}

[Serializable]
public class StringSerializedItemClass : Utility.Serialization.StringSerializedEnum<ItemClass>
{

}

[Serializable]
public class StringSerializedItemRarity : Utility.Serialization.StringSerializedEnum<ItemRarity>
{

}

[Serializable]
public class StringSerializedItemType : Utility.Serialization.StringSerializedEnum<ItemType>
{

}

public class ItemData : ScriptableObject
{
	public ItemRarityRatio itemRarityRatio;
	public ItemList[] itemListTable;
}
