/*
 * Composite of IProperty members that forwards each request to them and stops at the first one
 * that handles it. A leaf only answers for its own type, so requests reach the matching property,
 * including through nested groups. Overrides in subclasses add side effects after the base call
 * succeeds.
 */
using UnityEngine;
using System.Collections.Generic; 

public abstract class PropertyGroup : IProperty
{

	protected PropertyGroup()
	{

	}

	/// <summary>
	/// A HashSet, so the same member cannot be added twice. Its iteration order need not follow the
	/// order of AddProperty.
	/// </summary>
	public HashSet<IProperty> propertyTable { get; private set; }

	public void AddProperty( IProperty property )
	{

		if( propertyTable == null )
		{
			this.propertyTable = new HashSet<IProperty>();
		}

		if( !this.propertyTable.Add( property ) )
		{
			Debug.LogWarning( "Trying to add IProperty " + property.ToString() + " for the second time" );
		}

	}

	/// <summary>
	/// The set is created by the first AddProperty, so a group must have at least one member before
	/// Reset or any lookup runs.
	/// </summary>
	public virtual void Reset()
	{

		foreach( IProperty property in propertyTable )
		{
			property.Reset();
		}

	}

	public virtual bool GetValue( PropertyType property_type, out int value )
	{

		foreach( IProperty property in propertyTable )
		{

			if( property.GetValue( property_type, out value ) )
			{
				return true;
			}

		}

		// No member matched, so value is 0 and the result is false.
		value = 0;
		return false;

	}

	public virtual bool SetValue( PropertyType property_type, int value )
	{

		foreach( IProperty property in propertyTable )
		{

			if( property.SetValue( property_type, value ) )
			{
				return true;
			}

		}

		return false;

	}

	public virtual bool IncreaseValue( PropertyType property_type, int amount )
	{

		foreach( IProperty property in propertyTable )
		{

			if( property.IncreaseValue( property_type, amount ) )
			{
				return true;
			}

		}

		return false;

	}

	public virtual bool DecreaseValue( PropertyType property_type, int amount )
	{

		foreach( IProperty property in propertyTable )
		{

			if( property.DecreaseValue( property_type, amount ) )
			{
				return true;
			}

		}

		return false;

	}


}
