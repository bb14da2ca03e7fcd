using UnityEngine;

/// <summary>
/// An item lying on a tile. A player who touches it takes the item. Bomb and special items ask
/// first through a swap prompt, which closes when the player walks away.
/// </summary>
public class Pickup : TileBehaviour
{
	public Item item;
	public int amount;
	public bool itIsInShop;
	public TileBehaviour creator;
	public PickupPopup popupPrefab;

	private PickupPopup popup;
	private Player popupPlayer;

	public override TileType GetTileType()
	{
		return this.Room.GetTileType(this.Tile.x, this.Tile.y);
	}

	/// <summary>
	/// A swap leaves the replaced item here, and the sprite shows its icon.
	/// </summary>
	public void SetItem(Item item, int amount, TileBehaviour creator)
	{
		this.item = item;
		this.amount = amount;
		this.creator = creator;

		SpriteRenderer sprite_renderer = this.GetComponentInChildren<SpriteRenderer>();
		if (sprite_renderer != null)
		{
			sprite_renderer.sprite = item.icon;
		}
	}

	/// <summary>
	/// Hands the item over at once; shops call this on purchase. In battle, stat pickups are kept
	/// on the player's list so a death drops them again. Equipped items drop from their slots.
	/// </summary>
	public void OnPickup(Player player)
	{
		if (this.item.Pickup(player, this) && GameManager.Instance.GameType == GameType.Battle && !(this.item is EquipableItem))
		{
			player.Data.UpdatePickupList(this);
		}
	}

	private void Update()
	{
		// A tile away the two no longer touch, so the next approach opens a new prompt. Destroying
		// the prompt gives the bomb input back.
		if (this.popup != null && Vector3.Distance(this.popupPlayer.transform.position, this.transform.position) >= 1f)
		{
			Destroy(this.popup.gameObject);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		Player player = other.GetComponent<Player>();

		// Shop items are only bought through the shop UI.
		if (player == null || !player.IsAlive || this.itIsInShop || this.ItIsDisposed)
		{
			return;
		}

		switch (this.item.itemClass.Value)
		{
			case ItemClass.Bomb:
			case ItemClass.Special:
				// Pickups made without a prefab have no prompt, and their item is taken at once.
				if (this.popupPrefab != null)
				{
					// The prompt is a child, so it goes away with a collected pickup.
					if (this.popup == null)
					{
						this.popup = Instantiate(this.popupPrefab);
						this.popup.transform.SetParent(this.transform, true);
					}
					this.popupPlayer = player;
					this.popup.Initialize(this, player);
					return;
				}
				break;
		}

		this.OnPickup(player);
	}
}
