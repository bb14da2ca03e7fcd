/*
 * Player profile, written with binary serialization, holding the unlocked loadout slot count, the
 * current loadout and the items unlocked for loadouts. Loadout and item changes are saved at once
 * through PersistenceManager.SaveProfile.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Utility.Persistence;

[Serializable]
public class Profile
{
	public int LoadoutSlotCount
	{
		get { return loadoutSlotCount; }
	}
	private int loadoutSlotCount;

	public List<ItemType> Loadout
	{
		get { return loadout; }
	}
	private List<ItemType> loadout;

	public List<ItemType> LoadoutInventory
	{
		get { return loadoutInventory; }
	}
	private List<ItemType> loadoutInventory;

	public Profile()
	{
		
	}

	/// <summary>
	/// The constructor leaves the slot count at zero, so a freshly created profile needs this call
	/// to start with one slot.
	/// </summary>
	public void Initialize()
	{
		loadoutSlotCount = 1;
	}

	public bool UnlockLoadoutSlot()
	{
		// Caps the count at 3: from 1 it goes to 2, then 3, and later calls return false; this
		// change is not saved here.
		if (loadoutSlotCount < 3)
		{
			loadoutSlotCount += 1;
			return true;
		}

		return false;
	}

	public void SetLoadout(List<ItemType> loadout)
	{
		this.loadout = loadout;
		PersistenceManager.SaveProfile();
	}

	public void UnlockLoadoutItem(ItemType item_to_unlock)
	{
		if (loadoutInventory == null)
		{
			loadoutInventory = new List<ItemType>();
		}

		if (loadoutInventory.Contains(item_to_unlock))
		{
			return;
		}

		loadoutInventory.Add(item_to_unlock);
		PersistenceManager.SaveProfile();
	}

	public bool IsInLoadoutInventory(ItemType item)
	{
		if (loadoutInventory == null)
		{
			return false;
		}

		return loadoutInventory.Contains(item);
	}
}
