// Stand-in for UnityEngine.Random (the engine's one global seeded random stream). The numbers differ
// from the engine's own generator; a seed gives the same sequence on every run.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random stream = new System.Random();

		public static void InitState(int seed)
		{
			stream = new System.Random(seed);
		}

		/// <summary>0..1, both ends included.</summary>
		internal static float value
		{
			get { return stream.Next(0x1000001) / (float)0x1000000; }
		}

		/// <summary>min..max, both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>min included, max excluded; min when they are equal. With min above max the result lies in (max, min].</summary>
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return (int)(min + stream.NextInt64((long)max - min));
			return (int)(min - stream.NextInt64((long)min - max));
		}

		/// <summary>A point inside or on a sphere of radius 1.</summary>
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (point.sqrMagnitude <= 1f) return point;
				}
			}
		}
	}
}
