using UnityEngine;
using Xunit;

/// <summary>Presses and readings shared by the menu tests.</summary>
static class Menu
{
	/// <summary>Taps the control and runs the frame in which its method is invoked.</summary>
	public static void Tap(string name)
	{
		// The message names the control, so a failed tap is reported at once rather than showing
		// up later as a wrong panel.
		Assert.True(Scenes.Tap(name), "no active control to tap: " + name);
		Engine.Step(1);
	}

	public static string Text(string name)
	{
		// GameObject.Find only returns active objects, so this throws if the label is hidden,
		// missing or has no SpriteText.
		return GameObject.Find(name).GetComponent<SpriteText>().Text;
	}

	public static string CurrentPanel
	{
		// Null while no panel is current, which the tests treat as the main menu with no screen
		// open.
		get { return UIPanelManager.instance.CurrentPanel == null ? null : UIPanelManager.instance.CurrentPanel.name; }
	}

	/// <summary>A press and release of a key on the connected Moga controller.</summary>
	public static void MogaPress(int mogaKey)
	{
		// The key is down for one frame and up the next, so the game sees a whole press; without
		// the release step the key would stay held for the steps that follow.
		MogaInput.StandInSetKeycode(mogaKey, 1);
		Engine.Step(1);
		MogaInput.StandInSetKeycode(mogaKey, 0);
		Engine.Step(1);
	}

	/// <summary>The program starts again on the saves the last run left (no saves deleted).</summary>
	public static void RestartToMainMenu()
	{
		// The engine is quit and reset before the scenes start again, and no saves are cleared, so
		// the next run reads what this one stored.
		Engine.Quit();
		Engine.Reset();
		Scenes.Start();
		TestGame.GoToMainMenu();
		Engine.Step(1);
	}
}

public class MenuScreenTests
{
	[Fact]
	public void MenuButtonsSwitchScreensAndTheControllerPressesTheChosenButton()
	{
		TestGame.StartToMainMenu();
		ControllerButtonChoiceManager chooser = TestGame.Find<ControllerButtonChoiceManager>("ControllerButtonChoiceManager");

		Menu.Tap("btnOptions");
		Assert.Equal("pnlOptions", Menu.CurrentPanel);
		Assert.Equal(ControllerButtonChoiceManager.ScreenOption.Settings, chooser.m_CurrentScreen);
		Assert.Null(GameObject.Find("Camera3D"));
		Assert.NotNull(GameObject.Find("Frame"));

		// Escape presses the screen's back button
		Engine.PressKey(KeyCode.Escape);
		Engine.Step(2);
		Assert.Null(Menu.CurrentPanel);
		Assert.Equal(ControllerButtonChoiceManager.ScreenOption.MainMenu, chooser.m_CurrentScreen);
		Assert.NotNull(GameObject.Find("Camera3D"));
		Assert.NotNull(GameObject.Find("btnPlay"));

		Menu.Tap("btnHangar");
		Assert.Equal("pnlHangar", Menu.CurrentPanel);
		Assert.Equal(ControllerButtonChoiceManager.ScreenOption.Upgrades, chooser.m_CurrentScreen);
		Menu.Tap("btnHangarBack");
		Assert.Null(Menu.CurrentPanel);

		Menu.Tap("btnLeaderboards");
		Assert.Equal("pnlLeaderboards", Menu.CurrentPanel);
		Menu.Tap("btnMissions");
		Assert.Equal("pnlMissions", Menu.CurrentPanel);
		Assert.Equal(ControllerButtonChoiceManager.ScreenOption.Missions, chooser.m_CurrentScreen);
		Menu.Tap("btnMissionsBack");
		Menu.Tap("btnLeaderboardsBack");
		Assert.Null(Menu.CurrentPanel);

		// the score screen swaps the camera sets
		TestGame.Find<MenuManager>("MenuManager").ActivateScoreScreen();
		Assert.NotNull(GameObject.Find("ScoreScreenCamera"));
		Assert.Null(GameObject.Find("MainMenuCamera"));
		Assert.Equal(ControllerButtonChoiceManager.ScreenOption.ScoreScreen, chooser.m_CurrentScreen);
		Menu.Tap("btnScoreScreenBack");
		Assert.NotNull(GameObject.Find("MainMenuCamera"));

		// With a controller: the first move shows the initial choice (Play), the next moves on,
		// and confirm presses the chosen button.
		MogaInput.StandInConnect(MogaInput.Controller.Pocket);
		// The finally block disconnects the controller even if an assert fails, so no later test
		// starts with one connected.
		try
		{
			Menu.MogaPress(22);
			Assert.Equal(UIButton.CONTROL_STATE.OVER, TestGame.Find<UIButton>("btnPlay").controlState);
			Menu.MogaPress(22);
			Assert.Equal(UIButton.CONTROL_STATE.OVER, TestGame.Find<UIButton>("btnHangar").controlState);
			Assert.Equal(UIButton.CONTROL_STATE.NORMAL, TestGame.Find<UIButton>("btnPlay").controlState);
			Menu.MogaPress(96);
			Assert.Equal("pnlHangar", Menu.CurrentPanel);
		}
		finally
		{
			MogaInput.StandInConnect(MogaInput.Controller.None);
		}
	}
}

public class LevelSelectTests
{
	/// <summary>
	/// The count is written as a Saves leaderboard entry passed to UpdateLeaderboard with true. The
	/// level select reads this count: with 9 saves, day 2 shows 1 missing, so it needs 10; with 10
	/// saves, day 3 shows 15 missing, so it needs 25.
	/// </summary>
	static void SetSaves(int saves)
	{
		LeaderboardEntry entry = new LeaderboardEntry();
		entry.userName = "Ace";
		entry.leaderboard = ServerManager.LeaderboardId.Saves;
		entry.ScoreInt = saves;
		entry.segment1 = ServerManager.GetStringFromRegionName(ServerManager.RegionName.Australia);
		GameManager.Instance.m_PlayerDetails.UpdateLeaderboard(entry, true);
	}

	[Fact]
	public void ADayUnlocksAtItsSavesWhileALockedOneTellsHowManyAreMissingAndDoesNotStart()
	{
		TestGame.StartToMainMenu();
		TestGame.SavePlayerDetails("Pilot");
		SetSaves(9);
		Menu.Tap("btnPlay");
		Assert.Equal("pnlPlayAndroid", Menu.CurrentPanel);

		Menu.Tap("btnLevelDay2");
		Assert.Equal("DAY 2\nSave 1 humans to unlock", Menu.Text("LevelName"));
		Assert.NotNull(GameObject.Find("LevelLocked"));
		Menu.Tap("btnLaunchLevel");
		// The extra frames give a blocked launch time to start loading, so the asserts below show
		// that it really did not.
		Engine.Step(3);
		Assert.False(rzr_LevelLoadManager.Instance.IsLoadingLevel);
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);

		// ten saves unlock day 2, while day 3 wants twenty-five
		Menu.Tap("btnLevelSelectBack");
		SetSaves(10);
		Menu.Tap("btnPlay");
		Menu.Tap("btnLevelDay3");
		Assert.Equal("DAY 3\nSave 15 humans to unlock", Menu.Text("LevelName"));
		Menu.Tap("btnLevelDay2");
		Assert.Equal("DAY 2", Menu.Text("LevelName"));
		Assert.Null(GameObject.Find("LevelLocked"));
		Menu.Tap("btnLaunchLevel");
		Assert.True(rzr_LevelLoadManager.Instance.IsLoadingLevel);
		Assert.Equal("scGameLevel2_Master", PlayerPrefs.GetString("LastPlayedLevel"));
		Assert.Equal((int)Util.GameLevel.Day2, PlayerPrefs.GetInt("LastPlayedGameLevel"));
	}
}
