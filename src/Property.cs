/*
 * A single integer value tagged with a PropertyType, with an optional dispatcher notified on each
 * real change. The typed methods only act when asked for this property's own type and return false
 * otherwise. That lets PropertyGroup route a request to the one matching member.
 */
using UnityEngine;

public class Property : IProperty
{

	protected IPropertyEventDispatcher eventDispatcher;
	protected int value;

	protected int initialValue;

	public Property( PropertyType property_type, IPropertyEventDispatcher event_dispatcher, int value = 0 )
	{
		this.Type = property_type;
		this.eventDispatcher = event_dispatcher;
		this.initialValue = value;

		// Reset writes the field directly, so the starting value raises no event.
		this.Reset();
	}

	public PropertyType Type { get; private set; }

	public virtual int Value
	{

		get{ return value; }
		set
		{

			if( this.value != value )
			{

				if( this.eventDispatcher != null )
				{
					// The current value is passed as the original before the inline assignment
					// replaces it.
					this.eventDispatcher.OnPropertyChanged( this.Type, this.value, this.value = value );
				}
				else
				{
					this.value = value;
				}

			}
		}

	}


	public virtual void Reset()
	{

		// An initial value that GameManager holds for this type overrides the constructor value.
		if( !GameManager.Instance.TryGetPropertyInitialValue( this.Type, out this.value ) )
		{
			this.value = this.initialValue;
		}

	}

	public virtual bool SetValue( PropertyType property_type, int value )
	{

		if( property_type == this.Type )
		{
			this.Value = value;
			return true;
		}

		return false;

	}

	public bool GetValue( PropertyType property_type, out int value )
	{

		if( property_type == this.Type )
		{
			value = this.Value;
			return true;
		}

		value = 0;
		return false;

	}

	public bool IncreaseValue( PropertyType property_type, int amount )
	{

		// Goes through SetValue, so a CappedProperty clamps the sum. Example: health 2 of maximum
		// 3 plus 2 gives 3 and true; health already at 3 plus 2 returns false.
		return this.SetValue( property_type, this.Value + amount );

	}

	public bool DecreaseValue( PropertyType property_type, int amount )
	{

		return this.SetValue( property_type, this.Value - amount );

	}

	/// <summary>
	/// Reads the raw field, bypassing any Value override.
	/// </summary>
	public static implicit operator int( Property property ) { return property.value; }

}
