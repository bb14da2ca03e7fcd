/*
 * Maps Location sides to their opposites and unit offsets to sides, rejecting or returning NONE
 * for anything else.
 */
using System;
using UnityEngine;

public class LocationHelper
{
	public static Location GetOpposite(Location location)
	{
		switch (location)
		{
			case Location.TOP: return Location.BOTTOM;
			case Location.RIGHT: return Location.LEFT;
			case Location.BOTTOM: return Location.TOP;
			case Location.LEFT: return Location.RIGHT;
		}
		// Reached for NONE or any value outside the four sides.
		throw new ArgumentOutOfRangeException("location");
	}
	public static Location PointToLocation(Point coord)
	{
		if (coord.x == 0 && coord.y == 1)
		{
			return Location.TOP;
		}
		if (coord.x == 1 && coord.y == 0)
		{
			return Location.RIGHT;
		}
		if (coord.x == 0 && coord.y == -1)
		{
			return Location.BOTTOM;
		}
		if (coord.x == -1 && coord.y == 0)
		{
			return Location.LEFT;
		}
		// Diagonals, (0,0) and longer offsets all fall through to NONE.
		return Location.NONE;
	}
}
