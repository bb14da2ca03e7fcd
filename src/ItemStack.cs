/*
 * Generic list of equipped items of one item class, kept sorted by ascending priority, plus a
 * second list of the items shown in the UI. Equip accepts an item only if its class matches and
 * the item agrees to equip. It refuses a second item of the same type, inserts the item and
 * reports the change to the dispatcher. Reset unequips every item and clears both lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Utility.Serialization;

public class ItemStack<T> : IItemProperty where T : EquipableItem
{

	protected IPropertyEventDispatcher eventDispatcher;
	private ItemClass acceptedItemClass;

	public ItemStack( ItemClass accepted_item_class, IPropertyEventDispatcher event_dispatcher )
	{
		this.acceptedItemClass = accepted_item_class;
		this.eventDispatcher = event_dispatcher;
	}

	/// <summary>
	/// Both lists stay null until the first item passes the class check and its own Equip.
	/// </summary>
	public List<T> ItemTable { get; private set; }
	public List<T> UITable { get; private set; }

	public bool IsEmpty =>  this.ItemTable == null || this.ItemTable.Count == 0;

	public virtual bool Equip( PlayerData player_data, EquipableItem item, int amount, out EquipableItem previously_equiped_item )
	{

		previously_equiped_item = null;

		if( item.itemClass == this.acceptedItemClass && item.Equip( player_data, null, 0 ) )
		{

			if( this.ItemTable == null )
			{
				this.ItemTable = new List<T>();
				this.UITable = new List<T>();
			}

			// Check if item type has already been equipped
			if( this.ItHoldsItem( item.itemType ) )
			{
				return false;
			}

			if (item.itIsVisibleInUI) this.UITable.Add( item as T );

			int i = 0;

			// Finds the first entry with a strictly higher priority, so equal priorities go after
			// the existing ones. Example: with [1,3,3,5] and a new 3, the loop stops at index 3.
			for( ; i < this.ItemTable.Count; i++ )
			{

				if( item.priority < this.ItemTable[i].priority )
				{
					break;
				}

			}

			if( i < this.ItemTable.Count )
			{
				this.ItemTable.Insert( i, item as T );
			}
			else
			{
				this.ItemTable.Add( item as T );
			}

			// The change is always reported with amount 0; the amount argument is not read.
			this.eventDispatcher.OnItemChanged( item, 0 );

			return true;

		}

		return false;

	}


	public bool ItHoldsItem( ItemType item_type )
	{

		if( ItemTable != null )
		{
			foreach( var item in this.ItemTable )
			{
				if( item.Type == item_type )
				{
					return true;
				}
			}
		}

		return false;
	}

	public virtual void Reset()
	{

		if( this.ItemTable != null )
		{
			foreach( var item in this.ItemTable )
			{
				item.Unequip();
			}

			this.ItemTable.Clear();
		}

		if( this.UITable != null )
		{
			this.UITable.Clear();
		}

	}

}
