using UnityEngine;
using Utility.Serialization;

/// <summary>
/// Stat item such as gold, a key, a heart or mana. It changes one property by amount, on the
/// player or, for run-wide values like gold and keys, on the adventure.
/// </summary>
public class PropertyModifier : Item
{
	[StringSerializableEnum]
	public StringSerializedPropertyType propertyToModify;
	public int amount;

	/// <summary>
	/// The pickup is used up only when the change went through.
	/// </summary>
	public override bool Pickup(Player player, Pickup pickup)
	{
		if (this.Apply(player.Data))
		{
			pickup.Dispose();
			return true;
		}

		return false;
	}

	/// <summary>
	/// The adventure is tried only when the player data has no such property. A negative amount
	/// decreases by its absolute value.
	/// </summary>
	public bool Apply(PlayerData player_data)
	{
		if (this.amount < 0)
		{
			return player_data.DecreaseValue(this.propertyToModify, -this.amount) || AdventureData.Instance.DecreaseValue(this.propertyToModify, -this.amount);
		}

		return player_data.IncreaseValue(this.propertyToModify, this.amount) || AdventureData.Instance.IncreaseValue(this.propertyToModify, this.amount);
	}
}
