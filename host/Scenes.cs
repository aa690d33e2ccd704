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
	static partial void BuildScoreScreen(GameObject menu);      // LevelScene.cs: the main menu's end-of-level scores
	static partial void BuildLoading(string name, GameObject root); // LoadingScene.cs: a loading scene

	/// <summary>The scene being built, as Application.loadedLevelName will report it.</summary>
	public static string Building { get; private set; }

	/// <summary>
	/// The platform of this build, which the build property UnityPlatform chooses (Directory.Build.props):
	/// Android, iPhone, the web player, or a desktop player when unset.
	/// </summary>
#if UNITY_ANDROID
	public const RuntimePlatform Platform = RuntimePlatform.Android;
#elif UNITY_IPHONE
	public const RuntimePlatform Platform = RuntimePlatform.IPhonePlayer;
#elif UNITY_WEBPLAYER
	public const RuntimePlatform Platform = RuntimePlatform.WindowsWebPlayer;
#else
	public const RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
#endif

	/// <summary>Starts this build, with the build defines that the setting BUILD_DEFINES lists (e.g. THD;GOOGLE_GAMES).</summary>
	public static void Start()
	{
		Start(Platform, Environment.GetEnvironmentVariable("BUILD_DEFINES"));
	}

	/// <summary>
	/// Starts the player as a build for that platform with those defines (';' between them) makes it: the
	/// platform that the scripts see, the defines that the build script writes into jalvibexBuildInfo, and on
	/// the (Facebook) web player the Facebook bridge of its page. Then hooks the builder into the engine and
	/// loads the first scene.
	/// </summary>
	public static void Start(RuntimePlatform platform, string defines)
	{
		Application.platform = platform;
		jalvibexBuildInfo.OTHER_DEFINES = (defines ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		if (Application.isWebPlayer) FacebookBridge.Start();
		Engine.SceneBuilder = Build;
		s_Held.Clear();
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

	/// <summary>The control of that kind on the active GameObject of that name, or null.</summary>
	static T Control<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		return go != null ? go.GetComponent<T>() : null;
	}

	/// <summary>Presses the control on the active GameObject of that name, as a tap does.</summary>
	public static bool Tap(string name)
	{
		AutoSpriteControlBase control = Control<AutoSpriteControlBase>(name);
		return control != null && control.Tap();
	}

	// The buttons a finger holds down (hold), until it lifts (release), even if they went off meanwhile.
	static readonly List<UIButton> s_Held = new List<UIButton>();

	/// <summary>Puts a finger on the button of that name and keeps it there, over the frames to come.</summary>
	public static bool Hold(string name)
	{
		UIButton button = Control<UIButton>(name);
		if (button == null || !button.Hold()) return false;
		s_Held.Add(button);
		return true;
	}

	/// <summary>Lifts the finger that holds the button of that name.</summary>
	public static bool Release(string name)
	{
		UIButton button = s_Held.Find(b => b != null && b.name == name);
		if (button == null) return false;
		s_Held.Remove(button);
		button.Release();
		return true;
	}

	/// <summary>Drags the slider on the active GameObject of that name to the value (0 to 1).</summary>
	public static bool Slide(string name, float value)
	{
		UISlider slider = Control<UISlider>(name);
		return slider != null && slider.Slide(value);
	}

	/// <summary>Types the text into the text field on the active GameObject of that name.</summary>
	public static bool Type(string name, string text)
	{
		UITextField field = Control<UITextField>(name);
		if (field == null || !field.controlIsEnabled) return false;
		field.Text = text;
		return true;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	public static UIButton Button(string name, MonoBehaviour script, string method, GameObject parent = null)
	{
		return Wire(new GameObject(name), script, method, parent);
	}

	/// <summary>Makes the object a button that calls the script's method when tapped.</summary>
	public static UIButton Wire(GameObject go, MonoBehaviour script, string method, GameObject parent = null)
	{
		if (parent != null) go.transform.parent = parent.transform;
		UIButton button = go.AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		return button;
	}

	// The first scene: the persistent managers, and the button that goes on to the main menu.
	static void PreMainMenu()
	{
		Add<PreMainMenuScript>("PreMainMenu");
		Add<I18n>("Persistent").m_Language = new I18n.Language("English", "en");
		GameManager game = Add<GameManager>("GameManager");
		if (Application.isWebPlayer)
		{
			// The Facebook web player's game manager carries the Facebook friends manager and its graph.
			game.m_WebplayerIsFacebookBuild = true;
			game.gameObject.AddComponent<UPGraph>();
			game.m_FacebookManager = game.gameObject.AddComponent<FacebookFriendsManager>();
		}

		rzr_LevelLoadManager loader = Add<rzr_LevelLoadManager>("rzr_LevelLoadManager");
		loader.m_LoadingGUI = Group("LoadingGUI", loader.gameObject);
		LoadingScreen(loader.m_LoadingGUI);
		loader.gameObject.AddComponent<LoadProfiler>();
		Add<jalvibexAssetBundleManager>("jalvibexAssetBundleManager");
		Add<AndroidOBBLoaderHelper>("AndroidOBBLoaderHelper");

		scrAudioSequencer audio = Add<scrAudioSequencer>("scrAudioSequencer");
		audio.mm = audio.gameObject.AddComponent<LevelMusicManager>();
		// placeholder tracks: the menu theme and the level tracks 0-5 (0/1 levels, 2 rainbow, 5 game over)
		audio.mm.m_MenuMusic = AudioClip.Create("music_menu", 441000, 2, 44100, false, false);
		audio.mm.m_AmbientSounds = new AudioClip[6];
		for (int i = 0; i < 6; i++) audio.mm.m_AmbientSounds[i] = AudioClip.Create("music_ambient" + i, 441000, 2, 44100, false, false);
		Add<StatsManager>("StatsManager");
		Add<ControllerInputManager>("ControllerInputManager");
		Add<GooglePlayEventListener>("GooglePlayEventListener");
		MessageManager messages = Add<MessageManager>("MessageManager");
		messages.m_AnnouncementText = Add<SpriteText>("AnnouncementText", messages.gameObject);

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

	/// <summary>An empty object (under parent, when given), to hold and show or hide a group of others.</summary>
	public static GameObject Group(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// The main menu's shared popup (scrPopupDialog: title, body, yes/no/okay, two text fields and the
	/// region list), made on first use; the account, shop and leaderboard parts all call on it.
	/// </summary>
	public static scrPopupDialog Popup()
	{
		// Found by name: the hangar has a popup of its own.
		GameObject existing = GameObject.Find("PopupDialog");
		scrPopupDialog popup = existing != null ? existing.GetComponent<scrPopupDialog>() : null;
		if (popup != null) return popup;
		popup = Add<scrPopupDialog>("PopupDialog");
		GameObject dialog = popup.dialog = Group("PopupDialogWindow", popup.gameObject);
		popup.sptTitle = Add<SpriteText>("PopupTitle", dialog);
		popup.sptBody = Add<SpriteText>("PopupBody", dialog);
		popup.btnYes = Add<UIButton>("btnPopupYes", dialog);
		popup.btnNo = Add<UIButton>("btnPopupNo", dialog);
		popup.btnOkay = Add<UIButton>("btnPopupOkay", dialog);
		popup.m_TextField = Add<UITextField>("PopupTextField", dialog);
		popup.m_TextField2Title = Add<SpriteText>("PopupTextField2Title", dialog);
		popup.m_TextField2 = Add<UITextField>("PopupTextField2", dialog);
		popup.m_RegionSelectParent = Group("PopupRegionSelect", dialog);
		popup.m_RegionSelectScrollList = Add<UIScrollList>("PopupRegionList", popup.m_RegionSelectParent);
		List<GameObject> regions = new List<GameObject>();
		foreach (ServerManager.RegionName region in Enum.GetValues(typeof(ServerManager.RegionName)))
		{
			if (region == ServerManager.RegionName.NoValue || region == ServerManager.RegionName.Global) continue;
			UIListItem item = Add<UIListItem>("Region" + region, popup.m_RegionSelectScrollList.gameObject);
			item.gameObject.AddComponent<RegionItem>().m_Region = region;
			regions.Add(item.gameObject);
		}
		popup.m_RegionSelectScrollList.sceneItems = regions.ToArray();
		popup.m_FactionDialog = FactionDialog();
		dialog.SetActiveRecursively(false);
		return popup;
	}

	/// <summary>The main menu's faction dialog (FactionDialogScript), made on first use.</summary>
	public static FactionDialogScript FactionDialog()
	{
		FactionDialogScript faction = (FactionDialogScript)UnityEngine.Object.FindObjectOfType(typeof(FactionDialogScript));
		if (faction != null) return faction;
		faction = Add<FactionDialogScript>("FactionDialog");
		GameObject dialog = faction.m_Dialog = Group("FactionDialogWindow", faction.gameObject);
		faction.m_Title = Add<SpriteText>("FactionTitle", dialog);
		faction.m_ButtonsParent = Group("FactionButtons", dialog);
		faction.m_YesButton = Add<UIButton>("btnFactionYes", faction.m_ButtonsParent);
		faction.m_NoButton = Add<UIButton>("btnFactionNo", faction.m_ButtonsParent);
		faction.m_OkButton = Add<UIButton>("btnFactionOk", faction.m_ButtonsParent);
		faction.m_LoadingParent = Group("FactionLoading", dialog);
		faction.m_LoadingWheel = Add<LoadingWheelSpinner>("FactionLoadingWheel", faction.m_LoadingParent).gameObject;
		faction.m_LoadingText = Add<SpriteText>("FactionLoadingText", faction.m_LoadingParent);
		faction.m_JoiningFactionParent = Group("FactionJoining", dialog);
		faction.m_JoiningFactionBody = Add<SpriteText>("FactionJoiningBody", faction.m_JoiningFactionParent);
		faction.m_JoiningFactionName = Add<SpriteText>("FactionJoiningName", faction.m_JoiningFactionParent);
		faction.m_JoiningFactionError = Add<SpriteText>("FactionJoiningError", faction.m_JoiningFactionParent);
		faction.m_JoiningFactionPasscodeField = Add<UITextField>("FactionPasscodeField", faction.m_JoiningFactionParent);
		faction.m_CreatingFactionParent = Group("FactionCreating", dialog);
		faction.m_CreatingFactionBody = Add<SpriteText>("FactionCreatingBody", faction.m_CreatingFactionParent);
		faction.m_CreatingFactionFactionName = Add<SpriteText>("FactionCreatingName", faction.m_CreatingFactionParent);
		faction.m_FactionJoinedParent = Group("FactionJoined", dialog);
		faction.m_FactionJoinedBody = Add<SpriteText>("FactionJoinedBody", faction.m_FactionJoinedParent);
		faction.m_FactionJoinedBody2 = Add<SpriteText>("FactionJoinedBody2", faction.m_FactionJoinedParent);
		faction.m_FactionJoinedFactionName = Add<SpriteText>("FactionJoinedName", faction.m_FactionJoinedParent);
		faction.m_FactionJoinedPasscode = Add<SpriteText>("FactionJoinedPasscode", faction.m_FactionJoinedParent);
		faction.m_FactionErrorParent = Group("FactionError", dialog);
		faction.m_FactionErrorBody = Add<SpriteText>("FactionErrorBody", faction.m_FactionErrorParent);
		dialog.SetActiveRecursively(false);
		return faction;
	}

	static void MainMenuScene()
	{
		GameObject menu = Root("Menu");
		Add<MainMenuStart>("MainMenuStart");
		Add<ControllerInputManager>("ControllerInputManager");
		Add<LoadProfilerFinished>("LoadProfilerFinished");
		Popup();
		BuildMenuAccount(menu);
		BuildMenuLeaderboards(menu);
		BuildMenuScreens(menu);
		BuildScoreScreen(menu);
	}

	static void DatalogScene()
	{
		Add<AutoRemoveLoadingScreen>("AutoRemoveLoadingScreen");
		Add<ControllerInputManager>("ControllerInputManager");
		Add<LoadProfilerFinished>("LoadProfilerFinished");
		BuildDatalog(Root("Datalog"));
	}

	static void LevelScene()
	{
		Add<AutoRemoveLoadingScreen>("AutoRemoveLoadingScreen");
		Add<ControllerInputManager>("ControllerInputManager");
		Add<LoadProfilerFinished>("LoadProfilerFinished");
		BuildLevel(Building, Root("Level"));
	}

	static void LoadingScene()
	{
		BuildLoading(Building, Root("Loading"));
	}
}
