using UnityEngine;

/// <summary>
/// Passive item that calls the player back from death once per adventure. Until it has answered,
/// every player death offers it on the resurrection screen.
/// </summary>
public class ShamanCall : EquipableItem, IResurrectionItem
{
	/// <summary>
	/// Shared by every copy and cleared when an adventure starts.
	/// </summary>
	public static bool itWasActivated;

	/// <summary>
	/// The listener must be removed in Unequip, or a later player death would still offer it.
	/// </summary>
	public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int currently_equiped_amount)
	{
		GameManager.Instance.GameEvent.AddListener(OnGameEvent);

		return true;
	}

	public override void Unequip()
	{
		GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
	}

	/// <summary>
	/// The player comes back with full health.
	/// </summary>
	public void ResurrectPlayer(PlayerData player_data)
	{
		itWasActivated = true;
		player_data.HealthProperties.Health.Value = player_data.HealthProperties.HealthMaximum.Value;
	}

	private void OnGameEvent(GameEventType evt, GameEventMessage msg)
	{
		if (evt == GameEventType.PLAYER_DEATH && !itWasActivated)
		{
			PersistentUI.Instance.resurrectionUI.AddResurrectionItem(this);
		}
	}
}
