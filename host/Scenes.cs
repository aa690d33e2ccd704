using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the scenes that the code loads by name, with only the objects whose scripts that scene's
/// code looks up (the engine's scene files are not part of this tree). Fields that a scene would set
/// in the Inspector are set here, before Awake runs.
/// </summary>
public static class Scenes
{
	public const string First = "scPreMainMenu_THD";
	public const string MainMenu = "Menu_Main";

	static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>
	{
		{ First, PreMainMenu },
		{ Constants.BLANK_SCENE_NAME, BlankScene },
		{ MainMenu, MainMenuScene },
	};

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

	static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	static UIButton Button(string name, MonoBehaviour script, string method, GameObject parent = null)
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

	static void MainMenuScene()
	{
		Add<MainMenuStart>("MainMenuStart");
		Add<ControllerInputManager>("ControllerInputManager");
	}
}
