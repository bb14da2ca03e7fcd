/*
 * Health and maximum health of the player, with health capped by the maximum. Raising the maximum
 * also heals, and lowering it pulls health down to fit.
 */
using UnityEngine;

public class HealthProperty : PropertyGroup
{

	public HealthProperty( IPropertyEventDispatcher event_dispatcher, int initial_health )
	{

		HealthMaximum = new Property( PropertyType.HEALTH_MAXIMUM, event_dispatcher, initial_health );
		Health = new CappedProperty( PropertyType.HEALTH, event_dispatcher, HealthMaximum );

		AddProperty( HealthMaximum );
		AddProperty( Health );

	}

	public Property HealthMaximum { get; private set; }
	public CappedProperty Health { get; private set; }

	public bool HasFullHealth { get { return this.HealthMaximum.Value == this.Health.Value; } }
	/// <summary>
	/// Health is clamped at 0, so 0 means dead.
	/// </summary>
	public bool IsDead { get { return this.Health.Value == 0; } }

	public override bool IncreaseValue( PropertyType property_type, int amount )
	{

		bool success = base.IncreaseValue( property_type, amount );

		if( success && property_type == PropertyType.HEALTH_MAXIMUM )
		{
			// Adds exactly one point whatever the amount. Example: a maximum going from 3 to 5
			// with health 3 leaves health at 4.
			this.Health.Value++;
		}

		return success;

	}

	public override bool DecreaseValue( PropertyType property_type, int amount )
	{

		bool success = base.DecreaseValue( property_type, amount );

		if( success && property_type == PropertyType.HEALTH_MAXIMUM )
		{
			// The cap is only applied when a value is set, so health must be set again here.
			// Example: a maximum going from 5 to 3 with health 4 leaves health at 3.
			this.Health.Value = Mathf.Min( this.Health.Value, this.HealthMaximum.Value );
		}

		return success;

	}

}
