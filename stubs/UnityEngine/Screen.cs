// Stand-in for the engine's UnityEngine.Screen: the size of the (simulated) screen, 1024x768 windowed by
// default; the host changes it with Screen.SetResolution as a player would.
namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1024, s_Height = 768;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
			fullScreen = fullscreen;
		}
	}
}
