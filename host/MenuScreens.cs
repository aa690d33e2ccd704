/*
 * Builds the main menu and the datalog scene in code and gives their scripts the Inspector values
 * they need. Each builder makes plain GameObjects through shared helpers, adds the game's
 * components, and wires EZGUI controls to a script and a method name. BuildMenuScreens creates the
 * MenuManager and the ControllerButtonChoiceManager first and hands both to the Ms* builders.
 * Those builders fill the manager's panels and the chooser's per-screen arrays, and the order of
 * each array is the order the controller moves through. Hangar list entries wait in one store that
 * HostSwitchOffChildren switches off, and MedalPackButton supplies the integer argument that a
 * shop call needs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main menu's own screens (menu manager, controller navigation, level select, hangar shop,
/// settings, controls, audio) and the datalog scene, with the Inspector values their scripts need.
/// Art is left out: sprites, labels and models are plain objects.
/// </summary>
public static partial class Scenes
{
	// ---------------------------------------------------------------- main menu

	static partial void BuildMenuScreens(GameObject menu)
	{
		// Backgrounds and the 3D main menu scene, swapped by MenuManager.
		GameObject frame = Group("Frame", menu);
		// its background art, twice the size on wide screens
		frame.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		// The swapper is given only a resource path, so no texture is assigned to the material
		// made just above.
		frame.AddComponent<HDTextureSwapper>().textureName = "Textures/MenuFrame";
		// Starts hidden, so none of the frame shows before MenuManager first changes screens.
		frame.SetActive(false);
		GameObject camera3D = Group("Camera3D", menu);
		GameObject menuDropship = Group("MainMenuDropship", camera3D);
		Camera mainCamera = Add<Camera>("MainMenuCamera", menu);
		Camera scoreCamera = Add<Camera>("ScoreScreenCamera", menu);
		// Starts off, and the ScoreScreenButtons group made under it further down stays hidden
		// with it, because a deactivated parent hides its children.
		scoreCamera.gameObject.SetActive(false);

		MenuManager manager = Add<MenuManager>("MenuManager");
		ControllerButtonChoiceManager chooser = Add<ControllerButtonChoiceManager>("ControllerButtonChoiceManager");
		// MenuManager reaches controller navigation through this reference. The chooser has to
		// exist before the panels and the Ms* builders below, because they fill its arrays.
		manager.m_ControllerManager = chooser;
		manager.frame = frame;
		manager.camera3D = camera3D;
		// Each view gets a one-element array because the manager takes a set of cameras per view
		// and each view here has a single camera.
		manager.mainMenuCameras = new Camera[] { mainCamera };
		manager.scoreScreenCameras = new Camera[] { scoreCamera };
		manager.appIdForRating = string.Empty;

		// Every panel must exist before pnlManager is looked up, because that lookup goes through
		// the parent of pnlOptions.
		manager.pnlPlay = Panel("pnlPlay");
		manager.pnlPlayAndroid = Panel("pnlPlayAndroid");
		manager.pnlOptions = Panel("pnlOptions");
		manager.pnlHangar = Panel("pnlHangar");
		manager.pnlLeaderboards = Panel("pnlLeaderboards");
		manager.pnlLeaderboardsGoogleGames = Panel("pnlLeaderboardsGoogleGames");
		manager.pnlCredits = Panel("pnlCredits");
		manager.pnlLeaderboardsFactions = Panel("pnlLeaderboardsFactions");
		manager.pnlLeaderboardsRegions = Panel("pnlLeaderboardsRegions");
		manager.pnlMissions = Panel("pnlMissions");
		manager.pnlControls = Panel("pnlControls");
		// The manager is taken from the parent of pnlOptions, so Panel has to place panels under
		// an object that carries a UIPanelManager. If it does not, this returns null and the cache
		// search below throws on .gameObject.
		manager.pnlManager = manager.pnlOptions.transform.parent.GetComponent<UIPanelManager>();

		// The leaderboard cache belongs to the leaderboard screens; a bare one stands in when they
		// have none.
		manager.leaderboardCache = MsFindInChildren<LeaderboardCache>(menu, manager.pnlManager.gameObject);
		// A bare cache is made only when neither search finds one. Its object is switched off
		// before the component is added, so Unity does not run that component's Awake while the
		// object stays inactive.
		if (manager.leaderboardCache == null)
		{
			GameObject cache = Group("LeaderboardCache", menu);
			cache.SetActive(false);
			manager.leaderboardCache = cache.AddComponent<LeaderboardCache>();
		}

		// Main menu buttons (the controller moves left/right over them; the third one is Play).
		GameObject mainButtons = Group("MainMenuButtons", menu);
		manager.mainMenuParents = new GameObject[] { mainButtons };
		// This is a scene-loading action, not a MenuManager method, so the Datalog button leaves
		// the menu for the Menu_Datalog scene.
		scrGeneralAction toDatalog = Add<scrGeneralAction>("DatalogLoader", mainButtons);
		toDatalog.levelStringToLoad = "Menu_Datalog";
		// Array order is the left-to-right order the controller moves through.
		chooser.m_MainMenuButtons = new UIButton[]
		{
			Button("btnLeaderboards", manager, "ActivateLeaderboards", mainButtons),
			Button("btnOptions", manager, "ActivateOptions", mainButtons),
			Button("btnPlay", manager, "ActivatePlay", mainButtons),
			Button("btnHangar", manager, "ActivateHangar", mainButtons),
			Button("btnDatalog", toDatalog, "DoBtnPress", mainButtons),
		};
		// Indexes into the array above, where 0 is Leaderboards, 1 is Options and 2 is Play, so
		// the controller starts on Play.
		chooser.m_InitialButtonMainMenu = 2;

		// Score screen (brought in by ScoreManager after a level): its own camera set, and a way back.
		GameObject scoreButtons = Group("ScoreScreenButtons", scoreCamera.gameObject);
		// The back button is both the named back field and the only member of the score screen's
		// list, so navigation and the back action use the same object.
		chooser.m_ScoreScreenBackButton = Button("btnScoreScreenBack", manager, "ActivateMainMenu", scoreButtons);
		chooser.m_ScoreScreenButtons = new UIButton[] { chooser.m_ScoreScreenBackButton };

		// Leaderboard screens: only the buttons that switch menu screens are made here.
		GameObject lb = manager.pnlLeaderboards.gameObject;
		// The return values are dropped. None of these three buttons is handed to the chooser,
		// whose main leaderboard list is left empty below.
		Button("btnLeaderboardsFactions", manager, "ActivateLeaderboardsFactions", lb);
		Button("btnLeaderboardsRegions", manager, "ActivateLeaderboardsRegions", lb);
		Button("btnMissions", manager, "ActivateMissions", lb);
		UIButton leaderboardsBack = Button("btnLeaderboardsBack", manager, "ActivateMainMenu", lb);
		// The Google Games build brings in its own leaderboard panel instead, with its own way back.
		UIButton googleGamesBack = Button("btnLeaderboardsGoogleGamesBack", manager, "ActivateMainMenu", manager.pnlLeaderboardsGoogleGames.gameObject);
		// Both back buttons are made in every build. The flag only picks which one the controller
		// treats as the leaderboards back button.
		chooser.m_LeaderboardsMainBackButton = Util.IsGoogleGamesBuild ? googleGamesBack : leaderboardsBack;
		// An empty array rather than null, so code that walks it finds nothing to select.
		chooser.m_LeaderboardsMainButtons = new ControllerButtonChoiceManager.EZGUIButton[0];
		// The three sub-screens go back to the leaderboards' main page through
		// ShowLeaderboardsMain, not to the main menu.
		chooser.m_LeaderboardsFactionsBackButton = Button("btnLeaderboardsFactionsBack", manager, "ShowLeaderboardsMain", manager.pnlLeaderboardsFactions.gameObject);
		chooser.m_LeaderboardsRegionsBackButton = Button("btnLeaderboardsRegionsBack", manager, "ShowLeaderboardsMain", manager.pnlLeaderboardsRegions.gameObject);
		chooser.m_MissionsBackButton = Button("btnMissionsBack", manager, "ShowLeaderboardsMain", manager.pnlMissions.gameObject);

		// Each builder writes its own set of chooser and manager fields, and none reads a field
		// that another one sets. MsHangar also needs the menu dropship made at the top.
		MsAudio(menu);
		MsLevelSelect(manager, chooser);
		MsOptions(menu, manager, chooser);
		MsControls(manager, chooser);
		MsHangar(menu, manager, chooser, menuDropship);
	}

	// Sound effects of the menu (the music player is the persistent scrAudioSequencer).
	static void MsAudio(GameObject menu)
	{
		scrAudioMute sfx = Add<scrAudioMute>("SfxPlayer", menu);
		// Both regular sources are children of the SfxPlayer object, like the special source
		// below.
		sfx.sources = new AudioSource[] { Add<AudioSource>("SfxSource1", sfx.gameObject), Add<AudioSource>("SfxSource2", sfx.gameObject) };
		sfx.special = Add<AudioSource>("SfxSpecial", sfx.gameObject);
		// 88200 samples at 44100 Hz on one channel make a two-second clip. No sample data is
		// written to it here.
		sfx.clips = new AudioClip[] { AudioClip.Create("menu_blip", 88200, 1, 44100, false, false) };
		// Holds one volume per clip and is kept the same length as clips.
		sfx.volumes = new float[] { 1f };
		// With only one clip, a random pick can only land on index 0.
		sfx.alwaysPlayRandom = true;
		// Switched off for every source, including the special one below, so none of them sounds
		// on its own when the scene loads.
		foreach (AudioSource source in sfx.sources)
		{
			source.playOnAwake = false;
		}
		sfx.special.playOnAwake = false;
	}

	// Level select: four level buttons forwarding to the one launcher that starts the level.
	static void MsLevelSelect(MenuManager manager, ControllerButtonChoiceManager chooser)
	{
		GameObject panel = manager.pnlPlayAndroid.gameObject;
		// This launcher is the one that actually loads a level. The four per-level launchers below
		// only point at it through realLauncher.
		StartGameLauncher launcher = Add<StartGameLauncher>("StartGameLauncher", panel);
		// Starts on Day 1, so its scene, display name and level value match entry 0 of the
		// per-level arrays below.
		launcher.levelStringToLoad = "scGameLevel_Master";
		launcher.levelNameString = "Day 1";
		launcher.m_GameLevel = Util.GameLevel.Day1;
		// The level starts unlocked, which is why lockedGraphic is switched off a few lines down.
		launcher.unlocked = true;
		launcher.m_PopupDialogScript = Popup();
		launcher.m_FactionDialogScript = FactionDialog();
		launcher.lockedGraphic = Group("LevelLocked", panel);
		launcher.unlockedGraphic = Group("LevelUnlocked", panel);
		// Four tags, one per level, in the same order as levelImages and the button arrays below.
		launcher.levelNameTags = new string[] { "LEVEL_NAME_DAY1", "LEVEL_NAME_DAY2", "LEVEL_NAME_DAY3", "LEVEL_NAME_SPECIAL" };
		launcher.levelImages = new GameObject[4];
		// Image names count from 1, so indices 0 to 3 give LevelImage1 to LevelImage4.
		for (int i = 0; i < 4; i++)
		{
			launcher.levelImages[i] = Group("LevelImage" + (i + 1), panel);
		}
		launcher.labelName = Add<SpriteText>("LevelName", panel);
		launcher.labelUnlock = Add<SpriteText>("LevelUnlockMessage", panel);
		launcher.lockedGraphic.SetActive(false);

		// These are parallel arrays of four, where entry i of each describes one level. The loop
		// bound of 4 has to match their length.
		string[] scenesToLoad = { "scGameLevel_Master", "scGameLevel2_Master", "scGameLevel3_Master", "scGameLevel4_Master" };
		string[] buttonNames = { "btnLevelDay1", "btnLevelDay2", "btnLevelDay3", "btnLevelSpecial" };
		string[] levelNames = { "Day 1", "Day 2", "Day 3", "Special" };
		chooser.m_LevelSelectionButtons = new UIButton[4];
		for (int i = 0; i < 4; i++)
		{
			StartGameLauncher level = Add<StartGameLauncher>(buttonNames[i], panel);
			level.realLauncher = launcher;
			// The level value is the loop index cast to the enum, so level i gets the GameLevel
			// whose number is i.
			level.m_GameLevel = (Util.GameLevel)i;
			level.levelStringToLoad = scenesToLoad[i];
			level.levelNameString = levelNames[i];
			// Each level launcher gets its own child named Selected as its lockedGraphic.
			level.lockedGraphic = Group("Selected", level.gameObject);
			// Wire hooks the level's own object to SelectLevel. The UIButton it returns is stored
			// at index i of the controller's level list.
			chooser.m_LevelSelectionButtons[i] = Wire(level.gameObject, level, "SelectLevel");
		}
		// Launching calls DoBtnPress on the real launcher, never on a per-level one.
		chooser.m_LevelSelectLaunchButton = Button("btnLaunchLevel", launcher, "DoBtnPress", panel);
		chooser.m_BackButtonLevelSelect = Button("btnLevelSelectBack", manager, "ActivateMainMenu", panel);
	}

	// Options: volume and sensitivity sliders, on/off settings, full screen, quality, credits.
	static void MsOptions(GameObject menu, MenuManager manager, ControllerButtonChoiceManager chooser)
	{
		GameObject panel = manager.pnlOptions.gameObject;

		// Made under the menu root rather than the options panel, and shared by the two quality
		// buttons below.
		scrQualitySelector quality = QualitySelector("QualitySelector", menu);

		// One scrVolumeSlideControl owns all three sliders, and each slider calls its own method
		// on it.
		scrVolumeSlideControl volume = Add<scrVolumeSlideControl>("VolumeControl", panel);
		volume.music = MsSlider("sliderMusic", volume, "VolumeChangedMusic", panel);
		volume.sfx = MsSlider("sliderSfx", volume, "VolumeChangedSfx", panel);
		volume.sensitivity = MsSlider("sliderSensitivity", volume, "SensitivityChanged", panel);

		// List order is the controller's order on the settings screen: music, sfx, the three
		// preference toggles, full screen, low and high quality, controls, then credits. The
		// sensitivity slider is not in the list.
		List<ControllerButtonChoiceManager.EZGUIButton> settings = new List<ControllerButtonChoiceManager.EZGUIButton>();
		settings.Add(MsChoice(volume.music));
		settings.Add(MsChoice(volume.sfx));
		// Each preference toggle keeps its state under the given key through scrGenericToggle,
		// here bgmMute, sfxMute and isLeftHanded.
		settings.Add(MsChoice(MsPrefToggle("toggleMusicMute", "bgmMute", panel)));
		settings.Add(MsChoice(MsPrefToggle("toggleSfxMute", "sfxMute", panel)));
		settings.Add(MsChoice(MsPrefToggle("toggleLeftHanded", "isLeftHanded", panel)));

		UIStateToggleBtn fullScreen = MsToggle("toggleFullScreen", panel);
		// The toggle and the script point at each other. The toggle calls DoToggle on the script,
		// and the script holds the toggle in m_ToggleButton.
		FullScreenToggleButton fullScreenScript = fullScreen.gameObject.AddComponent<FullScreenToggleButton>();
		fullScreenScript.m_ToggleButton = fullScreen;
		fullScreen.scriptWithMethodToInvoke = fullScreenScript;
		fullScreen.methodToInvoke = "DoToggle";
		settings.Add(MsChoice(fullScreen));

		settings.Add(MsChoice(Button("btnQualityLow", quality, "DoLowQuality", panel)));
		settings.Add(MsChoice(Button("btnQualityHigh", quality, "DoHighQuality", panel)));
		settings.Add(MsChoice(Button("btnControls", manager, "ActivateControls", panel)));
		settings.Add(MsChoice(Button("btnCredits", manager, "ActivateCredits", panel)));
		chooser.m_SettingsEZGUIButtons = settings.ToArray();
		// Index 1 of the settings list is the sfx slider, so the controller starts there rather
		// than on music.
		chooser.m_InitialButtonSettings = 1;
		chooser.m_SettingsBackButton = Button("btnOptionsBack", manager, "ActivateMainMenu", panel);
		// Credits goes back to Options, not to the main menu.
		chooser.m_CreditsBackButton = Button("btnCreditsBack", manager, "ActivateOptions", manager.pnlCredits.gameObject);
		// The credits' web links, to the developer's and the publisher's pages.
		MsLink("btnDeveloperPage", Constants.BLOWFISH_FACEBOOK, manager.pnlCredits.gameObject);
		MsLink("btnPublisherPage", Constants.CRESCENT_MOON_FACEBOOK, manager.pnlCredits.gameObject);
	}

	/// <summary>
	/// Each link is its own scrGoUrl holding one address. Pressing its object calls DoButtonPress
	/// on that same component.
	/// </summary>
	static void MsLink(string name, string url, GameObject parent)
	{
		scrGoUrl link = Add<scrGoUrl>(name, parent);
		link.wwwUrl = url;
		Wire(link.gameObject, link, "DoButtonPress");
	}

	// Controls: each action rebound to the next key pressed, presets, and the Moga presets popup.
	static void MsControls(MenuManager manager, ControllerButtonChoiceManager chooser)
	{
		GameObject panel = manager.pnlControls.gameObject;
		// The config panel is given the same chooser the menu uses, so both work through one
		// navigation object.
		ControllerInputConfigPanel config = Add<ControllerInputConfigPanel>("ControllerInputConfigPanel", panel);
		config.m_ButtonChoiceManager = chooser;
		// The press-any-key popup holds its prompt text and its cancel button as children.
		config.m_PressAnyKeyPopup = Group("PressAnyKeyPopup", panel);
		config.m_SetAnyKeySpritetext = Add<SpriteText>("PressAnyKeyText", config.m_PressAnyKeyPopup);
		Button("btnCancelSetKey", config, "CancelSetKey", config.m_PressAnyKeyPopup);
		config.m_MogaDefaultsPopupParent = Group("MogaDefaultsPopup", panel);

		List<UIButton> buttons = new List<UIButton>();
		// Order matters twice here. Each name builds a method name as Edit plus name plus Button
		// (Fire gives EditFireButton), and the labels are picked out by index just below, from 0
		// for Fire to 9 for Redeemer.
		string[] actions = { "Fire", "Reload", "NextWeapon", "PrevWeapon", "MoveUp", "MoveDown", "MoveLeft", "MoveRight", "Hellfire", "Redeemer" };
		SpriteText[] labels = new SpriteText[actions.Length];
		for (int i = 0; i < actions.Length; i++)
		{
			labels[i] = Add<SpriteText>("lbl" + actions[i] + "Binding", panel);
			// The method name is concatenated, so every action in the list needs a matching
			// Edit…Button method on ControllerInputConfigPanel.
			buttons.Add(Button("btnEdit" + actions[i], config, "Edit" + actions[i] + "Button", panel));
		}
		config.m_FireKeybindingLabel = labels[0];
		config.m_ReloadKeybindingLabel = labels[1];
		config.m_NextWeaponKeybindingLabel = labels[2];
		config.m_PrevWeaponKeybindingLabel = labels[3];
		config.m_MoveUpKeybindingLabel = labels[4];
		config.m_MoveDownKeybindingLabel = labels[5];
		config.m_MoveLeftKeybindingLabel = labels[6];
		config.m_MoveRightKeybindingLabel = labels[7];
		config.m_HellfireKeybindingLabel = labels[8];
		config.m_RedeemerKeybindingLabel = labels[9];

		// The ten edit buttons plus these three make the 13 entries the controller moves through.
		// The three buttons inside the presets popup are not in that list.
		buttons.Add(Button("btnCenterJoysticks", config, "CenterJoysticks", panel));
		buttons.Add(Button("btnStandardDefaults", config, "StandardDefaults", panel));
		buttons.Add(Button("btnShowMogaDefaults", config, "ShowMogaButtonsPopup", panel));
		// These live under the presets popup's parent, so they show and hide with it.
		Button("btnMogaProDefaults", config, "MogaProDefaults", config.m_MogaDefaultsPopupParent);
		Button("btnMogaPocketDefaults", config, "MogaPocketDefaults", config.m_MogaDefaultsPopupParent);
		Button("btnHideMogaDefaults", config, "HideMogaButtonsPopup", config.m_MogaDefaultsPopupParent);
		chooser.m_ControllerInputPopupButtons = buttons.ToArray();
		chooser.m_ControllerInputBackButton = Button("btnControlsBack", manager, "ActivateOptions", panel);
	}

	// ---------------------------------------------------------------- hangar shop

	static void MsHangar(GameObject menu, MenuManager manager, ControllerButtonChoiceManager chooser, GameObject menuDropship)
	{
		GameObject panel = manager.pnlHangar.gameObject;
		InGameSupervisor supervisor = Add<InGameSupervisor>("InGameSupervisor", menu);

		// One popup serves the shop, every upgrade, skin and model entry, and the controller's
		// popup buttons.
		scrPopupDialog popup = MsPopup("HangarPopup", panel);
		// The list entries, awake from the scene's load like a scene's list items, then switched
		// off until a page lists them.
		GameObject store = Group("HangarListItems", null);

		ShopManager shop = Add<ShopManager>("ShopManager", panel);
		shop.m_Money = Add<SpriteText>("HangarMoney", panel);
		shop.m_Medals = Add<SpriteText>("HangarMedals", panel);
		shop.m_InGameSupervisor = supervisor;
		shop.m_PopupDialog = popup;
		shop.mainMenuLevel = MainMenu;
		shop.m_LoadingWheel = Group("HangarLoadingWheel", panel);
		// The loading wheel starts hidden.
		shop.m_LoadingWheel.SetActive(false);
		shop.m_BackButton = Button("btnHangarBack", null, "Back", panel);

		// MsShopPanel gives each page its type, heading tag and empty item slots. The entries are
		// filled in further down.
		ShopPanels weapons = MsShopPanel("ShopPanelWeapons", ShopManager.ShopPanelsEnum.Weapons, "WEAPON_UPGRADES_HEADING", shop, manager, panel);
		ShopPanels dropship = MsShopPanel("ShopPanelDropship", ShopManager.ShopPanelsEnum.Dropship, "DROPSHIP_UPGRADES_HEADING", shop, manager, panel);
		ShopPanels extras = MsShopPanel("ShopPanelExtras", ShopManager.ShopPanelsEnum.Extras, "EXTRA_UPGRADES_HEADING", shop, manager, panel);
		shop.m_ShopPanels = new ShopPanels[] { weapons, dropship, extras };

		// The hangar opens on the weapons page. menuDropship is what MenuManager receives as
		// hangarGameObjectToDisable.
		manager.hangarDefaultPanel = weapons;
		manager.hangarGameObjectToDisable = menuDropship;

		GameObject tabs = Group("HangarTabs", panel);
		// Each tab calls ChangePanel on its own page.
		chooser.m_HangarBottomRowButtons = new UIButton[]
		{
			Button("btnHangarWeapons", weapons, "ChangePanel", tabs),
			Button("btnHangarDropship", dropship, "ChangePanel", tabs),
			Button("btnHangarExtras", extras, "ChangePanel", tabs),
		};
		chooser.m_HangarBackButton = shop.m_BackButton;
		// The popup's three buttons in yes, no, okay order.
		chooser.m_HangarPopupButtons = new UIButton[] { popup.btnYes, popup.btnNo, popup.btnOkay };
		// These are the scroll lists MsShopPanel made, so the pages have to be built before this
		// point.
		chooser.m_HangarWeaponsScrollList = weapons.m_UpgradesScrollList;
		chooser.m_HangarDropshipScrollList = dropship.m_UpgradesScrollList;
		chooser.m_HangarExtrasScrollList = extras.m_UpgradesScrollList;

		// Weapons: one page per weapon; the mortar and the launchers list an ammo pack first.
		InGameSupervisor.UpgradableObjects[] weaponTypes =
		{
			InGameSupervisor.UpgradableObjects.AutoCannon, InGameSupervisor.UpgradableObjects.Bofors,
			InGameSupervisor.UpgradableObjects.Mortar, InGameSupervisor.UpgradableObjects.GrenadeLauncher,
			InGameSupervisor.UpgradableObjects.RocketLauncher, InGameSupervisor.UpgradableObjects.RailGun,
		};
		// Parallel to weaponTypes, giving an upgrade count and an ammo tag per weapon. Mortar
		// (index 2) gets one ammo entry plus 4 upgrades, 5 entries in all. AutoCannon has no ammo
		// tag and gets 3.
		int[] upgradeCounts = { 3, 3, 4, 3, 3, 3 };
		string[] ammoTags = { null, null, "MORTAR_SHELLS", "GRENADES", "ROCKETS", "RAILGUN_BOLTS" };
		List<UIListItemContainer> selection = new List<UIListItemContainer>();
		// Six pages, one per weapon, copied into the six numbered slots after the loop.
		UIListItemContainer[][] pages = new UIListItemContainer[6][];
		for (int w = 0; w < weaponTypes.Length; w++)
		{
			// Category entries are added in weaponTypes order, so category w and page w describe
			// the same weapon.
			selection.Add(MsCategory(weaponTypes[w], weapons, store));
			List<UIListItemContainer> items = new List<UIListItemContainer>();
			if (ammoTags[w] != null)
			{
				// The name comes from the enum's ToString, such as MortarAmmo. Only the ammo entry
				// carries the 2500 cost, and it is listed first.
				items.Add(MsUpgrade(weaponTypes[w] + "Ammo", weaponTypes[w], true, ammoTags[w], 2500, shop, popup, store));
			}
			for (int u = 0; u < upgradeCounts[w]; u++)
			{
				// Upgrades are numbered from 0, so Mortar gets MortarUpgrade0 to MortarUpgrade3,
				// each passed a cost of 0.
				items.Add(MsUpgrade(weaponTypes[w] + "Upgrade" + u, weaponTypes[w], false, null, 0, shop, popup, store));
			}
			pages[w] = items.ToArray();
		}
		weapons.m_UpgradableObjectSelectionButtons = selection.ToArray();
		weapons.m_UpgradeButtons1 = pages[0];
		weapons.m_UpgradeButtons2 = pages[1];
		weapons.m_UpgradeButtons3 = pages[2];
		weapons.m_UpgradeButtons4 = pages[3];
		weapons.m_UpgradeButtons5 = pages[4];
		weapons.m_UpgradeButtons6 = pages[5];

		// Dropship: radar (4 upgrades) and shields (2).
		dropship.m_UpgradableObjectSelectionButtons = new UIListItemContainer[]
		{
			MsCategory(InGameSupervisor.UpgradableObjects.Radar, dropship, store),
			MsCategory(InGameSupervisor.UpgradableObjects.Shields, dropship, store),
		};
		// Radar fills slot 1 with four entries and Shields fills slot 2 with two, matching the
		// order of the category entries above.
		dropship.m_UpgradeButtons1 = new UIListItemContainer[4];
		for (int u = 0; u < 4; u++)
		{
			dropship.m_UpgradeButtons1[u] = MsUpgrade("RadarUpgrade" + u, InGameSupervisor.UpgradableObjects.Radar, false, null, 0, shop, popup, store);
		}
		dropship.m_UpgradeButtons2 = new UIListItemContainer[2];
		for (int u = 0; u < 2; u++)
		{
			dropship.m_UpgradeButtons2[u] = MsUpgrade("ShieldsUpgrade" + u, InGameSupervisor.UpgradableObjects.Shields, false, null, 0, shop, popup, store);
		}

		// Extras: skins (with the hangar dropship and hazmat models showing them), the girl
		// models, medal packs, medal conversion and the social rewards.
		MaterialLoader dropshipModel = MsSkinModel("HangarDropshipModel", Util.SkinCategory.DropshipSkin, panel);
		MaterialLoader hazmatModel = MsSkinModel("HangarHazmatModel", Util.SkinCategory.HazmatSkin, panel);
		// Dropship skins go in slot 2 and hazmat skins in slot 1. Every skin entry of either list
		// gets both models in m_MaterialsToUpdateImmediately.
		extras.m_UpgradeButtons2 = MsSkins(Util.SkinCategory.DropshipSkin, new MaterialLoader[] { dropshipModel, hazmatModel }, shop, popup, store);
		extras.m_UpgradeButtons1 = MsSkins(Util.SkinCategory.HazmatSkin, new MaterialLoader[] { dropshipModel, hazmatModel }, shop, popup, store);
		extras.m_UpgradeButtons3 = MsGirls(shop, popup, store);
		extras.m_UpgradeButtons4 = new UIListItemContainer[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject buy;
			// MsListItem names these itemMedalPack1 with a child btnMedalPack1. The names count
			// from 1, while the value passed to the shop is i and counts from 0.
			extras.m_UpgradeButtons4[i] = MsListItem("MedalPack" + (i + 1), store, out buy);
			UIButton buyButton = buy.AddComponent<UIButton>();
			// The action script sits on a child of the control, and the control's UIButton calls
			// Buy on it by name. The cast fetches the script back to give it the shop and the pack
			// index.
			buyButton.scriptWithMethodToInvoke = Add<MedalPackButton>("MedalPackAction" + (i + 1), buy);
			((MedalPackButton)buyButton.scriptWithMethodToInvoke).Set(shop, i);
			buyButton.methodToInvoke = "Buy";
		}
		extras.m_UpgradeButtons5 = new UIListItemContainer[3];
		// Unlike the packs, the value handed to the shop is the medal count itself (1, 5 or 10),
		// and it also names the entry, as in ConvertMedals5.
		int[] conversions = { 1, 5, 10 };
		for (int i = 0; i < 3; i++)
		{
			GameObject convert;
			extras.m_UpgradeButtons5[i] = MsListItem("ConvertMedals" + conversions[i], store, out convert);
			UIButton convertButton = convert.AddComponent<UIButton>();
			convertButton.scriptWithMethodToInvoke = Add<MedalPackButton>("ConvertAction" + conversions[i], convert);
			((MedalPackButton)convertButton.scriptWithMethodToInvoke).Set(shop, conversions[i]);
			convertButton.methodToInvoke = "Convert";
		}
		// Five category entries come first, then four social entries, nine in all. The social
		// entries carry a target and the shop instead of a page.
		extras.m_UpgradableObjectSelectionButtons = new UIListItemContainer[]
		{
			MsCategory(InGameSupervisor.UpgradableObjects.DropshipSkins, extras, store),
			MsCategory(InGameSupervisor.UpgradableObjects.HazmatSkins, extras, store),
			MsCategory(InGameSupervisor.UpgradableObjects.HumanChickModels, extras, store),
			MsCategory(InGameSupervisor.UpgradableObjects.IAP, extras, store),
			MsCategory(InGameSupervisor.UpgradableObjects.ConvertMedals, extras, store),
			MsSocial(FacebookTwitterButton.SocialTarget.DeveloperFacebook, shop, store),
			MsSocial(FacebookTwitterButton.SocialTarget.DeveloperTwitter, shop, store),
			MsSocial(FacebookTwitterButton.SocialTarget.PublisherFacebook, shop, store),
			MsSocial(FacebookTwitterButton.SocialTarget.PublisherTwitter, shop, store),
		};
		// Added after every entry exists, because its Awake switches off only the children present
		// when it runs.
		store.AddComponent<HostSwitchOffChildren>();
	}

	static ShopPanels MsShopPanel(string name, ShopManager.ShopPanelsEnum type, string menuTextTag, ShopManager shop, MenuManager manager, GameObject parent)
	{
		ShopPanels page = Add<ShopPanels>(name, parent);
		page.m_ShopManager = shop;
		page.m_PanelType = type;
		page.menuTextTag = menuTextTag;
		page.m_MenuManager = manager;
		page.m_UpgradesHeading = Add<SpriteText>(name + "Heading", page.gameObject);
		page.m_UpgradesScrollList = Add<UIScrollList>(name + "List", page.gameObject);
		page.textBack = Group(name + "TextBack", page.gameObject);
		// One shared empty array fills all six slots, so unused slots are empty rather than null.
		// Callers assign new arrays to the slots, since this one has no room.
		UIListItemContainer[] none = new UIListItemContainer[0];
		page.m_UpgradeButtons1 = none;
		page.m_UpgradeButtons2 = none;
		page.m_UpgradeButtons3 = none;
		page.m_UpgradeButtons4 = none;
		page.m_UpgradeButtons5 = none;
		page.m_UpgradeButtons6 = none;
		return page;
	}

	// A list entry (kept in the store until a page lists it) whose first child holds the control.
	static UIListItemContainer MsListItem(string name, GameObject store, out GameObject control)
	{
		// Entries are named item plus name and their control btn plus name, for example itemRadar
		// and btnRadar.
		UIListItemContainer item = Add<UIListItemContainer>("item" + name, store);
		control = Group("btn" + name, item.gameObject);
		return item;
	}

	static UIListItemContainer MsCategory(InGameSupervisor.UpgradableObjects type, ShopPanels page, GameObject parent)
	{
		GameObject control;
		UIListItemContainer item = MsListItem(type.ToString(), parent, out control);
		// The category entry stores its UpgradableObjects value and its page, and a click calls
		// OnClick on it.
		HangarChangeWeapon category = control.AddComponent<HangarChangeWeapon>();
		category.m_Type = type;
		category.m_ShopPanel = page;
		Wire(control, category, "OnClick");
		return item;
	}

	static UIListItemContainer MsSocial(FacebookTwitterButton.SocialTarget target, ShopManager shop, GameObject parent)
	{
		GameObject control;
		UIListItemContainer item = MsListItem(target.ToString(), parent, out control);
		FacebookTwitterButton social = control.AddComponent<FacebookTwitterButton>();
		social.m_SocialTarget = target;
		social.m_ShopManager = shop;
		Wire(control, social, "OnClick");
		return item;
	}

	static UIListItemContainer MsUpgrade(string name, InGameSupervisor.UpgradableObjects type, bool ammo, string ammoTag, int ammoCost, ShopManager shop, scrPopupDialog popup, GameObject parent)
	{
		GameObject control;
		UIListItemContainer item = MsListItem(name, parent, out control);
		UpgradeButton upgrade = control.AddComponent<UpgradeButton>();
		upgrade.m_Type = type;
		upgrade.m_BuyAmmo = ammo;
		// Fixed for every entry: no special ammo and 10 rounds per ammo purchase.
		upgrade.m_SpecialAmmo = false;
		upgrade.m_AmountOfAmmo = 10;
		// Only ammo entries set the suffix tag. Other entries keep whatever default the component
		// has.
		if (ammoTag != null)
		{
			upgrade.m_AmmoSuffixTag = ammoTag;
		}
		upgrade.cost = ammoCost;
		// Each upgrade gets new pip prefabs of its own for its on and off states.
		upgrade.m_UpgradeOn = MsPip("UpgradePipOn");
		upgrade.m_UpgradeOff = MsPip("UpgradePipOff");
		upgrade.m_SpriteTextEffect = Add<SpriteText>(name + "Effect", control);
		upgrade.m_SpriteTextName = Add<SpriteText>(name + "Name", control);
		upgrade.costString = Add<SpriteText>(name + "Cost", control);
		upgrade.m_ShopManager = shop;
		upgrade.m_PopupDialog = popup;
		Wire(control, upgrade, "Upgrade");
		return item;
	}

	static UIListItemContainer[] MsSkins(Util.SkinCategory category, MaterialLoader[] models, ShopManager shop, scrPopupDialog popup, GameObject parent)
	{
		// Counts the SkinType values. The casts below treat 0 to count−1 as those values, so the
		// enum's values have to run from 0 without gaps.
		int count = System.Enum.GetValues(typeof(Util.SkinType)).Length;
		UIListItemContainer[] items = new UIListItemContainer[count];
		SkinsButton[] skins = new SkinsButton[count];
		for (int i = 0; i < count; i++)
		{
			GameObject control;
			// The same category_type pattern, such as DropshipSkin plus an underscore plus the
			// type, names the materials MsSkinModel registers.
			string name = category + "_" + (Util.SkinType)i;
			items[i] = MsListItem(name, parent, out control);
			SkinsButton skin = control.AddComponent<SkinsButton>();
			skin.m_SkinCategory = category;
			skin.m_SkinType = (Util.SkinType)i;
			skin.m_ShopManager = shop;
			skin.m_PopupDialog = popup;
			skin.m_SkinTitle = Add<SpriteText>(name + "Title", control);
			skin.m_SkinSubheading = Add<SpriteText>(name + "Subheading", control);
			skin.m_SkinCost = Add<SpriteText>(name + "Cost", control);
			skin.m_MaterialsToUpdateImmediately = models;
			Wire(control, skin, "OnClick");
			skins[i] = skin;
		}
		// A second pass, run once every button exists, gives each skin button all the other
		// buttons of its category. With three skins, each one holds two others.
		foreach (SkinsButton skin in skins)
		{
			// Copies the full array and then removes the button itself, so a button never lists
			// itself.
			List<SkinsButton> others = new List<SkinsButton>(skins);
			others.Remove(skin);
			skin.m_OtherSkinsButtons = others.ToArray();
		}
		return items;
	}

	static UIListItemContainer[] MsGirls(ShopManager shop, scrPopupDialog popup, GameObject parent)
	{
		// The two model types. The cross-links after the loop assume exactly these two.
		GirlModelPurchaseButton.ModelType[] types = { GirlModelPurchaseButton.ModelType.BikiniGirl, GirlModelPurchaseButton.ModelType.Cheerleader };
		UIListItemContainer[] items = new UIListItemContainer[types.Length];
		GirlModelPurchaseButton[] girls = new GirlModelPurchaseButton[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			GameObject control;
			string name = types[i].ToString();
			items[i] = MsListItem(name, parent, out control);
			GirlModelPurchaseButton girl = control.AddComponent<GirlModelPurchaseButton>();
			girl.m_ModelType = types[i];
			girl.m_ShopManager = shop;
			girl.m_PopupDialog = popup;
			girl.m_SkinTitle = Add<SpriteText>(name + "Title", control);
			girl.m_SkinSubheading = Add<SpriteText>(name + "Subheading", control);
			girl.m_SkinCost = Add<SpriteText>(name + "Cost", control);
			Wire(control, girl, "OnClick");
			girls[i] = girl;
		}
		// The indices are fixed. A third type would be missing from these links and get no list of
		// its own.
		girls[0].m_OtherGirlButtons = new GirlModelPurchaseButton[] { girls[1] };
		girls[1].m_OtherGirlButtons = new GirlModelPurchaseButton[] { girls[0] };
		return items;
	}

	// A hangar model whose first material is the chosen skin, one placeholder material per skin.
	static MaterialLoader MsSkinModel(string name, Util.SkinCategory category, GameObject parent)
	{
		GameObject model = Group(name, parent);
		MeshRenderer renderer = model.AddComponent<MeshRenderer>();
		// One material slot, matching the m_MaterialIndex of 0 set below.
		renderer.sharedMaterials = new Material[1];
		int count = System.Enum.GetValues(typeof(Util.SkinType)).Length;
		string[] paths = new string[count];
		for (int i = 0; i < count; i++)
		{
			paths[i] = category + "_" + (Util.SkinType)i;
			// When a skin material is not found under Skins/, a Diffuse material named after the
			// path is registered there in its place.
			if (Resources.Load("Skins/" + paths[i], typeof(Material)) == null)
			{
				Material skin = new Material(Shader.Find("Diffuse"));
				skin.name = paths[i];
				Resources.Register("Skins/" + paths[i], skin);
			}
		}
		MaterialLoader loader = model.AddComponent<MaterialLoader>();
		// The Skins/ prefix is kept on the loader, while the paths hold only the category_type
		// names.
		loader.m_URL = "Skins/";
		loader.m_SkinCategory = category;
		MaterialData data = new MaterialData();
		data.m_MaterialIndex = 0;
		data.m_MaterialsToLoad = paths;
		loader.m_MaterialData = new MaterialData[] { data };
		// Empty, so Android gets no separate material list.
		loader.m_AndroidMaterialDataOverride = new MaterialData[0];
		return loader;
	}

	static PackedSprite MsPip(string name)
	{
		// Engine.CreatePrefab runs the callback that adds the PackedSprite, and the method returns
		// that prefab's component.
		GameObject prefab = Engine.CreatePrefab(name, go => go.AddComponent<PackedSprite>());
		return prefab.GetComponent<PackedSprite>();
	}

	/// <summary>A yes/no/okay popup with its (hidden) text fields and region list.</summary>
	static scrPopupDialog MsPopup(string name, GameObject parent)
	{
		// The popup component sits on the outer object, and every visible part lives under dialog.
		scrPopupDialog popup = Add<scrPopupDialog>(name, parent);
		GameObject dialog = Group(name + "Dialog", popup.gameObject);
		popup.dialog = dialog;
		popup.sptTitle = Add<SpriteText>(name + "Title", dialog);
		popup.sptBody = Add<SpriteText>(name + "Body", dialog);
		popup.btnYes = Add<UIButton>(name + "Yes", dialog);
		popup.btnNo = Add<UIButton>(name + "No", dialog);
		popup.btnOkay = Add<UIButton>(name + "Okay", dialog);
		popup.m_TextField = Add<UITextField>(name + "TextField1", dialog);
		popup.m_TextField2Title = Add<SpriteText>(name + "TextField2Title", dialog);
		popup.m_TextField2 = Add<UITextField>(name + "TextField2", dialog);
		popup.m_RegionSelectParent = Group(name + "Regions", dialog);
		popup.m_RegionSelectScrollList = Add<UIScrollList>(name + "RegionList", popup.m_RegionSelectParent);
		// The dialog is hidden only after all its parts exist, so it and everything under it start
		// off.
		dialog.SetActive(false);
		return popup;
	}

	// ---------------------------------------------------------------- datalog

	static partial void BuildDatalog(GameObject root)
	{
		// the datalog shows its models on the project's "weapon" layer (the same layer as in the levels)
		LayerMask.SetLayerName(LayerWeapon, "weapon");
		// One voice-over source, made on the root and shared by all three page managers.
		AudioSource voiceOver = Add<AudioSource>("DatalogVoiceOver", root);
		voiceOver.playOnAwake = false;

		SpriteText title = Add<SpriteText>("DatalogTitle", root);
		// The title text is set through I18nSpriteText from a localisation key rather than written
		// directly.
		I18nSpriteText titleText = title.gameObject.AddComponent<I18nSpriteText>();
		titleText.m_SpriteText = title;
		titleText.m_I18nKey = new I18nKey("DATALOG_TITLE", "DATALOG_TITLE");

		// The main page brings in one of three pages, each a list of entries with its own manager;
		// the controller (ControllerButtonChoiceManager) moves over the pages and back.
		ControllerButtonChoiceManager chooser = Add<ControllerButtonChoiceManager>("ControllerButtonChoiceManager", root);
		// The controller starts on the datalog's main page.
		chooser.m_CurrentScreen = ControllerButtonChoiceManager.ScreenOption.DatalogMain;
		UIPanelManager pages = Add<UIPanelManager>("DatalogPages", root);
		UIPanel main = Add<UIPanel>("pnlDatalogMain", pages.gameObject);
		scrGeneralAction back = Add<scrGeneralAction>("DatalogBack", root);
		back.levelStringToLoad = MainMenu;
		// Back loads the main menu scene through scrGeneralAction instead of switching panels.
		chooser.m_DatalogMainBackButton = Button("btnDatalogBack", back, "DoBtnPress", main.gameObject);

		string[] names = { "Humanity", "Salvation", "Xenos" };
		// Parallel to names, holding 1, 6 and 3 units. Each unit string builds its entry's tags
		// and object names in DlItem.
		string[][] entries = { new string[] { "HAZMAT" }, new string[] { "DROPSHIP", "AUTOCANNON", "MINIGUN", "MORTAR", "RAILGUN", "ROCKET" }, new string[] { "ALIEN", "ZOMBIE", "WALKER" } };
		chooser.m_DatalogMainButtons = new UIBtnChangePanel[names.Length];
		UIBtnChangePanel[] backs = new UIBtnChangePanel[names.Length];
		UIButton[][] buttons = new UIButton[names.Length][];
		UIScrollList[] lists = new UIScrollList[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			UIPanel page = Add<UIPanel>("pnlDatalog" + names[i], pages.gameObject);
			// On the main page, the button for page i calls SwitchToDatalog plus the page name on
			// the chooser. The last argument is the parent, so the back button just after it lives
			// on page i and calls SwitchToDatalogMain.
			chooser.m_DatalogMainButtons[i] = DlPageButton("btnDatalog" + names[i], chooser, "SwitchToDatalog" + names[i], pages, page, main);
			backs[i] = DlPageButton("btnDatalog" + names[i] + "Back", chooser, "SwitchToDatalogMain", pages, main, page);

			DatalogManager manager = Add<DatalogManager>("DatalogManager" + names[i], page.gameObject);
			manager.itemName = Add<SpriteText>("DatalogItemName", page.gameObject);
			manager.itemDescription = Add<SpriteText>("DatalogItemDescription", page.gameObject);
			manager.voiceOverPlayer = voiceOver;
			lists[i] = Add<UIScrollList>("DatalogList" + names[i], manager.gameObject);
			buttons[i] = new UIButton[entries[i].Length];
			// Sized to the page's entry count, one scene item per entry.
			lists[i].sceneItems = new GameObject[entries[i].Length];
			for (int e = 0; e < entries[i].Length; e++)
			{
				DatalogItem item = DlItem(entries[i][e], manager, lists[i].gameObject, page.gameObject);
				buttons[i][e] = item.GetComponent<UIButton>();
				// The list's scene item is the entry container that DlItem makes as the item's
				// parent, not the item itself.
				lists[i].sceneItems[e] = item.transform.parent.gameObject;
			}
			// The first entry is the page's default, so every page needs at least one entry for
			// this index to exist.
			manager.defaultItem = buttons[i][0].GetComponent<DatalogItem>();
			// Each page is switched off once it is filled. Its button brings it in through the
			// panel manager.
			page.gameObject.SetActive(false);
		}
		// Indices follow names: 0 is Humanity, 1 is Salvation and 2 is Xenos.
		chooser.m_DatalogHumanityBackButton = backs[0];
		chooser.m_DatalogHumanityButtons = buttons[0];
		chooser.m_DatalogHumanityScrollList = lists[0];
		chooser.m_DatalogSalvationBackButton = backs[1];
		chooser.m_DatalogSalvationButtons = buttons[1];
		chooser.m_DatalogSalvationScrollList = lists[1];
		chooser.m_DatalogXenosBackButton = backs[2];
		chooser.m_DatalogXenosButtons = buttons[2];
		chooser.m_DatalogXenosScrollList = lists[2];
	}

	// A button that brings in a datalog page and tells the controller which page it is on.
	static UIBtnChangePanel DlPageButton(string name, ControllerButtonChoiceManager chooser, string method, UIPanelManager pages, UIPanel to, UIPanel parent)
	{
		// The button lives on the parent panel and calls the given chooser method by name.
		UIBtnChangePanel button = Add<UIBtnChangePanel>(name, parent.gameObject);
		button.scriptWithMethodToInvoke = chooser;
		button.methodToInvoke = method;
		button.panelManager = pages;
		// The target page is given by its name, so page names under one UIPanelManager have to
		// differ.
		button.panel = to.name;
		return button;
	}

	// An entry of a datalog page (a list item that selects it) and the model it shows. The dropship
	// and the hazmat suit show their skins, with a button that goes on to the next bought one.
	static DatalogItem DlItem(string unit, DatalogManager manager, GameObject list, GameObject page)
	{
		UIListItemContainer entry = Add<UIListItemContainer>("entry" + unit, list);
		DatalogItem item = Add<DatalogItem>("Datalog" + unit, entry.gameObject);
		// Tags are built from the unit, so ROCKET gives DATALOG_ROCKET_SHORT_NAME.
		item.shortNameTag = "DATALOG_" + unit + "_SHORT_NAME";
		item.longNameTag = "DATALOG_" + unit + "_LONG_NAME";
		item.longDescriptionTag = "DATALOG_" + unit + "_DESCRIPTION";
		item.selectionHighlight = Add<PackedSprite>("Highlight" + unit, item.gameObject);
		// An empty animation list rather than null.
		item.animations = new string[0];
		item.manager = manager;
		Wire(item.gameObject, item, "SelectItem");
		if (unit == "DROPSHIP" || unit == "HAZMAT")
		{
			// DROPSHIP uses the dropship skin category and HAZMAT the hazmat one, with the model
			// made on the page.
			item.skinLoader = MsSkinModel("Model" + unit, unit == "DROPSHIP" ? Util.SkinCategory.DropshipSkin : Util.SkinCategory.HazmatSkin, page);
			item.displayObject = item.skinLoader.gameObject;
			// The setter holds only this item's loader, and the skin button calls
			// IncrementMaterial on it.
			MaterialLoaderSetter skins = Add<MaterialLoaderSetter>("DatalogSkins" + unit, page);
			skins.objectsToSet = new MaterialLoader[] { item.skinLoader };
			item.skinButton = Button("btnDatalogSkin" + unit, skins, "IncrementMaterial", page).gameObject;
		}
		else
		{
			// Every other unit shows a plain group on the page.
			item.displayObject = Group("Model" + unit, page);
		}
		return item;
	}

	// ---------------------------------------------------------------- helpers of this part

	/// <summary>The quality levels of each device tier (the menu's settings and the levels' models).</summary>
	public static scrQualitySelector QualitySelector(string name, GameObject parent)
	{
		scrQualitySelector quality = Add<scrQualitySelector>(name, parent);
		// From the top Android tier down, T4, T3, T2 and the base get Fantastic, Beautiful, Good
		// and Simple. Desktop gets Fantastic.
		quality.AndroidT4 = QualityLevel.Fantastic;
		quality.AndroidT3 = QualityLevel.Beautiful;
		quality.AndroidT2 = QualityLevel.Good;
		quality.Android = QualityLevel.Simple;
		quality.Desktop = QualityLevel.Fantastic;
		// Empty node arrays and lists, so the selector has nothing to search or combine.
		quality.searchNodesShaders = new GameObject[0];
		quality.searchNodesParticles = new GameObject[0];
		quality.allShaderRenderers = new List<Renderer>();
		quality.allParticleEmitters = new List<ParticleEmitter>();
		quality.combineNodes = new GameObject[0];
		return quality;
	}

	/// <summary>
	/// Because it takes params, callers list roots in priority order. GetComponentsInChildren with
	/// true includes inactive objects and the root itself, and the method returns null when no root
	/// holds a match.
	/// </summary>
	static T MsFindInChildren<T>(params GameObject[] roots) where T : Component
	{
		foreach (GameObject root in roots)
		{
			// Only element 0 of the first root that has any match is used. Later roots are not
			// searched once one matches.
			T[] found = root.GetComponentsInChildren<T>(true);
			if (found.Length > 0) return found[0];
		}
		return null;
	}

	static UISlider MsSlider(string name, MonoBehaviour script, string method, GameObject parent)
	{
		UISlider slider = Add<UISlider>(name, parent);
		// The slider calls the named method on the given script.
		slider.scriptWithMethodToInvoke = script;
		slider.methodToInvoke = method;
		return slider;
	}

	// EZGUI controls are sprites drawn by the menu camera (a renderer on their object).
	static UIStateToggleBtn MsToggle(string name, GameObject parent)
	{
		UIStateToggleBtn toggle = Add<UIStateToggleBtn>(name, parent);
		toggle.gameObject.AddComponent<MeshRenderer>();
		// State 0 is Off and state 1 is On, so any state index given to these toggles follows this
		// order.
		toggle.states = new string[] { "Off", "On" };
		return toggle;
	}

	static UIStateToggleBtn MsPrefToggle(string name, string pref, GameObject parent)
	{
		UIStateToggleBtn toggle = MsToggle(name, parent);
		scrGenericToggle setting = toggle.gameObject.AddComponent<scrGenericToggle>();
		setting.toggleBtn = toggle;
		setting.prefString = pref;
		// defaultState 0 is the Off entry in MsToggle's state list.
		setting.defaultState = 0;
		toggle.scriptWithMethodToInvoke = setting;
		toggle.methodToInvoke = "DoToggle";
		return toggle;
	}

	/// <summary>
	/// A button sets m_UIButton and a toggle sets m_ToggleButton, and the other cast gives null. A
	/// control of neither type leaves both fields null.
	/// </summary>
	static ControllerButtonChoiceManager.EZGUIButton MsChoice(AutoSpriteControlBase control)
	{
		ControllerButtonChoiceManager.EZGUIButton choice = new ControllerButtonChoiceManager.EZGUIButton();
		choice.m_UIButton = control as UIButton;
		choice.m_ToggleButton = control as UIStateToggleBtn;
		return choice;
	}
}

/// <summary>Switches its children off once they are awake (a store of list entries).</summary>
public class HostSwitchOffChildren : MonoBehaviour
{
	void Awake()
	{
		// Enumerating a Transform gives only its direct children. Deeper objects keep their own
		// active flag but go dark with their parent.
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
	}
}

/// <summary>
/// Host-side glue standing for a scene button's Inspector argument: EZGUI calls a method without
/// arguments, and the medal pack / conversion entries pass their index or count to ShopManager.
/// </summary>
public class MedalPackButton : MonoBehaviour
{
	public ShopManager m_ShopManager;
	/// <summary>
	/// Means a pack index (0 to 4) when Buy is called and a medal count (1, 5 or 10) when Convert
	/// is called.
	/// </summary>
	public int m_Value;

	/// <summary>
	/// Must be called before Buy or Convert, since both go through m_ShopManager.
	/// </summary>
	public void Set(ShopManager shop, int value)
	{
		m_ShopManager = shop;
		m_Value = value;
	}

	/// <summary>
	/// Private, and reached only through a UIButton's methodToInvoke string. Passes m_Value on as
	/// the pack index.
	/// </summary>
	void Buy()
	{
		m_ShopManager.BuyMedalsIAP(m_Value);
	}

	/// <summary>
	/// Passes m_Value on as the number of medals to convert.
	/// </summary>
	void Convert()
	{
		m_ShopManager.ConvertMedalsToBucks(m_Value);
	}
}
