// Stand-in for UnityEngine.Rect and RectOffset (engine value types). Rect keeps exactly the engine's
// private fields m_XMin, m_YMin, m_Width, m_Height: src/ReflectionHelper.cs serializes them by name.
using System;

namespace UnityEngine
{
	public struct Rect
	{
		private float m_XMin;
		private float m_YMin;
		private float m_Width;
		private float m_Height;

		public Rect(float x, float y, float width, float height)
		{
			this.m_XMin = x;
			this.m_YMin = y;
			this.m_Width = width;
			this.m_Height = height;
		}

		public float width { get { return this.m_Width; } set { this.m_Width = value; } }
		public float height { get { return this.m_Height; } set { this.m_Height = value; } }

		/// <summary>Moves the left edge and keeps the right one.</summary>
		public float xMin { get { return this.m_XMin; } set { float old_x_max = this.xMax; this.m_XMin = value; this.m_Width = old_x_max - value; } }
		public float yMin { get { return this.m_YMin; } set { float old_y_max = this.yMax; this.m_YMin = value; this.m_Height = old_y_max - value; } }
		public float xMax { get { return this.m_XMin + this.m_Width; } set { this.m_Width = value - this.m_XMin; } }
		public float yMax { get { return this.m_YMin + this.m_Height; } set { this.m_Height = value - this.m_YMin; } }

		/// <summary>Setting it moves the minimum corner and keeps the maximum one.</summary>
		public Vector2 min { get { return new Vector2(this.xMin, this.yMin); } set { this.xMin = value.x; this.yMin = value.y; } }
		public Vector2 max { get { return new Vector2(this.xMax, this.yMax); } set { this.xMax = value.x; this.yMax = value.y; } }
		/// <summary>Setting it keeps the minimum corner.</summary>
		public Vector2 size { get { return new Vector2(this.m_Width, this.m_Height); } set { this.m_Width = value.x; this.m_Height = value.y; } }
		/// <summary>Setting it moves the rect and keeps its size.</summary>
		public Vector2 center
		{
			get { return new Vector2(this.m_XMin + this.m_Width / 2f, this.m_YMin + this.m_Height / 2f); }
			set { this.m_XMin = value.x - this.m_Width / 2f; this.m_YMin = value.y - this.m_Height / 2f; }
		}

		/// <summary>The minimum edges are inside, the maximum edges outside.</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= this.xMin && point.x < this.xMax && point.y >= this.yMin && point.y < this.yMax;
		}

		public override string ToString()
		{
			return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", this.m_XMin, this.m_YMin, this.m_Width, this.m_Height);
		}
	}

	[Serializable]
	public class RectOffset
	{
		[SerializeField] private int m_Left;
		[SerializeField] private int m_Right;

		public int left { get { return this.m_Left; } }
		public int right { get { return this.m_Right; } }
	}
}
