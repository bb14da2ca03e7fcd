/*
 * Integer property whose value is clamped between a minimum of 0 and a maximum. The maximum is
 * either another Property, read live on each set, or a fixed number.
 */
using UnityEngine;

public class CappedProperty : Property
{

	private Property minimum;
	private Property maximum;

	/// <summary>
	/// The starting value is the maximum's value at construction, unless GameManager supplies an
	/// initial value for this type.
	/// </summary>
	public CappedProperty( PropertyType property_type, IPropertyEventDispatcher event_dispatcher, Property maximum ) : base( property_type, event_dispatcher, maximum.Value )
	{

		this.minimum = new Property( PropertyType.NONE, null, 0 );
		this.maximum = maximum;

	}

	public CappedProperty( PropertyType property_type, IPropertyEventDispatcher event_dispatcher, int maximum ) : base( property_type, event_dispatcher, maximum )
	{

		this.minimum = new Property( PropertyType.NONE, null, 0 );
		this.maximum = new Property( PropertyType.NONE, null, maximum );

	}

	public override int Value
	{

		set
		{

			// Example: with a maximum of 3, setting 5 stores 3 and setting -2 stores 0. A value
			// that ends up unchanged raises no event.
			value = Mathf.Max( this.minimum.Value, Mathf.Min( maximum.Value, value ) );

			if( this.value != value )
			{

				if( this.eventDispatcher != null )
				{
					// Arguments are evaluated left to right, so the old value is read before the
					// assignment stores the new one.
					this.eventDispatcher.OnPropertyChanged( this.Type, this.value, this.value = value );
				}
				else
				{
					this.value = value;
				}

			}
		}

	}

	public bool SetValue( int value )
	{

		// Returns false when pushing up from the maximum or down from the minimum. Other
		// out-of-range values are still clamped and count as success.
		if( this.value < value && this.value == this.maximum )
		{
			return false;
		}

		if( value < this.value && this.value == this.minimum )
		{
			return false;
		}

		this.Value = value;

		return true;

	}

	public override bool SetValue( PropertyType property_type, int value )
	{

		if( property_type == this.Type )
		{
			return this.SetValue( value );
		}

		return false;

	}

}
