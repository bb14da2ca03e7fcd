// Stand-in for UnityEngine.Vector3 (engine value type): the members the game's scripts use.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Holds only part of Unity's Vector3. Unlike Unity, it defines no == or != operator, so two
	/// vectors can be compared only through the exact Equals.
	/// </summary>
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			this.z = 0f;
		}

		public float sqrMagnitude { get { return this.x * this.x + this.y * this.y + this.z * this.z; } }

		public void Normalize()
		{
			float magnitude = (float)Math.Sqrt(this.sqrMagnitude);
			this = magnitude > 1e-5f ? this / magnitude : zero;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public static float Distance(Vector3 a, Vector3 b) { return (float)Math.Sqrt((a - b).sqrMagnitude); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}

		/// <summary>Turns the direction of a towards b by angle and moves the length linearly.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float length_a = (float)Math.Sqrt(a.sqrMagnitude);
			float length_b = (float)Math.Sqrt(b.sqrMagnitude);
			if (length_a < 1e-5f || length_b < 1e-5f) return Lerp(a, b, t);
			Vector3 direction_a = a / length_a;
			Vector3 direction_b = b / length_b;
			float dot = Mathf.Clamp(direction_a.x * direction_b.x + direction_a.y * direction_b.y + direction_a.z * direction_b.z, -1f, 1f);
			float angle = (float)Math.Acos(dot);
			if (angle < 1e-4f || Math.PI - angle < 1e-4f) return Lerp(a, b, t);
			float sine = (float)Math.Sin(angle);
			Vector3 direction = direction_a * ((float)Math.Sin((1f - t) * angle) / sine) + direction_b * ((float)Math.Sin(t * angle) / sine);
			return direction * (length_a + (length_b - length_a) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public override bool Equals(object other) { return other is Vector3 v && this.x.Equals(v.x) && this.y.Equals(v.y) && this.z.Equals(v.z); }
		public override int GetHashCode() { return this.x.GetHashCode() ^ (this.y.GetHashCode() << 2) ^ (this.z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", this.x, this.y, this.z); }
	}
}
