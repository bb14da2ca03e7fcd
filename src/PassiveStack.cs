/*
 * Passive item stack that also keeps the equipped items implementing IPassivePropertyModifier and
 * lets them vet property changes. PlayerData calls IncreaseValue, DecreaseValue and SetValue
 * before applying a change. Each modifier can adjust the amount by ref, and the first one that
 * returns false blocks the change. Consume takes an item out of play, unequips it, records it as
 * consumed and reports it with amount -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveStack : ItemStack<EquipableItem>
{

	private List<EquipableItem> consumedItems;

	/// <summary>
	/// Modifiers in equip order; null until the first modifier item is equipped.
	/// </summary>
	private List<IPassivePropertyModifier> propertyModifierTable;

	public PassiveStack( IPropertyEventDispatcher event_dispatcher ) : base( ItemClass.Passive, event_dispatcher )
	{
	}

	public override bool Equip( PlayerData player_data, EquipableItem item, int amount, out EquipableItem previously_equiped_item )
	{

		bool success = base.Equip( player_data, item, amount, out previously_equiped_item );

		if( success )
		{

			IPassivePropertyModifier passive_property_modifier = item as IPassivePropertyModifier;

			if( passive_property_modifier != null )
			{

				if( this.propertyModifierTable == null )
				{
					this.propertyModifierTable = new List<IPassivePropertyModifier>();
				}

				this.propertyModifierTable.Add( passive_property_modifier );

			}

		}

		return success;

	}


	public bool IncreaseValue( PlayerData player_data, PropertyType property_type, ref int amount )
	{
		
		// With no modifiers, every change is allowed and the amount is left as it is.
		if( this.propertyModifierTable == null )
		{
			return true;
		}

		foreach( var item in this.propertyModifierTable )
		{

			// Each modifier receives the amount as left by the ones before it. Any false stops the
			// loop, so later modifiers never see the change.
			if( item.IncreaseValue( player_data, property_type, ref amount ) )
			{
				continue;
			}

			return false;

		}

		return true;
	}


	public bool DecreaseValue( PlayerData player_data, PropertyType property_type, ref int amount )
	{

		if( this.propertyModifierTable == null )
		{
			return true;
		}

		foreach( var item in this.propertyModifierTable )
		{

			if( item.DecreaseValue( player_data, property_type, ref amount ) )
			{
				continue;
			}

			return false;

		}

		return true;

	}


	public bool SetValue( PlayerData player_data, PropertyType property_type, ref int amount )
	{

		if( this.propertyModifierTable == null )
		{
			return true;
		}

		foreach( var item in this.propertyModifierTable )
		{

			if( item.SetValue( player_data, property_type, ref amount ) )
			{
				continue;
			}

			return false;

		}

		return true;

	}


	public void Consume( EquipableItem item )
	{

		// Remove returns false for an item not held, so a second Consume of the same item does
		// nothing.
		if( ItemTable != null && this.ItemTable.Remove( item ) )
		{

			item.Unequip();
			UITable.Remove(item);

			if( this.propertyModifierTable != null )
			{
				// For an item that is not a modifier the cast yields null. List.Remove finds no
				// match for it, because Equip only adds non-null entries.
				this.propertyModifierTable.Remove( item as IPassivePropertyModifier );
			}

			if( this.consumedItems == null )
			{
				this.consumedItems = new List<EquipableItem>();
			}

			this.consumedItems.Add( item );

			if( this.eventDispatcher != null )
			{
				this.eventDispatcher.OnItemChanged( item, -1 );
			}

		}
	}


	public override void Reset()
	{

		base.Reset();

		// base.Reset unequips and clears the item lists. The modifier list is cleared here so
		// removed items stop vetting changes.
		if( this.propertyModifierTable != null )
		{
			this.propertyModifierTable.Clear();
		}

	}

}
