/*
 * Root property group for one player. It builds the speed, damage, health, score, bomb and special
 * groups and the ability and passive stacks, and acts as their dispatcher, relaying property and
 * item changes to UnityEvents. Value changes made through it pass through the passive modifiers
 * first. Equipping tries the bomb, special, ability and passive slots in that order. Construction
 * and Reset both end by applying the saved loadout and the default passive items.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility.Serialization;

public class PlayerData : PropertyGroup, IPropertyEventDispatcher
{

	public PlayerData( Player.ID owner_id )
	{
		this.OwnerId = owner_id;
		// On the first call propertyTable is still null, so Reset builds everything through
		// Initialize.
		this.Reset();
	}

	public PropertyModifierEvent PropertyModifierEvent { get; private set; }

	public PropertyChangedEvent PropertyChanged { get; private set; }
	public ItemChangedEvent ItemChanged { get; private set; }

	public Player.ID OwnerId { get; private set; }

	public SpeedProperty Speed { get; private set; }
	public Property Damage { get; private set; }
	public HealthProperty HealthProperties { get; private set; }
	public Property Score { get; private set; }

	public BombProperties Bomb { get; private set; }

	public SpecialProperties Special { get; private set; }

	public AbilityStack Ability { get; private set; }

	public PassiveStack Passive { get; private set; }

	/// <summary>
	/// Slots that EquipItem tries, in order.
	/// </summary>
	private List<IItemProperty> itemPropertyTable;


	public List<Item> PickupList;

	public bool OnItemPickup( Pickup pickup )
	{

		return false;

	}


	public void UpdatePickupList(Pickup pickup)
	{
		this.PickupList.Add(pickup.item);
	}


	public override bool IncreaseValue( PropertyType property_type, int amount )
	{

		// Modifiers may change the amount before it reaches the groups. A false from any modifier
		// leaves every property untouched.
		if( Passive.IncreaseValue( this, property_type, ref amount ) )
		{
			return base.IncreaseValue( property_type, amount );
		}

		return false;

	}


	public override bool DecreaseValue( PropertyType property_type, int amount )
	{

		if( Passive.DecreaseValue( this, property_type, ref amount ) )
		{
			return base.DecreaseValue( property_type, amount );
		}

		return false;

	}


	public override bool SetValue( PropertyType property_type, int value )
	{

		if( Passive.SetValue( this, property_type, ref value ) )
		{
			return base.SetValue( property_type, value );
		}

		return false;

	}


	public bool EquipItem( EquipableItem item, int amount, out EquipableItem previously_equiped )
	{
		// The first slot that accepts wins. Example: a Special item fails the Bomb class check and
		// is taken by Special, so the stacks never see it.
		foreach (var itemProperty in itemPropertyTable)
		{
			if (itemProperty.Equip(this, item, amount, out previously_equiped))
			{
				return true;
			}
		}

		previously_equiped = null;

		return false;
	}


	/// <summary>
	/// Same as the overload above, with the replaced item discarded.
	/// </summary>
	public bool EquipItem( EquipableItem item, int count )
	{
		EquipableItem previously_equiped_item;
		return this.EquipItem( item, count, out previously_equiped_item );
	}



	public void Initialize()
	{
		this.PropertyModifierEvent = new PropertyModifierEvent();
		PropertyChanged = new PropertyChangedEvent();
		ItemChanged = new ItemChangedEvent();

		// Speed 500 reads as 5.0 when converted to float.
		Speed = new SpeedProperty( this, 500 );
		Damage = new Property( PropertyType.DAMAGE, this, 1 );
		HealthProperties = new HealthProperty( this, 3 );

		Score = new Property( PropertyType.SCORE, this, 0 );

		Bomb = new BombProperties( this, 1, 1 );

		Special = new SpecialProperties( this );

		Ability = new AbilityStack( this );
		Passive = new PassiveStack( this );

		// Ability and Passive are added to itemPropertyTable but not to propertyTable, so group
		// lookups and base.Reset skip them and Reset resets them separately.
		AddProperty( Speed );
		AddProperty( Damage );
		AddProperty( HealthProperties );

		AddProperty( Score );

		AddProperty( Bomb );

		AddProperty( Special );

		itemPropertyTable = new List<IItemProperty>();
		itemPropertyTable.Add( Bomb );
		itemPropertyTable.Add( Special );
		itemPropertyTable.Add( Ability );
		itemPropertyTable.Add( Passive );

		PickupList = new List<Item>();
	}


	public override void Reset()
	{
		
		if( propertyTable == null )
		{
			this.Initialize();
		}
		else
		{
			// Listeners are removed before the groups reset, so the item event that
			// SpecialProperties.Reset raises reaches no earlier subscriber.
			this.PropertyModifierEvent.RemoveAllListeners();
			this.PropertyChanged.RemoveAllListeners();
			this.ItemChanged.RemoveAllListeners();

			base.Reset();

			this.Ability.Reset();
			this.Passive.Reset();

			// A new list rather than a cleared one, so a list obtained earlier keeps its contents.
			PickupList = new List<Item>();
		}

		// Runs on both paths, so both a new player and a reset player get the loadout and the
		// default passives.
		this.SetLoadout();

	}

	public void OnPropertyChanged( PropertyType type, int original_value, int current_value )
	{

		if( this.PropertyChanged != null )
		{
			// Every property holding this dispatcher calls this with its old and new value.
			this.PropertyChanged.Invoke( type, original_value, current_value );
		}

	}

	public void OnItemChanged( Item item, int amount)
	{

		this.OnItemChanged(
			item.itemClass,
			item,
			amount
		);

	}


	public void OnItemChanged( ItemClass item_class, Item item, int amount )
	{
		if( ItemChanged != null )
		{
			this.ItemChanged.Invoke(
				item_class,
				item,
				amount
			);
		}

	}

	public void SetLoadout()
	{

		// Only the adventure applies the saved loadout. An entry that is neither equipable nor a
		// PropertyModifier throws.
		if( GameManager.Instance.GameType == GameType.Adventure )
		{

			foreach( var item_type in Utility.Persistence.PersistenceManager.Profile.Loadout )
			{

				Item item = ItemManager.Instance.GetItem( item_type );

				EquipableItem equipable_item = item as EquipableItem;

				if( equipable_item == null )
				{

					PropertyModifier property_modifier = item as PropertyModifier;

					if( property_modifier == null )
					{
						throw new System.NotSupportedException();
					}

					// A property modifier applies its effect to this player instead of being
					// equipped.
					property_modifier.Apply( this );

				}
				else
				{

					this.EquipItem( item as EquipableItem, 1 );

				}

			}

		}

		EquipableItem previously_equiped_item;

		// Default passives are added in every game type, straight into the passive stack with
		// amount 0, bypassing the other slots. Null entries are skipped.
		foreach( var additional_item in GameManager.Instance.GetDefaultPassiveItemTable() )
		{

			if( additional_item != null )
			{
			
				this.Passive.Equip( this, additional_item, 0, out previously_equiped_item );

			}

		}

	}


}
