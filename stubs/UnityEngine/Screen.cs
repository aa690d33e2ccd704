// Stand-in for the engine's UnityEngine.Screen: the size of the (simulated) screen, 1024x768 windowed by
// default; the host changes it with Screen.SetResolution as a player would. The full-screen mode is kept in
// PlayerPrefs, as the player does, so it survives a restart.
namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1024, s_Height = 768;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		const string FullScreenKey = "Screenmanager Is Fullscreen mode";

		public static bool fullScreen
		{
			get { return PlayerPrefs.GetInt(FullScreenKey, 0) == 1; }
			set { PlayerPrefs.SetInt(FullScreenKey, value ? 1 : 0); }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
			fullScreen = fullscreen;
		}
	}
}
