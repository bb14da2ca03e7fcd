// Stand-in for UnityEngine.Screen, Resolution and Cursor (the engine's display settings): values
// are kept; the display is 1920 x 1080 at 60 Hz until SetResolution changes it.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class Screen
	{
		private static Resolution current;

		static Screen()
		{
			Reset();
			StandIn.OnReset += Reset;
		}

		private static void Reset()
		{
			current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
			fullScreen = true;
		}

		public static int width { get { return current.width; } }
		public static int height { get { return current.height; } }
		public static bool fullScreen { get; set; }
		public static Resolution currentResolution { get { return current; } }

		/// <summary>The modes the display offers, smallest first.</summary>
		public static Resolution[] resolutions
		{
			get
			{
				return new[]
				{
					new Resolution { width = 1280, height = 720, refreshRate = 60 },
					new Resolution { width = 1600, height = 900, refreshRate = 60 },
					new Resolution { width = 1920, height = 1080, refreshRate = 60 },
				};
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : current.refreshRate };
			fullScreen = fullscreen;
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
