// Stand-in for UnityEngine.Bounds, Ray and Plane (engine geometry value types).
using System;

namespace UnityEngine
{
	/// <summary>An axis-aligned box.</summary>
	public struct Bounds
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.m_Center = center;
			this.m_Extents = size * 0.5f;
		}

		public Vector3 center { get { return this.m_Center; } }
		public Vector3 max { get { return this.m_Center + this.m_Extents; } }
	}

	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		/// <summary>The direction is normalized.</summary>
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.m_Origin = origin;
			direction.Normalize();
			this.m_Direction = direction;
		}

		public Vector3 origin { get { return this.m_Origin; } set { this.m_Origin = value; } }
		/// <summary>Normalized when set.</summary>
		public Vector3 direction { get { return this.m_Direction; } set { value.Normalize(); this.m_Direction = value; } }

		public Vector3 GetPoint(float distance) { return this.m_Origin + this.m_Direction * distance; }
	}

	public struct Plane
	{
		private Vector3 m_Normal;
		private float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			inNormal.Normalize();
			this.m_Normal = inNormal;
			this.m_Distance = -Dot(inNormal, inPoint);
		}

		public Plane(Vector3 inNormal, float d)
		{
			inNormal.Normalize();
			this.m_Normal = inNormal;
			this.m_Distance = d;
		}

		/// <summary>False when the ray runs parallel to the plane or points away from it.</summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Dot(ray.direction, this.m_Normal);
			float from_origin = -Dot(ray.origin, this.m_Normal) - this.m_Distance;
			// Any |dot| below 1e-6 counts as parallel here, while Unity's Plane.Raycast tests the
			// dot against zero with Mathf.Approximately, which only accepts values within a few
			// Mathf.Epsilon, so nearly parallel rays that miss here can still hit in Unity.
			if (Math.Abs(along) < 1e-6f)
			{
				enter = 0f;
				return false;
			}
			enter = from_origin / along;
			return enter > 0f;
		}

		private static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	}
}
