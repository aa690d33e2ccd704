using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Shared steps of the leaderboard, faction, challenge and platform tests.</summary>
static class Leaderboards
{
	/// <summary>A device of its own, so the player's account on the shared server is this test's alone.</summary>
	public static string NewDevice()
	{
		string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
		SystemInfo.deviceUniqueIdentifier = "board-" + tag;
		TestGame.DropEarlierReplies();
		return tag;
	}

	/// <summary>The program starts again on this device, with the saves it has.</summary>
	public static void Restart()
	{
		Engine.Reset();
		TestGame.DropEarlierReplies();
		Scenes.Start();
		TestGame.GoToMainMenu();
		Engine.Step();
	}

	/// <summary>The requests this user's client sent the server, for a failure's message.</summary>
	public static string Requests(string userId)
	{
		return string.Join(" ## ", TestGame.Server.GetRequestLog().FindAll(r => r.StartsWith("H|" + userId + "|")));
	}

	public static void Tap(string name, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			Assert.True(Scenes.Tap(name), "no button to tap on " + name);
			Engine.Step();
		}
	}

	public static LeaderboardListItemContainer Row(UIScrollList list, int index)
	{
		return list.GetItem(index).gameObject.GetComponent<LeaderboardListItemContainer>();
	}

	public static bool IsMarkedAsPlayer(LeaderboardListItemContainer row)
	{
		return row.m_NormalBackground.transform.localScale == Vector3.zero && row.m_CurrentPlayerBackground.transform.localScale != Vector3.zero;
	}

	public static int Children(Component parent, string name)
	{
		int count = 0;
		foreach (Transform child in parent.transform)
		{
			if (child.name == name) count++;
		}
		return count;
	}

	public static bool WheelIsOff()
	{
		return GameObject.Find("LeaderboardLoadingWheel") == null;
	}

	/// <summary>Picks the region on the leaderboards' main page with its arrows (Global comes first).</summary>
	public static void PickRegion(ServerManager.RegionName region)
	{
		Engine.Step(3); // the picker settles on its first region two frames after it is shown
		Tap("btnLeaderboardRegionRight", (int)region);
	}

	/// <summary>The popup's region list item of that region is tapped, as a finger picks it.</summary>
	public static void PickPopupRegion(scrPopupDialog popup, ServerManager.RegionName region)
	{
		foreach (GameObject item in popup.m_RegionSelectScrollList.sceneItems)
		{
			if (item.GetComponent<RegionItem>().m_Region == region)
			{
				Assert.True(item.GetComponent<UIListItem>().Tap());
				return;
			}
		}
		Assert.Fail("no region " + region + " in the popup");
	}
}

public class LeaderboardTests : IDisposable
{
	readonly string m_Device = SystemInfo.deviceUniqueIdentifier;

	public void Dispose()
	{
		SystemInfo.deviceUniqueIdentifier = m_Device;
	}

	[Fact]
	public void NewPlayerGivesANameThenReadsTheRegionTotalsAndTheRegionsPlayersWithTheirOwnRowMarked()
	{
		string tag = Leaderboards.NewDevice();
		TestGame.Server.AddUser("lb1a" + tag, "Ann");
		TestGame.Server.AddUser("lb1b" + tag, "Bob");
		TestGame.Server.AddUser("lb1c" + tag, "Cy");
		TestGame.Server.SubmitScore("lb1a" + tag, "Kills", 300, "RE");
		TestGame.Server.SubmitScore("lb1b" + tag, "Kills", 200, "RE");
		TestGame.Server.SubmitScore("lb1c" + tag, "Kills", 100, "RE");

		TestGame.StartToMainMenu();
		string userId = GameManager.Instance.UserID;
		Assert.True(GameManager.Instance.IsNewPlayer);

		// A new player is asked for a name (and region) before anything else.
		Leaderboards.Tap("btnLoadLeaderboards");
		LoadLeaderboards gate = TestGame.Find<LoadLeaderboards>("btnLoadLeaderboards");
		scrPopupDialog popup = gate.m_PopupDialog;
		Assert.True(popup.dialog.activeInHierarchy);
		Assert.Equal("Please enter your name", popup.sptTitle.Text);
		popup.btnOkay.Tap();
		Engine.Step();
		Assert.True(popup.dialog.activeInHierarchy); // no name: the dialog stays
		popup.m_TextField.Text = "Tester";
		Leaderboards.PickPopupRegion(popup, ServerManager.RegionName.RestOfTheWorld);
		Assert.True(popup.btnOkay.Tap());
		Assert.True(TestGame.Until(() => !GameManager.Instance.IsNewPlayer), Leaderboards.Requests(userId));
		Assert.Equal("Tester", TestGame.Server.GetUser(userId).Name);
		Assert.False(popup.dialog.activeInHierarchy);
		// The new account sends the scores saved on the device (none yet); then this player scores 150.
		Assert.True(TestGame.Until(() => TestGame.Server.GetRequestLog().Exists(r => r.StartsWith("H|" + userId + "|") && r.Contains("|L1|"))));
		TestGame.Server.SubmitScore(userId, "Kills", 150, "RE");

		// Region totals: kills in the Rest of the World add up to 750, 187.5 a player.
		Leaderboards.Tap("btnLeaderboards");
		Leaderboards.PickRegion(ServerManager.RegionName.RestOfTheWorld);
		SpriteText totalKills = TestGame.Find<SpriteText>("lblTotalKillsCount");
		SpriteText killsPerPlayer = TestGame.Find<SpriteText>("lblCapitaKillsCount");
		Assert.True(TestGame.Until(() => totalKills.Text == "750" && killsPerPlayer.Text == "187.5"), totalKills.Text + " " + killsPerPlayer.Text);

		// The region's players, best first, with this player's own row marked.
		Leaderboards.Tap("btnLeaderboardsRegions");
		UIScrollList scores = TestGame.Find<UIScrollList>("RegionHighScoresList");
		Assert.True(TestGame.Until(() => scores.Count == 4 && Leaderboards.WheelIsOff()));
		Assert.Equal("[#FFEF5B] Ann", Leaderboards.Row(scores, 0).m_PlayerName.Text);
		Assert.Equal("[#FFF99B] 300", Leaderboards.Row(scores, 0).m_PlayerScore.Text);
		LeaderboardListItemContainer own = Leaderboards.Row(scores, 2);
		Assert.Equal("[#FFFFFF] Tester", own.m_PlayerName.Text);
		Assert.True(Leaderboards.IsMarkedAsPlayer(own));
		Assert.False(Leaderboards.IsMarkedAsPlayer(Leaderboards.Row(scores, 3)));

		// Paged right to the saves, where only this player's own row (the 0 sent with the new account) is.
		Leaderboards.Tap("btnRegionBoardRight");
		Assert.True(TestGame.Until(() => scores.Count == 1 && Leaderboards.WheelIsOff()));
		Assert.True(Leaderboards.IsMarkedAsPlayer(Leaderboards.Row(scores, 0)));
		Assert.Equal("[#FFFFFF] 0", Leaderboards.Row(scores, 0).m_PlayerScore.Text);
	}

	[Fact]
	public void FactionBoardsOfARegionPageLeftAndRightAndAnEmptyOneShowsNoRows()
	{
		string tag = Leaderboards.NewDevice();
		string wolves = "Wolves" + tag, hawks = "Hawks" + tag;
		TestGame.Server.AddTeam(wolves, "");
		TestGame.Server.AddTeam(hawks, "");
		TestGame.Server.SubmitScore("lb2a" + tag, "Kills", 300, "AS");
		TestGame.Server.SubmitScore("lb2b" + tag, "Kills", 200, "AS");
		TestGame.Server.SubmitScore("lb2c" + tag, "Kills", 100, "AS");
		TestGame.Server.PutUserInTeam("lb2a" + tag, wolves);
		TestGame.Server.PutUserInTeam("lb2b" + tag, wolves);
		TestGame.Server.PutUserInTeam("lb2c" + tag, hawks);

		TestGame.StartToMainMenu();
		Leaderboards.Tap("btnLeaderboards");
		Leaderboards.PickRegion(ServerManager.RegionName.Asia);
		SpriteText topFaction = TestGame.Find<SpriteText>("lblTopFactionTotalKills");
		Assert.True(TestGame.Until(() => topFaction.Text == "1. " + wolves), topFaction.Text);
		Leaderboards.Tap("btnLeaderboardsFactions");
		UIScrollList rows = TestGame.Find<UIScrollList>("FactionHighScoresList");
		Assert.True(TestGame.Until(() => rows.Count == 2 && Leaderboards.WheelIsOff()));
		Assert.Equal("[#FFEF5B] " + wolves, Leaderboards.Row(rows, 0).m_PlayerName.Text);
		Assert.Equal("[#FFF99B] 500", Leaderboards.Row(rows, 0).m_PlayerScore.Text);
		Assert.Equal("[#B5C7CC] " + hawks, Leaderboards.Row(rows, 1).m_PlayerName.Text);

		// Right: saves by faction, which nobody has.
		Leaderboards.Tap("btnFactionBoardRight");
		SpriteText noResults = TestGame.Find<SpriteText>("lblFactionNoResults");
		Assert.True(TestGame.Until(() => noResults.Text.Length > 0 && Leaderboards.WheelIsOff()));
		Assert.Equal(0, rows.Count);

		// Left again: the kills by faction come back.
		Leaderboards.Tap("btnFactionBoardLeft");
		Assert.True(TestGame.Until(() => rows.Count == 2));
		Assert.Equal(string.Empty, noResults.Text);
	}

	[Fact]
	public void ReturningPlayersTitleShowsTheirNameRankTitleAndFactionFromTheServerAndAMedalForEachTopThreeRank()
	{
		string tag = Leaderboards.NewDevice();
		TestGame.StartToMainMenu();
		string userId = GameManager.Instance.UserID;
		GameManager.Instance.CreateNewUser("Ace", ServerManager.RegionName.UK);
		Assert.True(TestGame.Until(() => TestGame.Server.GetRequestLog().Exists(r => r.StartsWith("H|" + userId + "|") && r.Contains("|L1|"))));

		// Meanwhile, on the server: the best killer and saviour of all, and in a faction.
		string titans = "Titans" + tag;
		
		TestGame.Server.SubmitScore(userId, "Kills", 1000000000, "UK");
		TestGame.Server.SubmitScore(userId, "Saves", 1000000000, "UK");
		TestGame.Server.AddTeam(titans, "");
		TestGame.Server.PutUserInTeam(userId, titans);

		Leaderboards.Restart();
		PlayerNameTitleUpdater title = TestGame.Find<PlayerNameTitleUpdater>("PlayerNameTitle");
		Util.PlayerDetails details = GameManager.Instance.m_PlayerDetails;
		int boards = Array.FindAll(ServerManager.AllLeaderboards, b => b != ServerManager.LeaderboardId.AccountUpgradedPlayerPrefs).Length;
		Assert.True(TestGame.Until(() => details.m_PlayerRanksDictionary.Count == boards &&
			details.m_FactionRankDictionary.ContainsKey(ServerManager.LeaderboardId.Saves) &&
			details.m_FactionRankDictionary[ServerManager.LeaderboardId.Saves].ContainsKey(ServerManager.AggregateType.Average)));
		Engine.Step();

		Assert.Equal("[#B2DFFF] Ace[#B2DFFF] - Elite General Bandito", title.m_PlayerNameAndTitle.Text);
		Assert.Equal("[#B2DFFF] [" + titans + "]", title.m_PlayerFaction.Text);
		Assert.Equal(1, details.GetPlayerRank(ServerManager.LeaderboardId.TotalKills));
		Assert.Equal(1, details.m_FactionRankDictionary[ServerManager.LeaderboardId.TotalKills][ServerManager.AggregateType.Sum]);

		// One medal for each board, and each faction board, where the server ranks the player first to third.
		int[] expected = new int[4];
		foreach (int rank in details.m_PlayerRanksDictionary.Values) expected[rank >= 1 && rank <= 3 ? rank : 0]++;
		foreach (var byType in details.m_FactionRankDictionary.Values)
			foreach (int rank in byType.Values) expected[rank >= 1 && rank <= 3 ? rank : 0]++;
		Assert.True(expected[1] >= 2);
		Assert.Equal(expected[1], Leaderboards.Children(title, "GoldMedal(Clone)"));
		Assert.Equal(expected[2], Leaderboards.Children(title, "SilverMedal(Clone)"));
		Assert.Equal(expected[3], Leaderboards.Children(title, "BronzeMedal(Clone)"));
	}
}
