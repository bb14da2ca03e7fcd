/*
 * Speed is stored as hundredths, so 500 reads as 5.0 when converted to float. Converting a
 * SpeedProperty to int throws instead.
 */
using UnityEngine;

public class SpeedProperty : Property
{

	public SpeedProperty( IPropertyEventDispatcher event_dispatcher, int value ) : base( PropertyType.SPEED, event_dispatcher, value )
	{

	}

	public static implicit operator int( SpeedProperty speed_property )
	{
		throw new System.NotSupportedException();
	}

	public static implicit operator float( SpeedProperty speed_property )
	{
		return (float)speed_property.Value / 100.0f;
	}

}
