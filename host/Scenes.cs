using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the scenes that the code loads by name, with only the objects whose scripts that scene's
/// code looks up (the engine's scene files are not part of this tree). Fields that a scene would set
/// in the Inspector are set here, before Awake runs.
/// </summary>
public static partial class Scenes
{
	public const string First = "scPreMainMenu_THD";
	public const string MainMenu = "Menu_Main";

	static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>
	{
		{ First, PreMainMenu },
		{ Constants.BLANK_SCENE_NAME, BlankScene },
		{ MainMenu, MainMenuScene },
		{ "Menu_Datalog", DatalogScene },
		{ "scGameLevel_Master", LevelScene }, { "scGameLevel_Master_THD", LevelScene },
		{ "scGameLevel2_Master", LevelScene }, { "scGameLevel2_Master_THD", LevelScene },
		{ "scGameLevel3_Master", LevelScene }, { "scGameLevel3_Master_THD", LevelScene },
		{ "scGameLevel4_Master", LevelScene }, { "scGameLevel4_Master_THD", LevelScene },
		{ "LoadingScene01", LoadingScene }, { "LoadingScene02", LoadingScene }, { "LoadingScene03", LoadingScene },
		{ "LoadingScene04", LoadingScene }, { "LoadingScene05", LoadingScene }, { "LoadingScene06", LoadingScene },
	};

	// The parts of the scenes, each in its own file beside this one.
	static partial void BuildMenuAccount(GameObject menu);      // MenuAccount.cs: name/region popup, user details, news ticker
	static partial void BuildMenuLeaderboards(GameObject menu); // MenuLeaderboards.cs: leaderboards, factions, challenges screen
	static partial void BuildMenuScreens(GameObject menu);      // MenuScreens.cs: menu manager, level select, hangar, settings, controls
	static partial void BuildDatalog(GameObject root);          // MenuScreens.cs: the datalog scene
	static partial void BuildLevel(string name, GameObject root); // LevelScene.cs: a level
	static partial void BuildLoading(string name, GameObject root); // LoadingScene.cs: a loading scene

	/// <summary>The scene being built, as Application.loadedLevelName will report it.</summary>
	public static string Building { get; private set; }

	/// <summary>Hooks the builder into the engine and loads the first scene.</summary>
	public static void Start()
	{
		Engine.SceneBuilder = Build;
		Engine.Levels = new List<string>(jalvibexBuildInfo.SCENES_IN_BUILD);
		foreach (string name in s_Builders.Keys)
		{
			if (!Engine.Levels.Contains(name)) Engine.Levels.Add(name);
		}
		Engine.LoadLevel(First);
	}

	public static void Build(string name)
	{
		Action build;
		Building = name;
		if (s_Builders.TryGetValue(name, out build)) build();
		else Debug.Log("host: scene [" + name + "] has no objects here");
	}

	/// <summary>Presses the control on the active GameObject of that name, as a tap does.</summary>
	public static bool Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		AutoSpriteControlBase control = go != null ? go.GetComponent<AutoSpriteControlBase>() : null;
		return control != null && control.Tap();
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	public static UIButton Button(string name, MonoBehaviour script, string method, GameObject parent = null)
	{
		UIButton button = Add<UIButton>(name, parent);
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		return button;
	}

	// The first scene: the persistent managers, and the button that goes on to the main menu.
	static void PreMainMenu()
	{
		Add<PreMainMenuScript>("PreMainMenu");
		Add<I18n>("Persistent").m_Language = new I18n.Language("English", "en");
		Add<GameManager>("GameManager");

		rzr_LevelLoadManager loader = Add<rzr_LevelLoadManager>("rzr_LevelLoadManager");
		loader.m_LoadingGUI = new GameObject("LoadingGUI");
		loader.m_LoadingGUI.transform.parent = loader.transform;

		scrAudioSequencer audio = Add<scrAudioSequencer>("scrAudioSequencer");
		audio.mm = audio.gameObject.AddComponent<LevelMusicManager>();
		Add<StatsManager>("StatsManager");
		Add<ControllerInputManager>("ControllerInputManager");
		Add<GooglePlayEventListener>("GooglePlayEventListener");

		scrGeneralAction toMenu = Add<scrGeneralAction>("PreMainMenuContinue");
		toMenu.levelStringToLoad = MainMenu;
		Button("btnContinue", toMenu, "DoBtnPress", toMenu.gameObject);
	}

	// Between two scenes: it reports itself to the level loader.
	static void BlankScene()
	{
		Add<BlankSceneTestScript>("BlankScene");
	}

	public static GameObject Root(string name)
	{
		return new GameObject(name);
	}

	/// <summary>
	/// The main menu's panel of that name under its panel manager, made on first use, so each part
	/// of the menu can fill the panels that another part's buttons bring in.
	/// </summary>
	public static UIPanel Panel(string name)
	{
		GameObject manager = GameObject.Find("PanelManager");
		if (manager == null)
		{
			manager = Add<UIPanelManager>("PanelManager").gameObject;
		}
		Transform existing = manager.transform.Find(name);
		if (existing != null) return existing.GetComponent<UIPanel>();
		UIPanel panel = Add<UIPanel>(name, manager);
		panel.gameObject.SetActive(false);
		return panel;
	}

	static void MainMenuScene()
	{
		GameObject menu = Root("Menu");
		Add<MainMenuStart>("MainMenuStart");
		Add<ControllerInputManager>("ControllerInputManager");
		BuildMenuAccount(menu);
		BuildMenuLeaderboards(menu);
		BuildMenuScreens(menu);
	}

	static void DatalogScene()
	{
		Add<AutoRemoveLoadingScreen>("AutoRemoveLoadingScreen");
		BuildDatalog(Root("Datalog"));
	}

	static void LevelScene()
	{
		Add<AutoRemoveLoadingScreen>("AutoRemoveLoadingScreen");
		Add<ControllerInputManager>("ControllerInputManager");
		BuildLevel(Building, Root("Level"));
	}

	static void LoadingScene()
	{
		BuildLoading(Building, Root("Loading"));
	}
}
