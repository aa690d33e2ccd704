using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's account: made by a new player from the level select's name and region popup, read
/// back from the device by a returning player, changed from the options panel.
/// </summary>
public class AccountTests
{
	/// <summary>
	/// A run of the program on a device that holds an account (user ID, name and region as the game
	/// saves them), built up to the first scene.
	/// </summary>
	internal static string StartWithStoredAccount(string userName, ServerManager.RegionName region)
	{
		string userId = "unity" + Guid.NewGuid().ToString("N");
		TestGame.DropEarlierReplies();
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetString(Constants.PLAYER_PREFS_LAST_LOGIN_USER_ID, userId);
		SecurePlayerPrefs.SetString("pplocalusername" + userId, userName);
		SecurePlayerPrefs.SetString("pplocalregion" + userId, ServerManager.GetStringFromRegionName(region));
		Scenes.Start();
		return userId;
	}

	static bool ServerGot(string userId, string command)
	{
		return TestGame.Server.GetRequestLog().Any(r => r.StartsWith("H|" + userId + "|") && r.Contains("|" + command + "|"));
	}

	[Fact]
	public void NewPlayerEntersANameAndRegionBeforeTheLevelAndTheAccountIsCreatedOnTheServer()
	{
		// A device the server has never seen.
		string device = SystemInfo.deviceUniqueIdentifier;
		SystemInfo.deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
		try
		{
			NewPlayer();
		}
		finally
		{
			SystemInfo.deviceUniqueIdentifier = device;
		}
	}

	static void NewPlayer()
	{
		TestGame.StartToMainMenu();
		GameManager game = GameManager.Instance;
		Assert.True(game.IsNewPlayer);
		Assert.True(Scenes.Tap("btnPlay"));
		Engine.Step(2);
		Assert.True(Scenes.Tap("btnLaunchLevel"));
		Engine.Step(2);
		scrPopupDialog popup = Scenes.Popup();
		Assert.True(popup.dialog.activeSelf);

		// A blank name is refused: the dialog stays and nothing is sent.
		popup.m_TextField.Text = "   ";
		Assert.True(Scenes.Tap("btnPopupOkay"));
		Engine.Step(2);
		Assert.True(popup.dialog.activeSelf);
		Assert.True(game.IsNewPlayer);
		Assert.False(ServerGot(game.UserID, "U1"));

		// The region list starts on no region; the right arrow moves to the second one, Canada.
		popup.m_TextField.Text = "Ripley";
		Assert.True(Scenes.Tap("btnRegionRight"));
		Engine.Step(1);
		Assert.True(Scenes.Tap("btnPopupOkay"));
		Engine.Step(1);
		Assert.False(popup.dialog.activeSelf, "[" + popup.sptTitle.Text + "] " + string.Join("\n", Engine.Exceptions));
		Assert.Equal("Ripley", game.UserName);
		Assert.Equal(ServerManager.RegionName.Canada, game.Region);
		Assert.Equal("Ripley", ServerManager.GetLocallyStoredUsername());
		Assert.Equal(ServerManager.RegionName.Canada, ServerManager.GetLocallyStoredRegion());
		Assert.True(rzr_LevelLoadManager.Instance.IsLoadingLevel);
		Assert.Equal("scGameLevel_Master", PlayerPrefs.GetString("LastPlayedLevel"));

		// While the level loads, the server confirms the account, then gets the scores with the region.
		Assert.True(TestGame.Until(() => !game.IsNewPlayer && ServerGot(game.UserID, "L1")));
		Assert.Equal("Ripley", TestGame.Server.GetUser(game.UserID).Name);
		Assert.Contains(TestGame.Server.GetRequestLog(), r => r.StartsWith("H|" + game.UserID + "|") && r.Contains("|L1|") && r.Contains("|CA|"));
		Assert.Same(game, GameManager.Instance);
	}

	[Fact]
	public void ReturningPlayerIsLoggedInFromTheStoredAccountAndGetsTheirScoresFromTheServer()
	{
		string userId = StartWithStoredAccount("Hicks", ServerManager.RegionName.UK);
		TestGame.Server.AddUser(userId, "Hicks");
		TestGame.Server.SubmitScore(userId, "Saves", 987654, "UK");

		GameManager game = GameManager.Instance;
		Assert.False(game.IsNewPlayer);
		Assert.Equal(userId, game.UserID);
		Assert.Equal("Hicks", game.UserName);
		Assert.Equal(ServerManager.RegionName.UK, game.Region);

		// Logged in (U3), then the ranks: the server's score for the player comes back.
		Assert.True(TestGame.Until(() => game.m_PlayerDetails.GetLeaderboardScore(ServerManager.LeaderboardId.Saves) == 987654));
		Assert.True(ServerGot(userId, "U3"));
		Assert.False(ServerGot(userId, "U1"));
		// Its rank among every player the server holds (other runs' players included).
		Assert.True(game.m_PlayerDetails.m_PlayerRanksDictionary[ServerManager.LeaderboardId.Saves] > 0);
	}

	[Fact]
	public void NameAndRegionAreChangedFromTheOptionsPanel()
	{
		string userId = StartWithStoredAccount("Hudson", ServerManager.RegionName.UK);
		TestGame.Server.AddUser(userId, "Hudson");
		TestGame.GoToMainMenu();
		GameManager game = GameManager.Instance;
		Assert.True(Scenes.Tap("btnOptions"));
		Engine.Step(2);
		ChangeUserDetailsButton details = GameObject.Find("UserDetails").GetComponent<ChangeUserDetailsButton>();
		Assert.Equal("Hudson", details.m_UsernameText.Text);
		Assert.Equal("UK", details.m_RegionText.Text);

		Assert.True(Scenes.Tap("btnUserDetails"));
		Engine.Step(2);
		scrPopupDialog popup = details.m_PopupDialog;
		Assert.Equal("Hudson", popup.EnteredTextString1);
		Assert.Equal(ServerManager.RegionName.UK, popup.SelectedRegion);
		popup.m_TextField.Text = "Bishop";
		Assert.True(Scenes.Tap("btnRegionRight"));
		Engine.Step(1);
		Assert.True(Scenes.Tap("btnPopupYes"));
		Engine.Step(1);

		Assert.False(popup.dialog.activeSelf);
		Assert.Equal("Bishop", game.UserName);
		Assert.Equal(ServerManager.RegionName.Australia, game.Region);
		Assert.Equal("Bishop", details.m_UsernameText.Text);
		Assert.Equal("Australia", details.m_RegionText.Text);
		Assert.Equal("Bishop", ServerManager.GetLocallyStoredUsername());
		Assert.Equal(ServerManager.RegionName.Australia, ServerManager.GetLocallyStoredRegion());
		Assert.True(TestGame.Until(() => TestGame.Server.GetUser(userId).Name == "Bishop" &&
		                          TestGame.Server.GetRequestLog().Any(r => r.StartsWith("H|" + userId + "|") && r.Contains("|L1|") && r.Contains("|AU|"))));
	}
}
