/*
 * Rounds up to a power of two: 5 gives closest 4, doubled to 8.
 */
using UnityEngine;

public class MathHelper
{
	public static int CeilToPowerOfTwo(int value)
	{
		int p = Mathf.ClosestPowerOfTwo(value);
		if (p < value)
		{
			return p << 1;
		}
		else
		{
			return p;
		}
	}
}
