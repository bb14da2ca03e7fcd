// Stand-in for UnityEngine.Mathf (engine maths helpers): the members the game's scripts use.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		internal const float Deg2Rad = PI / 180f;
		internal const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }

		/// <summary>The smallest value; 0 for none.</summary>
		public static float Min(params float[] values)
		{
			if (values.Length == 0) return 0f;
			float result = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] < result) result = values[i];
			}
			return result;
		}

		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		/// <summary>Halves go to the even neighbour.</summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		/// <summary>1 for zero and positive values, -1 for negative ones.</summary>
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		/// <summary>t is clamped to 0..1.</summary>
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		/// <summary>The nearest power of two; a tie goes to the larger one.</summary>
		public static int ClosestPowerOfTwo(int value)
		{
			if (value <= 1) return 1;
			int lower = 1;
			while (lower * 2 <= value && lower < (1 << 30)) lower *= 2;
			if (lower == value || lower == (1 << 30)) return lower;
			int upper = lower * 2;
			return value - lower < upper - value ? lower : upper;
		}

		internal static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		internal static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
	}
}
