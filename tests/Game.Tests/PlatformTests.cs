using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The builds for other platforms and with other defines, each started as the host starts it.
public class PlatformTests : IDisposable
{
	readonly string m_Device = SystemInfo.deviceUniqueIdentifier;

	public void Dispose()
	{
		SystemInfo.deviceUniqueIdentifier = m_Device;
		GooglePlayBinding.StandInSignOut();
		GameCenterBinding.StandInSignOut();
		Environment.SetEnvironmentVariable("FACEBOOK_BRIDGE_URL", null);
	}

	[Fact]
	public void GoogleGamesLeaderboardsAskForASignInThatFailsCleanlyThenListTheBoardOnceSignedIn()
	{
		TestGame.DropEarlierReplies();
		string board = GooglePlayHelper.GetGooglePlayLeaderboardId(ServerManager.LeaderboardId.TotalKills);
		Assert.Equal(ServerManager.LeaderboardId.TotalKills, GooglePlayHelper.GetLeaderboardIdFromGooglePlayLeaderboard(board));
		GooglePlayBinding.StandInAddScore(board, "gp-ann", "Ann", 300);
		GooglePlayBinding.StandInAddScore(board, "gp-me", "Me", 200);
		GooglePlayBinding.StandInAddScore(board, "gp-cy", "Cy", 100);

		TestGame.StartToMainMenu(defines: "GOOGLE_GAMES");
		Leaderboards.Tap("btnLeaderboards");
		Assert.NotNull(GameObject.Find("pnlLeaderboardsGoogleGames"));
		Assert.NotNull(GameObject.Find("btnGooglePlaySignIn"));
		Assert.Null(GameObject.Find("btnGooglePlayShowAll"));

		// Nobody is signed in on this machine: the attempt fails and the sign-in button stays.
		Leaderboards.Tap("btnGooglePlaySignIn");
		Engine.Step(5);
		Assert.NotNull(GameObject.Find("btnGooglePlaySignIn"));
		UIScrollList rows = TestGame.Find<UIScrollList>("GoogleGamesHighScoresList");
		Assert.Equal(0, rows.Count);
		Assert.Empty(Engine.Exceptions);

		// Signed in (as a test does), the board is read again when the player pages to it.
		GooglePlayBinding.StandInSignIn("gp-me", "Me");
		Assert.Null(GameObject.Find("btnGooglePlaySignIn"));
		Assert.NotNull(GameObject.Find("btnGooglePlayShowAll"));
		Leaderboards.Tap("btnGoogleGamesBoardRight");
		SpriteText noResults = TestGame.Find<SpriteText>("lblGoogleGamesNoResults");
		Assert.True(TestGame.Until(() => noResults.Text == "No results found for Leaderboard [Saves]!"));
		Leaderboards.Tap("btnGoogleGamesBoardLeft");
		Assert.True(TestGame.Until(() => rows.Count == 3 && Leaderboards.WheelIsOff()));
		Assert.Equal("[#FFEF5B] Ann", Leaderboards.Row(rows, 0).m_PlayerName.Text);
		Assert.Equal("[#B5C7CC] Me", Leaderboards.Row(rows, 1).m_PlayerName.Text);
		Assert.Equal("[#F1C583] 100", Leaderboards.Row(rows, 2).m_PlayerScore.Text);

		Leaderboards.Tap("btnGoogleGamesShowLeaderboard");
		Assert.Contains("leaderboard:" + board, GooglePlayBinding.ShownScreens);
		Leaderboards.Tap("btnGooglePlayAchievements");
		Assert.Equal("achievements", GooglePlayBinding.ShownScreens[GooglePlayBinding.ShownScreens.Count - 1]);

		// The panel's back button, and Escape on it, lead back to the main menu.
		TestGame.Run("press Escape", "frames 2");
		Assert.Null(GameObject.Find("pnlLeaderboardsGoogleGames"));
		Assert.NotNull(GameObject.Find("btnPlay"));
		TestGame.Run("tap btnLeaderboards", "frames 2", "tap btnLeaderboardsGoogleGamesBack", "frames 2");
		Assert.NotNull(GameObject.Find("btnPlay"));
	}

	[Fact]
	public void IPhoneShowsGameCenterLeaderboardsOpensWebLinksInTheGameAndTheSignedInAliasIsTheDefaultName()
	{
		Leaderboards.NewDevice();
		TestGame.StartToMainMenu();
		Leaderboards.Tap("btnLeaderboards");
		Assert.Null(GameObject.Find("btnGameCenterLeaderboards"));

		GameCenterBinding.StandInSignIn("gc-1", "Gabe");
		EtceteraBinding.ShownWebPages.Clear();
		TestGame.StartToMainMenu(RuntimePlatform.IPhonePlayer);
		Leaderboards.Tap("btnOptions");
		Leaderboards.Tap("btnCredits");
		Leaderboards.Tap("btnPublisherPage");
		Assert.Equal(Constants.CRESCENT_MOON_FACEBOOK, Assert.Single(EtceteraBinding.ShownWebPages));
		Leaderboards.Tap("btnCreditsBack");
		Leaderboards.Tap("btnOptionsBack");
		Leaderboards.Tap("btnLeaderboards");
		int shown = GameCenterBinding.ShownLeaderboards.Count;
		Leaderboards.Tap("btnGameCenterLeaderboards");
		Assert.Equal(shown + 1, GameCenterBinding.ShownLeaderboards.Count);
		Assert.Equal(GameCenterLeaderboardTimeScope.AllTime, GameCenterBinding.ShownLeaderboards[shown]);
		Assert.StartsWith("page:/", Google.analytics.Logged[Google.analytics.Logged.Count - 1]);
		Assert.EndsWith("_Menu_Click_GameCenter", Google.analytics.Logged[Google.analytics.Logged.Count - 1]);

		Leaderboards.Tap("btnLeaderboardsBack");
		Leaderboards.Tap("btnLoadLeaderboards");
		Assert.Equal("Gabe", Scenes.Popup().m_TextField.Text);
	}

	[Fact]
	public void FacebookWebPlayerReadsThePlayerAndFriendsFromTheBridgeAndOffersThePlayersNameFirst()
	{
		Leaderboards.NewDevice();
		FacebookBridge.SetPlayer(new Dictionary<string, object> { { "id", "1001" }, { "name", "Ann Lee" }, { "first_name", "Ann" }, { "last_name", "Lee" } });
		FacebookBridge.SetFriends(new List<IDictionary<string, object>>
		{
			new Dictionary<string, object> { { "id", "2001" }, { "name", "Bob Ray" }, { "first_name", "Bob" }, { "last_name", "Ray" }, { "installed", true }, { "gender", "male" } },
			new Dictionary<string, object> { { "id", "2002" }, { "name", "Cat Sun" }, { "first_name", "Cat" }, { "last_name", "Sun" }, { "gender", "female" } },
		});

		// The host starts the bridge; the first scene's game manager carries the Facebook friends manager.
		TestGame.Start(RuntimePlatform.WindowsWebPlayer);
		Assert.True(GameManager.Instance.m_WebplayerIsFacebookBuild);
		FacebookFriendsManager facebook = GameManager.Instance.m_FacebookManager;
		Assert.True(TestGame.Until(() => facebook.NumFacebookFriends >= 0));

		Assert.Equal("1001", facebook.m_CurrentPlayer.m_FacebookID);
		Assert.Equal("Ann Lee", facebook.m_CurrentPlayer.m_FullName);
		Assert.Equal(2, facebook.m_FacebookFriends.Count);
		Assert.Equal(1, facebook.NumFacebookFriends);
		Assert.Equal("Bob R", facebook.GetFacebookFriend("2001").FormattedName);
		Assert.True(facebook.GetFacebookFriend("2001").IsMale);
		Assert.Equal(new List<string> { "mePlus", "me/friendsPlus" }, FacebookBridge.Commands.GetRange(FacebookBridge.Commands.Count - 2, 2));
		// The installed friend's scores are asked of the game server.
		Assert.True(TestGame.Until(() => TestGame.Server.GetRequestLog().Exists(r => r.Contains("|L2|") && r.Contains("|U|2001|"))));

		TestGame.GoToMainMenu();
		Leaderboards.Tap("btnLoadLeaderboards");
		Assert.Equal("Ann Lee", Scenes.Popup().m_TextField.Text);
	}
}

#if UNITY_ANDROID
// Only in the Android build (-p:UnityPlatform=Android), where the game's UNITY_ANDROID code is compiled.
public class AndroidBuildTests
{
	[Fact]
	public void FirstLaunchLoadsTheExpansionFilesBundlesWithProgressAndTheMenusServeAndroid()
	{
		string folder = Path.Combine(Path.GetTempPath(), "obb-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		GooglePlayDownloader.ExpansionFilePath = folder;
		int fetches = GooglePlayDownloader.FetchRequests;
		TestGame.Start();
		Engine.RunFor(2f);
		// The expansion file is not on the device yet: the game asks for it and waits.
		Assert.Equal(fetches + 1, GooglePlayDownloader.FetchRequests);
		AndroidOBBLoaderHelper progress = AndroidOBBLoaderHelper.m_Instance;

		// It arrives: every bundle, the resources one holding a skin, the datalog's damaged.
		List<object> bundles = new List<object>();
		foreach (jalvibexAssetBundle bundle in jalvibexAssetBundleInfo.ASSET_BUNDLES)
		{
			bundles.Add(bundle.m_BundleName + ".unity3d");
			bundles.Add(bundle.m_BundleIsResources ? AssetTests.Zip("DropshipSkin_Desert.mat", new byte[0]) : bundle.m_BundleName == "060_Datalog" ? new byte[] { (byte)'P', (byte)'K', 3, 4, 0 } : new byte[0]);
		}
		List<string> log = new List<string>();
		Action<LogType, string> listen = (type, message) => log.Add(message);
		Debug.LogWritten += listen;
		File.WriteAllBytes(Path.Combine(folder, "main.1.game.obb"), AssetTests.Zip(bundles.ToArray()));
		Assert.True(Engine.RunUntil(() => progress.m_Progress == 3f, 100));
		Assert.Equal(7f, progress.m_Total);
		Assert.True(Engine.RunUntil(() => progress == null, 200));
		Debug.LogWritten -= listen;
		Assert.Equal(1, PlayerPrefs.GetInt("AppHasLoadedOnce"));
		Assert.Contains("FAILURE! Asset bundle [060_Datalog] does NOT have an asset bundle!", log);
		Assert.Contains("Just finished loading an asset bundle without a callback specified! Success = [False].", log);
		Assert.Equal("DropshipSkin_Desert", jalvibexAssetBundleResources.Load("Skins/DropshipSkin_Desert", typeof(Material)).name);

		// The Moga presets popup closes on Escape or Fire; the achievements are Google Play's.
		TestGame.GoToMainMenu();
		Menu.Tap("btnOptions");
		Menu.Tap("btnControls");
		foreach (KeyCode key in new[] { KeyCode.Escape, ControllerInputManager.Instance.FireButton })
		{
			Menu.Tap("btnShowMogaDefaults");
			Assert.NotNull(GameObject.Find("MogaDefaultsPopup"));
			Engine.PressKey(key);
			Engine.Step(1);
			Assert.Null(GameObject.Find("MogaDefaultsPopup"));
			Assert.Equal("pnlControls", Menu.CurrentPanel);
		}
		Menu.Tap("btnControlsBack");
		Menu.Tap("btnOptionsBack");
		Menu.Tap("btnLeaderboards");
		Menu.Tap("btnLeaderboardAchievements");
		Assert.Equal("achievements", GooglePlayBinding.ShownScreens[GooglePlayBinding.ShownScreens.Count - 1]);
	}
}
#endif
