using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main menu's leaderboard part: the leaderboard data (LeaderboardCache, LeaderboardManager), the
/// panels pnlLeaderboards (region stats and region picker), pnlLeaderboardsRegions (players by region),
/// pnlLeaderboardsFactions (factions by region), pnlLeaderboardsGoogleGames (Google Play) and pnlMissions
/// (challenges), the leaderboards' account gate (LoadLeaderboards), the faction dialog, the player's title
/// and the challenge summary. Objects the scene would hold are made here with their Inspector fields;
/// art is left out. The name popup and the faction dialog are the menu's shared ones (Scenes.Popup,
/// Scenes.FactionDialog).
/// </summary>
public static partial class Scenes
{
	/// <summary>The boards the player leaderboards page through, in order.</summary>
	static readonly ServerManager.LeaderboardId[] s_LBPlayerBoards =
	{
		ServerManager.LeaderboardId.TotalKills,
		ServerManager.LeaderboardId.Saves,
		ServerManager.LeaderboardId.Highscore,
		ServerManager.LeaderboardId.Highscore2,
		ServerManager.LeaderboardId.Highscore3,
		ServerManager.LeaderboardId.Highscore4,
	};

	static partial void BuildMenuLeaderboards(GameObject menu)
	{
		FactionDialogScript factionDialog = LBFactionDialog();
		scrPopupDialog popup = Popup();

		GameObject rowPrefab = LBLeaderboardRowPrefab();
		LeaderboardCache cache = LBLeaderboards(menu, rowPrefab, popup, factionDialog);
		LBGoogleGames(cache, rowPrefab);
		LBPlayerTitle(menu);
		LBChallenges(menu);
	}

	// ---------------- leaderboards ----------------

	static LeaderboardCache LBLeaderboards(GameObject menu, GameObject rowPrefab, scrPopupDialog popup, FactionDialogScript factionDialog)
	{
		// The data behind every leaderboard panel; MenuManager switches it on when the leaderboards open
		// (its OnEnable fetches the region totals) and off on the way back to the main menu.
		GameObject data = Group("LeaderboardCache", menu);
		data.SetActive(false);
		LeaderboardCache cache = data.AddComponent<LeaderboardCache>();
		cache.m_LoadingWheel = Group("LeaderboardLoadingWheel", menu);
		LeaderboardManager manager = data.AddComponent<LeaderboardManager>();
		manager.m_LeaderboardCache = cache;

		// The main page: totals, ranks and top factions of the chosen region, and the region picker.
		GameObject main = Panel("pnlLeaderboards").gameObject;
		manager.globalDisplay = Group("GlobalDisplay", main);
		manager.regionDisplay = Group("RegionDisplay", main);
		manager.m_TotalKillsCount = LBText("lblTotalKillsCount", main);
		manager.m_TotalSavesCount = LBText("lblTotalSavesCount", main);
		manager.m_CapitaKillsCount = LBText("lblCapitaKillsCount", main);
		manager.m_CapitaSavesCount = LBText("lblCapitaSavesCount", main);
		manager.m_TotalKillsRank = LBText("lblTotalKillsRank", main);
		manager.m_TotalSavesRank = LBText("lblTotalSavesRank", main);
		manager.m_CapitaKillsRank = LBText("lblCapitaKillsRank", main);
		manager.m_CapitaSavesRank = LBText("lblCapitaSavesRank", main);
		manager.m_TopFactionTotalKills = LBText("lblTopFactionTotalKills", main);
		manager.m_TopFactionTotalSaves = LBText("lblTopFactionTotalSaves", main);
		manager.m_TopFactionCapitaKills = LBText("lblTopFactionCapitaKills", main);
		manager.m_TopFactionCapitaSaves = LBText("lblTopFactionCapitaSaves", main);

		// One map highlight pair per region after Global, in the order of the regions.
		List<GameObject> mapOn = new List<GameObject>();
		List<GameObject> mapOff = new List<GameObject>();
		for (ServerManager.RegionName region = ServerManager.RegionName.UnitedStates; region <= ServerManager.RegionName.RestOfTheWorld; region++)
		{
			mapOn.Add(Add<PackedSprite>("MapOn" + region, main).gameObject);
			mapOff.Add(Add<PackedSprite>("MapOff" + region, main).gameObject);
		}
		manager.mapSpritesOn = mapOn.ToArray();
		manager.mapSpritesOff = mapOff.ToArray();
		manager.globalRegionSprites1 = new PackedSprite[0];
		manager.globalRegionSprites2 = new PackedSprite[0];
		manager.globalRegionSprites3 = new PackedSprite[0];
		manager.globalRegionSprites4 = new PackedSprite[0];

		GameObject regionListObject = Group("LeaderboardRegionList", main);
		UIScrollList regionList = regionListObject.AddComponent<UIScrollList>();
		List<GameObject> regionItems = new List<GameObject>();
		for (ServerManager.RegionName region = ServerManager.RegionName.Global; region <= ServerManager.RegionName.RestOfTheWorld; region++)
		{
			regionItems.Add(LBRegionItem("LeaderboardRegion" + region, region, regionListObject));
		}
		regionList.sceneItems = regionItems.ToArray();
		LeaderboardRegionScrollList regionPicker = regionListObject.AddComponent<LeaderboardRegionScrollList>();
		regionPicker.m_ScrollList = regionList;
		regionPicker.m_LeftButton = Button("btnLeaderboardRegionLeft", regionPicker, "MoveLeft", main);
		regionPicker.m_RightButton = Button("btnLeaderboardRegionRight", regionPicker, "MoveRight", main);
		manager.regionList = regionList;
		manager.m_LeaderboardRegionScrollList = regionPicker;

		Button("btnLeaderboardAchievements", manager, "ShowAchievements", main);
		ShowGameCenterLeaderboards gameCenter = Add<ShowGameCenterLeaderboards>("btnGameCenterLeaderboards", main);
		Wire(gameCenter.gameObject, gameCenter, "ShowLeaderboards");

		// Players by region: the board picker pages left and right, the region comes from the main page.
		GameObject regions = Panel("pnlLeaderboardsRegions").gameObject;
		LeaderboardRegionScoresLoader regionScores = Add<LeaderboardRegionScoresLoader>("LeaderboardRegionScores", regions);
		regionScores.m_LeaderboardRegionScrollList = regionPicker;
		regionScores.m_LeaderboardCache = cache;
		regionScores.m_LeaderboardListItemContainerPrefab = rowPrefab;
		regionScores.m_LeaderboardHighScoresScrollList = Add<UIScrollList>("RegionHighScoresList", regions);
		regionScores.m_LeaderboardIDSelectionScrollList = LBBoardPicker("RegionBoardList", regions, s_LBPlayerBoards, null);
		regionScores.m_NoResultsSpriteText = LBText("lblRegionNoResults", regions);
		regionScores.m_LeftButton = Button("btnRegionBoardLeft", regionScores, "MoveLeft", regions);
		regionScores.m_RightButton = Button("btnRegionBoardRight", regionScores, "MoveRight", regions);

		// Factions by region: team totals and averages of kills and saves.
		GameObject factions = Panel("pnlLeaderboardsFactions").gameObject;
		LeaderboardFactionScoresLoader factionScores = Add<LeaderboardFactionScoresLoader>("LeaderboardFactionScores", factions);
		factionScores.m_LeaderboardRegionScrollList = regionPicker;
		factionScores.m_LeaderboardCache = cache;
		factionScores.m_LeaderboardListItemContainerPrefab = rowPrefab;
		factionScores.m_LeaderboardHighScoresScrollList = Add<UIScrollList>("FactionHighScoresList", factions);
		factionScores.m_LeaderboardIDSelectionScrollList = LBBoardPicker("FactionBoardList", factions,
			new[] { ServerManager.LeaderboardId.TotalKills, ServerManager.LeaderboardId.Saves, ServerManager.LeaderboardId.TotalKills, ServerManager.LeaderboardId.Saves },
			new[] { ServerManager.AggregateType.Sum, ServerManager.AggregateType.Sum, ServerManager.AggregateType.Average, ServerManager.AggregateType.Average });
		factionScores.m_NoResultsSpriteText = LBText("lblFactionNoResults", factions);
		factionScores.m_LeftButton = Button("btnFactionBoardLeft", factionScores, "MoveLeft", factions);
		factionScores.m_RightButton = Button("btnFactionBoardRight", factionScores, "MoveRight", factions);

		// The leaderboards' account gate on the main menu: a new player is asked for a name first.
		// Its general action only carries the click's analytics: the leaderboards are a panel of this
		// scene (brought in by the menu), not a scene of their own, so it loads nothing.
		GameObject gate = Group("btnLoadLeaderboards", menu);
		scrGeneralAction generalAction = gate.AddComponent<scrGeneralAction>();
		generalAction.googleAnalyticsClickCategory = "Menu_Click";
		generalAction.googleAnalyticsClickLabel = "Leaderboards";
		generalAction.enabled = false;
		LoadLeaderboards loadLeaderboards = gate.AddComponent<LoadLeaderboards>();
		loadLeaderboards.m_GeneralAction = generalAction;
		loadLeaderboards.m_PopupDialog = popup;
		loadLeaderboards.m_FactionDialog = factionDialog;
		Wire(gate, loadLeaderboards, "DoBtnPress");

		return cache;
	}

	static void LBGoogleGames(LeaderboardCache cache, GameObject rowPrefab)
	{
		GameObject panel = Panel("pnlLeaderboardsGoogleGames").gameObject;

		GooglePlayHelper helper = Add<GooglePlayHelper>("GooglePlayHelper", panel);
		helper.m_SignInButton = Button("btnGooglePlaySignIn", helper, "DoSignIn", panel).gameObject;
		helper.m_SignedInButton = Button("btnGooglePlayShowAll", helper, "DoShowAllScores", panel).gameObject;
		Button("btnGooglePlayAchievements", helper, "ShowAchievements", panel);

		LeaderboardGoogleGamesScoresLoader scores = Add<LeaderboardGoogleGamesScoresLoader>("LeaderboardGoogleGamesScores", panel);
		scores.m_Collection = GooglePlayBinding.LeaderboardCollection.COLLECTION_PUBLIC;
		scores.m_TimeSpan = GooglePlayBinding.TimeSpan.TIME_SPAN_ALL_TIME;
		scores.m_LeaderboardCache = cache;
		scores.m_LeaderboardListItemContainerPrefab = rowPrefab;
		scores.m_LeaderboardHighScoresScrollList = Add<UIScrollList>("GoogleGamesHighScoresList", panel);
		scores.m_LeaderboardIDSelectionScrollList = LBBoardPicker("GoogleGamesBoardList", panel, s_LBPlayerBoards, null);
		scores.m_NoResultsSpriteText = LBText("lblGoogleGamesNoResults", panel);
		scores.m_LeftButton = Button("btnGoogleGamesBoardLeft", scores, "MoveLeft", panel);
		scores.m_RightButton = Button("btnGoogleGamesBoardRight", scores, "MoveRight", panel);
		Button("btnGoogleGamesShowLeaderboard", scores, "ShowLeaderboard", panel);
	}

	/// <summary>One row of a score list: place icons, backgrounds for others and for the player, and the texts.</summary>
	static GameObject LBLeaderboardRowPrefab()
	{
		return Engine.CreatePrefab("LeaderboardListItemContainer", delegate(GameObject row)
		{
			row.AddComponent<UIListItemContainer>();
			LeaderboardListItemContainer item = row.AddComponent<LeaderboardListItemContainer>();
			item.m_FirstSprite = Add<PackedSprite>("FirstPlace", row);
			item.m_SecondSprite = Add<PackedSprite>("SecondPlace", row);
			item.m_ThirdSprite = Add<PackedSprite>("ThirdPlace", row);
			item.m_NormalBackground = Add<PackedSprite>("NormalBackground", row);
			item.m_CurrentPlayerBackground = Add<PackedSprite>("CurrentPlayerBackground", row);
			item.m_PlayerRank = LBText("lblRank", row);
			item.m_PlayerName = LBText("lblName", row);
			item.m_PlayerScore = LBText("lblScore", row);
			item.m_PlayerTitle = LBText("lblTitle", row);
			item.m_PlayerFaction = LBText("lblFaction", row);
		});
	}

	/// <summary>A picker of boards (and aggregate types, when given) that the loaders page through.</summary>
	static UIScrollList LBBoardPicker(string name, GameObject parent, ServerManager.LeaderboardId[] boards, ServerManager.AggregateType[] aggregates)
	{
		UIScrollList list = Add<UIScrollList>(name, parent);
		List<GameObject> items = new List<GameObject>();
		for (int i = 0; i < boards.Length; i++)
		{
			string itemName = name + "_" + boards[i] + (aggregates != null ? aggregates[i].ToString() : string.Empty);
			UIListItem listItem = Add<UIListItem>(itemName, list.gameObject);
			LeaderboardItem board = listItem.gameObject.AddComponent<LeaderboardItem>();
			board.m_LeaderboardType = boards[i];
			board.m_AggregateType = aggregates != null ? aggregates[i] : ServerManager.AggregateType.Sum;
			board.m_ScrollList = list;
			items.Add(listItem.gameObject);
		}
		list.sceneItems = items.ToArray();
		return list;
	}

	static GameObject LBRegionItem(string name, ServerManager.RegionName region, GameObject parent)
	{
		UIListItem item = Add<UIListItem>(name, parent);
		item.gameObject.AddComponent<RegionItem>().m_Region = region;
		LBText("lblRegionName", item.gameObject, ServerManager.GetFullStringFromRegionName(region));
		return item.gameObject;
	}

	// ---------------- faction dialog ----------------

	/// <summary>
	/// The shared faction dialog (Scenes.FactionDialog) with its buttons wired to the dialog's handlers
	/// and its fixed texts. The buttons sit on the dialog itself: the dialog switches the frame behind
	/// them (m_ButtonsParent) off while it loads and then shows or hides each button on its own.
	/// </summary>
	static FactionDialogScript LBFactionDialog()
	{
		FactionDialogScript faction = FactionDialog();
		LBWire(faction.m_YesButton, faction, "YesButtonPressed");
		LBWire(faction.m_NoButton, faction, "NoButtonPressed");
		LBWire(faction.m_OkButton, faction, "OkButtonPressed");
		faction.m_JoiningFactionBody.Text = "This faction has a passcode. Enter it to join:";
		faction.m_JoiningFactionError.Text = "Incorrect passcode. Please try again.";
		faction.m_CreatingFactionBody.Text = "This faction does not exist yet. Create it?";
		faction.m_FactionJoinedBody.Text = "You are now a member of";
		faction.m_FactionJoinedBody2.Text = "Share this passcode with your friends:";
		return faction;
	}

	static void LBWire(UIButton button, FactionDialogScript faction, string method)
	{
		button.transform.parent = faction.m_Dialog.transform;
		button.scriptWithMethodToInvoke = faction;
		button.methodToInvoke = method;
	}

	// ---------------- player title ----------------

	static void LBPlayerTitle(GameObject menu)
	{
		PlayerNameTitleUpdater title = Add<PlayerNameTitleUpdater>("PlayerNameTitle", menu);
		title.m_PlayerNameAndTitle = LBText("lblPlayerNameAndTitle", title.gameObject);
		title.m_PlayerFaction = LBText("lblPlayerFaction", title.gameObject);
		title.m_PlayerBonuses = LBText("lblPlayerBonuses", title.gameObject);
		title.m_GoldMedalPrefab = Engine.CreatePrefab("GoldMedal", delegate(GameObject medal) { medal.AddComponent<PackedSprite>(); });
		title.m_SilverMedalPrefab = Engine.CreatePrefab("SilverMedal", delegate(GameObject medal) { medal.AddComponent<PackedSprite>(); });
		title.m_BronzeMedalPrefab = Engine.CreatePrefab("BronzeMedal", delegate(GameObject medal) { medal.AddComponent<PackedSprite>(); });
		title.m_StartingPositionFactionText = new Vector3(0f, -8f, 0f);
		title.m_StartingPositionPlayerMedals = new Vector3(0f, -16f, 0f);
		title.m_StartingPositionFactionMedals = new Vector3(0f, -24f, 0f);
	}

	// ---------------- challenges ----------------

	static void LBChallenges(GameObject menu)
	{
		// The three current challenges on the main menu, each with its done mark and its reward.
		ChallengeManager challenges = Add<ChallengeManager>("ChallengeManager", menu);
		challenges.bVisual = true;
		for (int i = 1; i <= 3; i++)
		{
			SpriteText description = LBText("Challenge" + i + "Desc", challenges.gameObject);
			Add<UIStateToggleBtn>("Challenge" + i + "Check", description.gameObject).controlIsEnabled = false;
			LBText("ChallengeReward", description.gameObject);
		}

		// The missions screen: the current challenges with their progress, and the list of all of them.
		GameObject missions = Panel("pnlMissions").gameObject;
		for (int i = 0; i < 3; i++)
		{
			ChellangeRetriever current = LBText("lblMissionCurrent" + (i + 1), missions).gameObject.AddComponent<ChellangeRetriever>();
			current.index = i;
			current.manager = challenges;
		}
		ChallengesLoader loader = Add<ChallengesLoader>("ChallengesLoader", missions);
		loader.challengeMgr = challenges;
		loader.m_ChallengesScrollList = Add<UIScrollList>("ChallengesScrollList", missions);
		loader.m_ChallengeListItemContainerPrefab = Engine.CreatePrefab("ChallengeItemContainer", delegate(GameObject row)
		{
			row.AddComponent<UIListItemContainer>();
			ChallengeItemContainer item = row.AddComponent<ChallengeItemContainer>();
			item.m_ChallengeId = LBText("lblChallengeId", row);
			item.m_ChallengeName = LBText("lblChallengeName", row);
			item.m_CompleteBtn = Add<UIStateToggleBtn>("ChallengeComplete", row);
			item.incompleteChallengeTextColour = new Color(0.36f, 0.81f, 1f);
			item.incompleteSelectedChallengeTextColour = Color.white;
			item.completeChallengeTextColour = new Color(1f, 0.92f, 0.2f);
		});
		Button("btnEraseChallengeProgress", challenges, "EraseProgress", missions);
	}

	// ---------------- helpers ----------------

	static SpriteText LBText(string name, GameObject parent, string text = "")
	{
		SpriteText label = Add<SpriteText>(name, parent);
		label.Text = text;
		return label;
	}
}
