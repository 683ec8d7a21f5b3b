// Stand-in for Unity's Screen (not Unity): a 1080x1920 portrait phone screen.
namespace UnityEngine
{
	public struct Resolution
	{
		public int height { get; set; }
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		AutoRotation = 5
	}

	public static class Screen
	{
		const int NativeWidth = 1080, NativeHeight = 1920;
		static int s_Width = NativeWidth, s_Height = NativeHeight;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static Resolution currentResolution { get { return new Resolution { height = NativeHeight }; } }
		public static int sleepTimeout { get; set; } = -2;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

		/// <summary>
		/// The fullscreen argument is ignored here, unlike Unity.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}

		internal static void Reset()
		{
			s_Width = NativeWidth; s_Height = NativeHeight;
			sleepTimeout = -2;
			orientation = ScreenOrientation.Portrait;
		}
	}
}
