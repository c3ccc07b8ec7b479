// Stand-in for Unity's UnityEngine.Screen and Resolution: a stored window size and a fixed list of common resolutions.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static readonly int[,] s_Common =
		{
			{ 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1280, 1024 }, { 1366, 768 },
			{ 1440, 900 }, { 1600, 900 }, { 1680, 1050 }, { 1920, 1080 }, { 1920, 1200 }, { 2560, 1440 }
		};

		static int s_Width = 1920;
		static int s_Height = 1080;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static bool fullScreen { get; set; } = true;

		/// <summary>As in Unity: the screen's mode when full screen, else the desktop's (taken as 1920 x 1080).</summary>
		public static Resolution currentResolution
		{
			get
			{
				if (fullScreen) return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 };
				return new Resolution { width = 1920, height = 1080, refreshRate = 60 };
			}
		}

		public static Resolution[] resolutions
		{
			get
			{
				Resolution[] list = new Resolution[s_Common.GetLength(0)];
				for (int i = 0; i < list.Length; i++)
					list[i] = new Resolution { width = s_Common[i, 0], height = s_Common[i, 1], refreshRate = 60 };
				return list;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// Width and height change at once in this stub, unlike Unity, which applies the new
			// size at the end of the frame.
			s_Width = width;
			s_Height = height;
			fullScreen = fullscreen;
		}

		/// <summary>
		/// The preferred refresh rate is ignored in this stub, where every rate stays 60, unlike
		/// Unity, which asks the display for it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			SetResolution(width, height, fullscreen);
		}
	}
}
