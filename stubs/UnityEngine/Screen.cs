// Stand-in for Unity's Screen (the engine is not here): size, dpi, safe area and orientation the host sets (Host.SetScreen).
namespace UnityEngine
{
	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class Screen
	{
		internal static int w, h;
		internal static float d;
		internal static Rect safe;

		static Screen() { Reset(); }

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static float dpi { get { return d; } }
		public static Rect safeArea { get { return safe; } }
		public static ScreenOrientation orientation { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }

		internal static void Set(int width, int height, float dpi)
		{
			w = width;
			h = height;
			d = dpi;
			// The safe area here always spans the whole screen, while Unity reports a device's
			// real insets, such as a notch.
			safe = new Rect(0, 0, width, height);
			orientation = width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
		}

		internal static void Reset()
		{
			Set(1920, 1080, 96f);
			autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
		}
	}
}
