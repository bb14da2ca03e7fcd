/*
 * Breakable container that drops loot when disposed. SpawnItem draws from the named item list and
 * falls back to a category draw. It turns the result into a gold, mana or pickup spawner on the
 * container's tile, registered with the current room.
 */
using UnityEngine;

public class ItemContainer : Destructible
{
	[SerializeField]
	[Utility.Serialization.StringSerializableEnum]
	protected StringSerializedItemCategory itemCategory;
	[SerializeField]
	protected string itemList;


	public override void Dispose()
	{
		this.SpawnItem();
		Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.CHEST_BREAK);
		base.Dispose();
	}

	protected void SpawnItem()
	{
		Room room = LevelManager.Instance.CurrentRoom;

		Item item = ItemManager.Instance.GetItem(this.itemCategory, false, LevelManager.Instance.Player);
		// The named list takes priority; the category draw is used only when no list matches or
		// the list yields nothing.
		if (ItemManager.Instance.TryGetItemFromList(LevelManager.Instance.Player, this.itemList, out item) == false)
			item = ItemManager.Instance.GetItem(this.itemCategory, false, LevelManager.Instance.Player);

		if(item.itemType == ItemType.GOLD)
		{
			// Random.Range with ints excludes its maximum, so gold amounts run 10 to 29 and mana
			// amounts (below) run 16 to 34.
			GoldSpawner goldSpawner = new GoldSpawner(Random.Range(10, 30), this.Tile);
			goldSpawner.Initialize(room);
			goldSpawner.Spawn(room, null);
			// Each spawner is initialized and spawned at once, then handed to the room.
			room.AddSpawner(goldSpawner);
		}
		else if(item.itemType == ItemType.MANA)
		{
			ManaSpawner manaSpawner = new ManaSpawner(Random.Range(16, 35), this.Tile);
			manaSpawner.Initialize(room);
			manaSpawner.Spawn(room, null);
			room.AddSpawner(manaSpawner);
		}
		else
		{
			PickupSpawner pickupSpawner = new PickupSpawner(item.itemType, this.Tile);
			pickupSpawner.Initialize(room);
			pickupSpawner.Spawn(room, null);
            room.AddSpawner(pickupSpawner);
        }
	}
}
