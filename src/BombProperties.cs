/*
 * Bomb slot of the player. It tracks the maximum and available bomb counts, the flame count and a
 * fuse timer as properties, along with the single equipped bomb item and its fuse type. Equip
 * swaps in a Bomb-class item and unequips the old one. Use spends one available bomb when the item
 * fires. Raising the maximum also raises the available count, and OnExitRoom refills it.
 */
using UnityEngine;


public class BombProperties : PropertyGroup, IItemProperty
{

	private IPropertyEventDispatcher eventDispatcher;

	public BombProperties( IPropertyEventDispatcher event_dispatcher, int bomb_maximum, int flame_count )
	{

		eventDispatcher = event_dispatcher;

		BombMaximum = new Property( PropertyType.BOMB_MAXIMUM, event_dispatcher, bomb_maximum );
		// The cap is the BombMaximum object itself, so a later change to the maximum moves the
		// ceiling too.
		BombAvailable = new CappedProperty( PropertyType.BOMB_AVAILABLE, event_dispatcher, BombMaximum );
		FlameCount = new Property( PropertyType.BOMB_FLAME_COUNT, event_dispatcher, flame_count );

		// The timer's ceiling is fixed at 64. The value is then set to 8 through the capped
		// setter, which reports the change to the dispatcher.
		Timer = new CappedProperty( PropertyType.BOMB_TIMER, event_dispatcher, 64 );
		Timer.Value = 8;

		AddProperty( BombMaximum );
		AddProperty( BombAvailable );
		AddProperty( FlameCount );
		AddProperty( Timer );

	}

	public ActiveItem Item { get; private set; }

	public Property BombMaximum { get; private set; }
	public CappedProperty BombAvailable { get; private set; }
	public Property FlameCount { get; private set; }

	public CappedProperty Timer { get; private set; }

	public bool IsEmpty => this.Item == null;

	public FuseType FuseType { get; private set; }

	public bool Equip(PlayerData player_data, EquipableItem item, int count, out EquipableItem previous_item )
	{

		// The incoming item's own Equip gets the current item and may refuse. On refusal nothing
		// changes and previous_item comes back null.
		if( item.itemClass == ItemClass.Bomb && item.Equip( player_data, this.Item, 0 ) )
		{

			Bombs item_bomb = item as Bombs;

			previous_item = this.Item;

			if( previous_item != null )
			{
				previous_item.Unequip();
			}

			this.Item = item as ActiveItem;
			// An item that is not a Bombs instance falls back to the default fuse.
			this.FuseType = item_bomb != null ? item_bomb.Fuse : FuseType.DEFAULT;

			if( previous_item != null )
			{
				Utility.Audio.AudioManager.Instance.Play( Utility.Audio.AudioTrigger.PICKUP_WEAPON );
			}

			eventDispatcher.OnItemChanged( this.Item, this.BombMaximum );
			
			return true;

		}

		previous_item = null;

		return false;

	}

	public bool Use( Player player )
	{

		// The count is checked first, so Item.Use only runs when at least one bomb is available.
		if( (int)this.BombAvailable > 0 && this.Item.Use( player ) )
		{
			this.BombAvailable.Value--;
			return true;
		}

		return false;

	}


	public override bool IncreaseValue( PropertyType property_type, int amount )
	{

		bool success = base.IncreaseValue( property_type, amount );

		if( success && property_type == PropertyType.BOMB_MAXIMUM )
		{
			// Example: with a maximum of 1 going to 2, this adds 1 available bomb, so a player
			// with 0 available gets 1 at once. The result is clamped by the new maximum.
			this.BombAvailable.IncreaseValue( PropertyType.BOMB_AVAILABLE, amount );
		}

		return success;

	}


	public bool ItHoldsItem( ItemType item_type )
	{
		return this.Item != null && this.Item.Type == item_type;
	}

	public void OnExitRoom()
	{
		// Refills the available bombs to the current maximum.
		this.BombAvailable.Value = this.BombMaximum.Value;
	}

	public override void Reset()
	{

		base.Reset();

		// base.Reset only resets the properties, so the item and fuse are cleared here.
		this.Item = null;
		this.FuseType = FuseType.DEFAULT;
	}
}
