/*
 * Switches between main menu screens. Each private Activate method follows one pattern: turn on
 * the frame, turn off camera3D and the main-menu parent objects, show only the main menu cameras,
 * bring in one panel through pnlManager, then tell the optional controller manager which screen is
 * showing. ActivateMainMenu reverses that state, hides the leaderboard cache and dismisses the
 * panel, while ActivateScoreScreen only swaps camera sets and the controller option. The two
 * camera arrays are toggled together so that just one set is active.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour {
	
	/// <summary>
	/// Shows one panel at a time via BringIn; ActivateMainMenu calls Dismiss instead of bringing a
	/// panel in.
	/// </summary>
	public UIPanelManager pnlManager;
	public UIPanel pnlPlay;
	/// <summary>
	/// Panel that ActivatePlay brings in.
	/// </summary>
	public UIPanel pnlPlayAndroid;
	public UIPanel pnlOptions;
	public UIPanel pnlHangar;
	public UIPanel pnlLeaderboards;
	/// <summary>
	/// Brought in in place of pnlLeaderboards when Util.IsGoogleGamesBuild is true.
	/// </summary>
	public UIPanel pnlLeaderboardsGoogleGames;
	public UIPanel pnlCredits;
	public UIPanel pnlLeaderboardsFactions;
	public UIPanel pnlLeaderboardsRegions;
	public UIPanel pnlMissions;
	public UIPanel pnlControls;
	
	//The Color 3D screen active panel
	public ShopPanels hangarDefaultPanel;
	/// <summary>
	/// Deactivated recursively each time ActivateHangar runs.
	/// </summary>
	public GameObject hangarGameObjectToDisable;
	
	//Backgrounds
	public GameObject frame;
	public GameObject camera3D;
	
	/// <summary>
	/// Hidden on every sub-screen and shown again by ActivateMainMenu.
	/// </summary>
	public GameObject[] mainMenuParents;
	
	/// <summary>
	/// Activated and cleared on entering the leaderboards; its loading wheel is stopped and it is
	/// deactivated on returning to the main menu.
	/// </summary>
	public LeaderboardCache leaderboardCache;
	
	/// <summary>
	/// Only one of the two camera sets is active after either ShowOnly method; every entry must be
	/// assigned, as each is dereferenced without a null check.
	/// </summary>
	public Camera[] mainMenuCameras;
	public Camera[] scoreScreenCameras;
	
	public string appIdForRating;
	
	//Controller stuff
	public ControllerButtonChoiceManager m_ControllerManager;
	
	// Use this for initialization
	void Start() {
		// Begins with the score screen cameras off so only the menu set is live.
		ShowOnlyMainMenuCameras();
	}
	
	// Update is called once per frame
	void Update() {
		
	}
	
	/// <summary>
	/// Null entries are skipped, so the array may have empty slots.
	/// </summary>
	private void SetMainMenuParentsActive(bool a_Active)
	{
		foreach(GameObject parent in mainMenuParents)
		{
			if(parent != null)
			{
				parent.SetActive(a_Active);
			}
		}
	}
	
	private void ActivatePlay()
	{
		Debug.Log("Activated Play!");
		//Activate flying color frame with background
		frame.SetActiveRecursively(true);
		camera3D.SetActiveRecursively(false);
		SetMainMenuParentsActive(false);
		
		ShowOnlyMainMenuCameras();
		
		pnlManager.BringIn(pnlPlayAndroid);
		
		// The controller manager is optional, so every screen change checks it for null first.
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.Choose);
		}
	}
	
	private void ActivateOptions()
	{
		Debug.Log("Activated options!");
		//Activate flying color frame with background
		frame.SetActiveRecursively(true);
		camera3D.SetActiveRecursively(false);
		SetMainMenuParentsActive(false);
		
		// Page views are logged only when the analytics object exists.
		if(Google.analytics != null)
		{
			Google.analytics.logPageView("/RazorSalvation_Options");
		}
		
		ShowOnlyMainMenuCameras();
		
		pnlManager.BringIn(pnlOptions);
		
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.Settings);
		}
	}
	
	private void ActivateCredits()
	{
		Debug.Log("Activated credits!");
		//Activate flying color frame with background
		frame.SetActiveRecursively(true);
		camera3D.SetActiveRecursively(false);
		SetMainMenuParentsActive(false);
		
		ShowOnlyMainMenuCameras();

		pnlManager.BringIn(pnlCredits);
		
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.Credits);
		}
	}
	
	private void ActivateControls()
	{
		Debug.Log("Activated controls!");
		//Activate flying color frame with background
		frame.SetActiveRecursively(true);
		camera3D.SetActiveRecursively(false);
		SetMainMenuParentsActive(false);
		
		ShowOnlyMainMenuCameras();

		pnlManager.BringIn(pnlControls);
		
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.ControllerInputPopup);
		}
	}
	
	private void ActivateHangar()
	{
		Debug.Log("Activated hangar!");
		//Activate flying color frame with background
		frame.SetActiveRecursively(true);
		camera3D.SetActiveRecursively(false);
		SetMainMenuParentsActive(false);
		
		// Unlike the other screens, the panel is brought in before the camera swap.
		pnlManager.BringIn(pnlHangar);

		ShowOnlyMainMenuCameras();
		
		hangarGameObjectToDisable.SetActiveRecursively(false);
		// Switches the hangar to its default shop panel each time the hangar opens.
		hangarDefaultPanel.ChangePanel(); 
		
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.Upgrades);
		}
	}
	
	/// <summary>
	/// Clears the cache on every entry; ShowLeaderboardsMain called alone shows the panel without
	/// clearing it.
	/// </summary>
	private void ActivateLeaderboards()
	{
		leaderboardCache.gameObject.SetActiveRecursively(true);
		leaderboardCache.ClearCache();
		
		ShowLeaderboardsMain();
	}
	
	private void ShowLeaderboardsMain()
	{
		Debug.Log("Activated leaderboards!");
		//Activate flying color frame with background
		frame.SetActiveRecursively(true);
		camera3D.SetActiveRecursively(false);
		SetMainMenuParentsActive(false);
		
		if(Google.analytics != null)
		{
			Google.analytics.logPageView("/RazorSalvation_Leaderboards");
		}
		
		ShowOnlyMainMenuCameras();
		
		if(Util.IsGoogleGamesBuild)
		{
			pnlManager.BringIn(pnlLeaderboardsGoogleGames);
		}
		else
		{
			pnlManager.BringIn(pnlLeaderboards);
		}
		
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.LeaderboardsMain);
		}
	}
	
	private void ActivateLeaderboardsFactions()
	{
		Debug.Log("Activated leaderboards factions!");
		//Activate flying color frame with background
		frame.SetActiveRecursively(true);
		camera3D.SetActiveRecursively(false);
		SetMainMenuParentsActive(false);

		ShowOnlyMainMenuCameras();
		
		pnlManager.BringIn(pnlLeaderboardsFactions);
		
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.LeaderboardsFaction);
		}
	}
	
	private void ActivateLeaderboardsRegions()
	{
		Debug.Log("Activated leaderboards regions!");
		//Activate flying color frame with background
		frame.SetActiveRecursively(true);
		camera3D.SetActiveRecursively(false);
		SetMainMenuParentsActive(false);

		ShowOnlyMainMenuCameras();
		
		pnlManager.BringIn(pnlLeaderboardsRegions);
		
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.LeaderboardsRegion);
		}
	}
	
	private void ActivateMissions()
	{
		Debug.Log("Activated Missions!");
		//Activate flying color frame with background
		frame.SetActiveRecursively(true);
		camera3D.SetActiveRecursively(false);
		SetMainMenuParentsActive(false);

		ShowOnlyMainMenuCameras();
		
		pnlManager.BringIn(pnlMissions);
		
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.Missions);
		}
	}
	
	/// <summary>
	/// Reverses a sub-screen: frame off, 3D camera and menu parents back on.
	/// </summary>
	public void ActivateMainMenu()
	{
		Debug.Log("Activated main menu!");
		leaderboardCache.DisableLoadingWheel();
		leaderboardCache.gameObject.SetActiveRecursively(false);
		
		//Deactivate flying color frame with background
		frame.SetActiveRecursively(false);
		camera3D.SetActiveRecursively(true);
		SetMainMenuParentsActive(true);
		
		ShowOnlyMainMenuCameras();
		
		pnlManager.Dismiss();
		
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.MainMenu);
		}
	}
	
	/// <summary>
	/// Leaves frame, panels and menu parents untouched; only the camera sets and controller option
	/// change.
	/// </summary>
	public void ActivateScoreScreen()
	{
		ShowOnlyScoreScreenCameras();
		
		if(m_ControllerManager != null)
		{
			m_ControllerManager.SetScreenOption(ControllerButtonChoiceManager.ScreenOption.ScoreScreen);
		}
	}
	
	/// <summary>
	/// Used by Start and every screen except the score screen.
	/// </summary>
	void ShowOnlyMainMenuCameras()
	{
		Debug.Log("Showing only main menu cameras!");
		SetActiveMainMenuCameras(true);
		SetActiveScoreScreenCameras(false);
	}
	
	void ShowOnlyScoreScreenCameras()
	{
		Debug.Log("Showing only score screen cameras!");
		SetActiveMainMenuCameras(false);
		SetActiveScoreScreenCameras(true);
	}
	
	/// <summary>
	/// Uses the legacy GameObject.active flag, which sets only that object, not its children.
	/// </summary>
	void SetActiveMainMenuCameras(bool active)
	{
		foreach(Camera mainCamera in mainMenuCameras)
		{
			mainCamera.gameObject.active = active;
		}
	}
	
	void SetActiveScoreScreenCameras(bool active)
	{
		foreach(Camera scoreCamera in scoreScreenCameras)
		{
			scoreCamera.gameObject.active = active;
		}
		
	}
}
