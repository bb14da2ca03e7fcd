/*
 * Unity event carrying an item's class, the item and an amount.
 */
using UnityEngine;
using UnityEngine.Events;

public class ItemChangedEvent : UnityEvent<ItemClass, Item, int>
{
}
