using UnityEngine;
using System;

/// <summary>
/// Applies every entry of the table on use and always returns true.
/// </summary>
public class Consumable : ActiveItem
{
    [Serializable]
    public struct PropertyModification
    {
        public PropertyType propertyType;
        public int amount;
    }

    public PropertyModification[] modificationTable;

    public override bool Use(Player player)
    {
        foreach (PropertyModification pm in modificationTable)
        {
            // The sign picks the call. A negative amount is passed as its size, so -2 decreases by 2.
            if (pm.amount < 0)
            {
                player.Data.DecreaseValue(pm.propertyType, -pm.amount);
            }
            else
            {
                player.Data.IncreaseValue(pm.propertyType, pm.amount);
            }
        }
        return true;
    }
}
