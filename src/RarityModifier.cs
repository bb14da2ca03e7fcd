using UnityEngine;

/// <summary>
/// Per-player override of an item's rarity, referenced by the item asset. ItemList leaves out
/// items whose rarity comes back NONE. This base keeps the item's own rarity.
/// </summary>
public class RarityModifier : ScriptableObject
{
	public virtual ItemRarity GetItemRarity(Player player, ItemRarity rarity)
	{
		return rarity;
	}
}
