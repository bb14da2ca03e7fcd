/*
 * Keeps adventure-wide counters (gold, gold bonus, gold offset, keys, mana bonus) as properties
 * registered with the base PropertyGroup, plus a table of per-player data that fills on demand,
 * keyed by player ID. Property and item changes are relayed to two event objects that other code
 * subscribes to. Reset, OnExitRoom and ItHoldsItem walk only those players that were requested at
 * least once through GetPlayerData, because the table holds no one else.
 */
using UnityEngine;

public class AdventureData : PropertyGroup, IPropertyEventDispatcher
{
	private static AdventureData instance;

	private System.Collections.Generic.Dictionary<Player.ID, PlayerData> playerDataTable;

	public PropertyChangedEvent PropertyChanged { get; private set; }
	public ItemChangedEvent ItemChanged { get; private set; }

	public Property Gold { get; private set; }
	public Property GoldBonus { get; private set; }
	public Property GoldOffset { get; private set; }
	public Property Keys { get; private set; }

	public Property ManaBonus { get; private set; }

	public IResurrectionItem ResurrectionItem { get; set; }

	private AdventureData()
	{
		Initialize();
	}

	/// <summary>
	/// Builds the single instance on first read, with no locking; the constructor is private, so
	/// this getter is the only way to obtain one.
	/// </summary>
	public static AdventureData Instance {
		get {
			if (instance == null) {
				instance = new AdventureData();
			}

			return instance;
		}
	}

	public void Initialize()
	{
		PropertyChanged = new PropertyChangedEvent();
		ItemChanged = new ItemChangedEvent();

		// Each property receives this object, whose OnPropertyChanged passes the property type and
		// the old and new values on to PropertyChanged.
		Gold = new Property(PropertyType.GOLD, this);
		GoldBonus = new Property(PropertyType.GOLD_BONUS, this);
		GoldOffset = new Property(PropertyType.GOLD_OFFSET, this);
		Keys = new Property(PropertyType.KEYS, this);

		ManaBonus = new Property(PropertyType.SPECIAL_MANA_BONUS, this);

		AddProperty(Gold);
		AddProperty(GoldBonus);
		AddProperty(GoldOffset);
		AddProperty(Keys);

		AddProperty(ManaBonus);
	}

	public override void Reset()
	{
		base.Reset();
		// Only PropertyChanged listeners are dropped here; subscribers to ItemChanged stay
		// attached across a reset.
		PropertyChanged.RemoveAllListeners();

		if (playerDataTable != null) {
			var enumerator = playerDataTable.GetEnumerator();
			while (enumerator.MoveNext()) {
				enumerator.Current.Value.Reset();
			}
		}
	}

	public PlayerData GetPlayerData(Player.ID player_id)
	{
		// The table is created on the first request, and an unseen ID gets a new PlayerData that
		// is stored, so repeated calls with the same ID return the same object.
		if (playerDataTable == null) {
			playerDataTable = new System.Collections.Generic.Dictionary<Player.ID, PlayerData>();
		}

		if (playerDataTable.ContainsKey(player_id)) {
			return playerDataTable[player_id];
		} else {
			PlayerData playerData = new PlayerData(player_id);
			playerDataTable.Add(player_id, playerData);
			return playerData;
		}
	}

	public void OnExitRoom()
	{
		if (playerDataTable != null) {
			var enumerator = playerDataTable.GetEnumerator();
			while (enumerator.MoveNext()) {
				enumerator.Current.Value.Bomb.OnExitRoom();
			}
		}
	}

	public void OnPropertyChanged(PropertyType property_type, int original_value, int current_value)
	{
		if (PropertyChanged != null) {
			PropertyChanged.Invoke(property_type, original_value, current_value);
		}
	}

	public void OnItemChanged(Item item, int amount)
	{
		// Casts the item's itemClass field to ItemClass and hands off to the three-argument
		// overload, so both overloads fire the same event.
		OnItemChanged((ItemClass)item.itemClass, item, amount);
	}

	public void OnItemChanged(ItemClass item_class, Item item, int amount)
	{
		if (ItemChanged != null) {
			ItemChanged.Invoke(item_class, item, amount);
		}
	}

	/// <summary>
	/// Returns true as soon as any known player's Passive or Ability holds the type, and returns
	/// false when no player data has been created yet.
	/// </summary>
	public bool ItHoldsItem(ItemType item_type)
	{
		if (this.playerDataTable != null) {
			var enumerator = this.playerDataTable.GetEnumerator();
			while (enumerator.MoveNext()) {
				if (enumerator.Current.Value.Passive.ItHoldsItem(item_type)) {
					return true;
				}

				if (enumerator.Current.Value.Ability.ItHoldsItem(item_type)) {
					return true;
				}
			}
		}

		return false;
	}
}
