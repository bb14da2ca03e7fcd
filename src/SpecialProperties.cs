/*
 * Special slot of the player: one special item with a use count, plus mana capped by a mana
 * maximum. Equip stacks the count when the same item type is picked up again, or swaps in a new
 * Special-class item. Use fires the override item if one is set, otherwise the equipped one. In
 * Battle games the item is used once and the equipped one is then dropped; in other game types a
 * use costs mana or one count.
 */
using UnityEngine;

public class SpecialProperties : PropertyGroup, IItemProperty
{

	private IPropertyEventDispatcher eventDispatcher;
	
	/// <summary>
	/// When set, Use fires this item instead of Item, without replacing Item.
	/// </summary>
	private SpecialItem overrideItem;

	public SpecialProperties( IPropertyEventDispatcher event_dispatcher )
	{

		this.eventDispatcher = event_dispatcher;

		SpecialCount = new Property( PropertyType.SPECIAL_COUNT, event_dispatcher, 0 );
		SpecialManaMaximum = new Property( PropertyType.SPECIAL_MANA_MAXIMUM, event_dispatcher, 100 );
		SpecialMana = new CappedProperty( PropertyType.SPECIAL_MANA, event_dispatcher, SpecialManaMaximum );

		AddProperty( SpecialCount );
		AddProperty( SpecialManaMaximum );
		AddProperty( SpecialMana );

	}

	public SpecialItem Item { get; private set; }

	public Property SpecialCount { get; private set; }
	public Property SpecialManaMaximum { get; private set; }
	public Property SpecialMana { get; private set; }

	/// <summary>
	/// Counts as empty with no item or with a count of zero.
	/// </summary>
	public bool IsEmpty => this.Item == null || (int)this.SpecialCount == 0;


	public bool Equip(PlayerData player_data, EquipableItem item, int count, out EquipableItem previous_item)
	{

		// Same item type stacks: holding 2 and picking up 3 more gives 5. No class check runs in
		// this branch.
		if( this.Item != null && this.Item.itemType.Value == item.itemType.Value )
		{

			this.SpecialCount.Value += count;

			previous_item = null;

			Utility.Audio.AudioManager.Instance.Play( Utility.Audio.AudioTrigger.PICKUP_SPECIAL );

			return true;

		}

		if (item.itemClass == ItemClass.Special &&
		    item.Equip(player_data, this.Item, this.SpecialCount.Value))
		{

			previous_item = this.Item;

			if( previous_item != null )
			{
				previous_item.Unequip();
			}

			this.Item = item as SpecialItem;
			this.SpecialCount.Value = count;

			eventDispatcher.OnItemChanged(item, count);

			Utility.Audio.AudioManager.Instance.Play( Utility.Audio.AudioTrigger.PICKUP_SPECIAL );

			return true;

		}

		previous_item = null;

		return false;

	}

	public bool Use(Player player)
	{
		SpecialItem item = this.IsOverriden ? this.overrideItem : this.Item;

		// Uses the item's bool conversion as a presence test.
		if( item)
		{
			if( GameManager.Instance.GameType == GameType.Battle )
			{
				// In Battle the result of item.Use is not checked and true is returned. Only the
				// equipped item is cleared; an override stays set.
				item.Use( player );
				if (item == this.Item)
				{
					this.Item = null;
					eventDispatcher.OnItemChanged(ItemClass.Special, null, 0);
				}

				return true;

			}
			else
			{
				if( item.itUsesMana )
				{
					int mana_cost = item.manaCost;
					// The cost must be strictly below the mana: with 30 mana, a cost of 30 is
					// refused and 29 is allowed. A cost of 0 is always allowed.
					if( mana_cost == 0 || mana_cost < this.SpecialMana )
					{
						if( item.Use( player ) )
						{
							this.SpecialMana.Value -= mana_cost;
							return true;
						}
					}
				}
				else if( this.SpecialCount > 0 && item.Use( player ) )
				{
					// Count-based specials spend one use per successful Use.
					this.SpecialCount.Value--;
					return true;
				}
			}
		}

		return false;

	}

	public bool ItHoldsItem(ItemType item_type)
	{
		return this.Item != null && (ItemType)this.Item.itemType == item_type;
	}

	public override void Reset()
	{
		base.Reset();

		this.Item = null;
		// Reports the emptied slot with a null item.
		this.eventDispatcher.OnItemChanged( ItemClass.Special, this.Item, 0 );

	}

	public bool IsOverriden
	{
		get { return overrideItem != null; }
	}

	public void OverrideItem(SpecialItem override_item)
	{
		overrideItem = override_item;
		this.eventDispatcher.OnItemChanged(ItemClass.Special, override_item, 1);
	}

	public void RemoveOverrideItem()
	{
		overrideItem = null;
		// Reports the equipped item again, which may be null.
		this.eventDispatcher.OnItemChanged(ItemClass.Special, this.Item, 1);
	}
}
