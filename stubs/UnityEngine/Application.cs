// Stand-in for the engine's UnityEngine.Application: level loading (through Engine's scene builder),
// platform and paths (host-settable); a quit request is only recorded and no URL is opened.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		PS3 = 9,
		XBOX360 = 10,
		Android = 11,
		NaCl = 12,
		LinuxPlayer = 13,
		FlashPlayer = 15
	}

	public static class Application
	{
		internal static string s_LoadedLevelName = "";
		internal static bool s_IsLoadingLevel;

		// The platform the scripts see; the host may change it (default: a desktop player).
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return platform == RuntimePlatform.WindowsWebPlayer || platform == RuntimePlatform.OSXWebPlayer; } }

		// Data folders: settings, by default folders under the working directory.
		public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Data");
		public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");

		// The web page that hosts a web player (setting; empty outside a browser).
		public static string srcValue { get; set; } = "";

		public static bool runInBackground { get; set; }

		// Nothing is opened here.
		public static void OpenURL(string url) { }

		public static void Quit() { Engine.QuitRequested = true; }

		// ---- levels ----

		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		public static void LoadLevel(string name) { Load(name, false); }
		public static void LoadLevel(int index) { Load(LevelName(index), false); }
		public static void LoadLevelAdditive(string name) { Load(name, true); }

		static string LevelName(int index)
		{
			return index >= 0 && index < Engine.Levels.Count ? Engine.Levels[index] : null;
		}

		static void Load(string name, bool additive)
		{
			int index = name == null ? -1 : Engine.Levels.IndexOf(name);
			if (name == null || (index < 0 && Engine.Levels.Count > 0))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.RequestLoad(name, index, additive);
		}

		internal static void Reset()
		{
			s_LoadedLevelName = "";
			s_IsLoadingLevel = false;
		}
	}
}
