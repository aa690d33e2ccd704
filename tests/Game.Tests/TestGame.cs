extern alias server;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the host does, on fresh saves, against the game server's stand-in that
/// runs in this process on a loopback port.
/// </summary>
static class TestGame
{
	public static server::GameServer.Server Server;

	[ModuleInitializer]
	internal static void Init()
	{
		// the culture the host runs the game in
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US");
		CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
		Server = new server::GameServer.Server();
		Server.LogRequests = false;
		int port = Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", port.ToString());
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs");
	}

	/// <summary>
	/// Replies to an earlier run's requests may still be on their way from the server: they are let
	/// land (the server has answered every connection and stayed quiet a while), then dropped, as a
	/// new run of the program would never see them.
	/// </summary>
	public static void DropEarlierReplies()
	{
		Stopwatch quiet = Stopwatch.StartNew(), limit = Stopwatch.StartNew();
		while (quiet.ElapsedMilliseconds < 100 && limit.ElapsedMilliseconds < 5000)
		{
			if (Server.Serving > 0) quiet.Restart();
			Thread.Sleep(5);
		}
		lock (ServerResponseQueue.m_ServerResponses) ServerResponseQueue.m_ServerResponses.Clear();
		lock (ServerResponseQueue.m_ServerResponseErrors) ServerResponseQueue.m_ServerResponseErrors.Clear();
	}

	/// <summary>
	/// A new run of the program, as this build or as a build for that platform with those defines
	/// starts: nothing live, no saves, the first scene built.
	/// </summary>
	public static void Start(RuntimePlatform platform = Scenes.Platform, string defines = null)
	{
		DropEarlierReplies();
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Scenes.Start(platform, defines);
	}

	/// <summary>
	/// The player's name and region are on the device from an earlier, unfinished account creation,
	/// so a level starts without asking for them.
	/// </summary>
	public static void SavePlayerDetails(string name)
	{
		ServerManager.SaveUsernameLocally(name);
		ServerManager.SaveRegionLocally(ServerManager.RegionName.UK);
	}

	/// <summary>Starts the program and goes on from the first scene to the main menu.</summary>
	public static void StartToMainMenu(RuntimePlatform platform = Scenes.Platform, string defines = null)
	{
		Start(platform, defines);
		GoToMainMenu();
	}

	/// <summary>From the first scene, its button on to the main menu, which is then loaded.</summary>
	public static void GoToMainMenu()
	{
		Engine.Step(2);
		Assert.True(Scenes.Tap("btnContinue"));
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 300));
	}

	/// <summary>Runs host commands, one a line as the host reads them; the program goes on after each.</summary>
	public static void Run(params string[] commands)
	{
		foreach (string command in commands) Assert.True(Program.Run(command), command);
	}

	/// <summary>Runs frames until the condition holds, giving the server's and the bridge's threads time to answer.</summary>
	public static bool Until(Func<bool> condition, int milliseconds = 10000)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (watch.ElapsedMilliseconds < milliseconds)
		{
			if (condition()) return true;
			Engine.Step();
			Thread.Sleep(1);
		}
		return condition();
	}

	/// <summary>The component on the active GameObject of that name.</summary>
	public static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		Assert.NotNull(go);
		return go.GetComponent<T>();
	}
}
