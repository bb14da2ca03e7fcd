using UnityEngine;

public class GoldProperty : PropertyGroup
{

	public GoldProperty( IPropertyEventDispatcher event_dispatcher )
	{
		this.Gold = new Property( PropertyType.GOLD, event_dispatcher, 0 );
		this.GoldBonus = new Property( PropertyType.GOLD_BONUS, event_dispatcher, 0 );

		this.AddProperty( this.Gold );
		this.AddProperty( this.GoldBonus );
	}

	public Property Gold { get; private set; }
	public Property GoldBonus { get; private set; }

	/// <summary>
	/// Each pickup adds its worth plus GoldBonus to Gold, so with bonus 2 an ingot gives 27.
	/// Other item types return false.
	/// </summary>
	public bool HandleItemType( ItemType item_type, int value )
	{

		switch( item_type )
		{
			case ItemType.GOLD_COIN:
				this.Gold.Value += 1 + this.GoldBonus.Value;
				break;
			case ItemType.GOLD_POUCH:
				this.Gold.Value += 5 + this.GoldBonus.Value;
				break;
			case ItemType.GOLD_INGOT:
				this.Gold.Value += 25 + this.GoldBonus.Value;
				break;
			default:
				return false;
		}

		return true;

	}

}
