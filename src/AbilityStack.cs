/*
 * Holds Ability items in the priority order that ItemStack keeps. Use tries each item in turn and
 * returns true at the first one whose Use succeeds.
 */
using UnityEngine;

public class AbilityStack : ItemStack<ActiveItem>
{

	public AbilityStack( IPropertyEventDispatcher event_dispatcher ) : base( ItemClass.Ability, event_dispatcher )
	{
	}


	public bool Use( Player player )
	{

		if (ItemTable != null) {
			foreach (var item in this.ItemTable) {
				if (item.Use( player )) {
					return true;
				}
			}
		}

		return false;

	}

}
