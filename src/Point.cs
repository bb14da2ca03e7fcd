/*
 * Integer grid coordinate built from ints or by rounding Unity vectors, with component-wise
 * equality and add, subtract and scale operators. The Vector3 constructor maps the ground plane by
 * taking x and z.
 */
using System;
using UnityEngine;

[Serializable]
public struct Point
{
	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public Point(Vector2 vector_2)
	{
		this.x = Mathf.RoundToInt(vector_2.x);
		this.y = Mathf.RoundToInt(vector_2.y);
	}

	public Point(Vector3 vector_3)
	{
		this.x = Mathf.RoundToInt(vector_3.x);
		// The grid's y comes from the vector's z and the height is dropped, so (1.4, 9, 2.6)
		// becomes (1, 3).
		this.y = Mathf.RoundToInt(vector_3.z);
	}

	public int x;
	public int y;

	public static readonly Point Zero = new Point(0, 0);

	/// <summary>
	/// Reduces each nonzero component to its sign, so (5, -3) becomes (1, -1) and (0, 7) becomes
	/// (0, 1), while zero stays zero.
	/// </summary>
	public void Normalize()
	{
		if (this.x != 0)
		{
			this.x /= Mathf.Abs(this.x);
		}

		if (this.y != 0)
		{
			this.y /= Mathf.Abs(this.y);
		}
	}

	public override string ToString()
	{
		return string.Empty + this.x + ", " + this.y;
	}

	public override bool Equals(System.Object obj)
	{
		if (obj == null || !(obj is Point))
		{
			return false;
		}

		Point p = (Point)obj;
		return this.x == p.x && this.y == p.y;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public static bool operator ==(Point a, Point b)
	{
		if (System.Object.ReferenceEquals(a, b))
		{
			return true;
		}

		if ((object)a == null || (object)b == null)
		{
			return false;
		}

		// Return true if the fields match:
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Point a, Point b)
	{
		if (System.Object.ReferenceEquals(a, b))
		{
			return false;
		}

		if ((object)a == null || (object)b == null)
		{
			return true;
		}
		
		return a.x != b.x || a.y != b.y;
	}

	/// <summary>
	/// Operands arrive as copies, so changing a here leaves the caller's value untouched.
	/// </summary>
	public static Point operator +(Point a, Point b)
	{
		a.x += b.x;
		a.y += b.y;
		return a;
	}

	public static Point operator -(Point a, Point b)
	{
		a.x -= b.x;
		a.y -= b.y;
		return a;
	}

	public static Point operator *(Point a, int b)
	{
		a.x *= b;
		a.y *= b;
		return a;
	}
}
