/*
 * Turns keyboard, ControllerInputManager and Moga gamepad input into focus movement and button
 * presses across the menu screens. Each frame, Update uses m_CurrentScreen to pick one screen's
 * handler. That handler moves an index over the screen's buttons, repaints highlights with
 * SetState OVER/NORMAL and, on confirm, passes the chosen button to a CallButton overload. The
 * overload invokes the button's configured method by name or drives a UIPanelManager. Screen
 * changes should go through SetScreenOption, which calls ResetScreens so most selection indices
 * return to their starting values; Awake does the same once. While m_IsShowingPopup is true, none
 * of this runs.
 */
using UnityEngine;
using System;

public class ControllerButtonChoiceManager : MonoBehaviour
{
	/// <summary>
	/// Each value selects one Update handler, and every value here has a case in Update's switch.
	/// </summary>
	public enum ScreenOption
	{
		MainMenu,
		Upgrades,
		UpgradesPopup,
		Choose,
		LeaderboardsMain,
		LeaderboardsFaction,
		LeaderboardsRegion,
		Settings,
		Credits,
		ScoreScreen,
		ControllerInputPopup,
		Missions,
		DatalogMain,
		DatalogHumanity,
		DatalogSalvation,
		DatalogXenos,
	};
	
	/// <summary>
	/// While true, Update returns before any handler runs, so no navigation, back or confirm input
	/// is processed on any screen.
	/// </summary>
	public bool m_IsShowingPopup = false;
	
	/// <summary>
	/// Read by Update every frame; assign it through SetScreenOption rather than directly so that
	/// selection indices are reset on real screen changes.
	/// </summary>
	public ScreenOption m_CurrentScreen;
	
	public ControllerButtonChoiceDisplay m_ChoiceDisplay;
	
	public UIButton[] m_MainMenuButtons;
	
	public UIButton[] m_ScoreScreenButtons;
	public UIButton m_ScoreScreenBackButton;
	
	/// <summary>
	/// Index selected by the first left, right or confirm press after a reset, while
	/// m_CurrentButtonScoreScreen still holds the int.MinValue "nothing selected" marker.
	/// </summary>
	public int m_InitialButtonScoreScreen = 0;

	/// <summary>
	/// Awake's ResetScreens replaces this with int.MinValue, which is the value the handlers
	/// compare against; the -10 only lasts until then.
	/// </summary>
	public int m_CurrentButtonScoreScreen = -10;
	
	
	public UIButton[] m_LevelSelectionButtons;
	/// <summary>
	/// Wraps over m_LevelSelectionButtons. When Util.IsNonTHDBuild is true, ResetScreens and the
	/// wrap logic start at 1, so controller input never reaches index 0.
	/// </summary>
	public int m_CurrentLevelSelectButton = 0;
	
	public UIButton m_BackButtonLevelSelect;
	public UIButton m_LevelSelectLaunchButton;
	/// <summary>
	/// True while focus sits on m_BackButtonLevelSelect. Left and right are ignored then, and
	/// confirm calls the back button instead of launching.
	/// </summary>
	public bool m_LevelSelectSelectingBackButton = false;
	
	[System.Serializable]
	public class EZGUIButton
	{
		public UIButton m_UIButton;
		public UIStateToggleBtn m_ToggleButton;
	};
	
	public EZGUIButton[] m_SettingsEZGUIButtons;
	public UIButton m_SettingsBackButton;
	
	public UIButton[] m_ControllerInputPopupButtons;
	public UIButton m_ControllerInputBackButton;
	public int m_InitialButtonControllerInputPopup = 0;
	
	public UIButton m_CreditsBackButton;
	public int m_CurrentButtonControllerInputPopup = -10;
	
	/// <summary>
	/// Index chosen by the first main-menu press after a reset. With the default 2, the first
	/// right, left or confirm press highlights the third button instead of moving.
	/// </summary>
	public int m_InitialButtonMainMenu = 2;
	
	public int m_CurrentButtonMainMenu = -10;
	public int m_CurrentButtonSettings = -10;
	public int m_InitialButtonSettings = 1;
	
	
	
	/// <summary>
	/// Indexing with int.MinValue throws, so the handlers assign a real index before anything reads
	/// this property.
	/// </summary>
	private UIButton CurrentButtonMainMenu
	{
		get
		{
			return m_MainMenuButtons[ m_CurrentButtonMainMenu ];	
		}
	}
	
	private UIButton CurrentButtonScoreScreen
	{
		get
		{
			return m_ScoreScreenButtons[ m_CurrentButtonScoreScreen ];	
		}
	}
	
	public UIButton CurrentButtonLevelSelect
	{
		get
		{
			return m_LevelSelectionButtons[ m_CurrentLevelSelectButton ];	
		}
	}
	
	private EZGUIButton CurrentButtonSettings
	{
		get
		{
			return m_SettingsEZGUIButtons[ m_CurrentButtonSettings ];	
		}
	}
	
	private UIButton CurrentButtonControllerInputPopup
	{
		get
		{
			return m_ControllerInputPopupButtons[ m_CurrentButtonControllerInputPopup ];	
		}
	}
	
	
	/// <summary>
	/// Leaderboards main-screen entries, navigated by index from 0 with no "nothing selected"
	/// stage.
	/// </summary>
	public EZGUIButton[] m_LeaderboardsMainButtons;
	public UIButton m_LeaderboardsMainBackButton;
	public int m_CurrentButtonLeaderboardsMain = 0;
	public UIButton m_ScrollListLeftButtonLeaderboardsMain;
	public UIButton m_ScrollListRightButtonLeaderboardsMain;
	
	public UIScrollList m_LeaderboardsFactionsScrollList;
	public UIButton m_LeaderboardsFactionsBackButton;
	
	public UIButton m_ScrollListLeftButtonLeaderboardsFactions;
	public UIButton m_ScrollListRightButtonLeaderboardsFactions;
	
	public UIScrollList m_LeaderboardsRegionsScrollList;
	public UIButton m_LeaderboardsRegionsBackButton;
	public UIButton m_ScrollListLeftButtonLeaderboardsRegions;
	public UIButton m_ScrollListRightButtonLeaderboardsRegions;

	public UIButton m_MissionsBackButton;
	public UIScrollList m_MissionsScrollList;
	
	/// <summary>
	/// Scroll speed, in list-position units per second, for held up/down on the leaderboard and
	/// mission lists, where 0 to 1 spans the list. It is also passed as the ScrollToItem duration
	/// on the datalog pages.
	/// </summary>
	private float m_LeaderboardsScrollListSpeed = 0.5f;
	
	private EZGUIButton CurrentButtonLeaderboardsMain
	{
		get
		{
			return m_LeaderboardsMainButtons[ m_CurrentButtonLeaderboardsMain ];	
		}
	}
	
	
	
	/// <summary>
	/// Vertical rows of the hangar screen, top to bottom: back button, the scrolling purchase list,
	/// then the bottom row of buttons. Up and down move one row and stop at the ends.
	/// </summary>
	public enum HangarLevel
	{
		HangarBackButton,
		HangarPurchaseOptions,
		HangarMenus,
	};
	
	public HangarLevel m_HangarLevel = HangarLevel.HangarPurchaseOptions;

	/// <summary>
	/// Duration handed to ScrollToItem when left or right moves along the hangar purchase list.
	/// </summary>
	public float m_HangarScrollListTime = 0.25f;
	
	public UIButton m_HangarBackButton;	
	
	public UIButton[] m_HangarPopupButtons;
	/// <summary>
	/// ResetScreens does not touch this, so the popup keeps its last option between visits.
	/// </summary>
	public int m_CurrentHangarPopupOption = 1;
	
	/// <summary>
	/// Scans forward from m_CurrentHangarPopupOption, wrapping past the end, for the first active,
	/// non-hidden button and writes its index back, so reading this property can move the
	/// selection. Example: four buttons, option 2, button 2 hidden and button 3 inactive; 2 fails,
	/// 3 fails, then 4-4=0 is checked and taken. If no button qualifies, it logs a warning and
	/// returns the option unchanged.
	/// </summary>
	public UIButton CurrentHangarPopupButton
	{
		get
		{
			for ( int i = 0; i < m_HangarPopupButtons.Length; i++ )
			{
				int index = i + m_CurrentHangarPopupOption;
				
				if ( index >= m_HangarPopupButtons.Length )
					index -= m_HangarPopupButtons.Length;
				
				if ( m_HangarPopupButtons[ index ].gameObject.active
					&& ( !m_HangarPopupButtons[ index ].IsHidden() ) )
				{
					m_CurrentHangarPopupOption = index;
					return m_HangarPopupButtons[ m_CurrentHangarPopupOption ];	
				}
			}
			
			Debug.LogWarning("No active hangar popup buttons!");
			return m_HangarPopupButtons[ m_CurrentHangarPopupOption ];
		}
	}
	
	/// <summary>
	/// Bottom-row hangar buttons; left and right wrap over them, and confirm presses the one at
	/// m_CurrentButtonHangarBottomRow.
	/// </summary>
	public UIButton[] m_HangarBottomRowButtons;
	public int m_CurrentButtonHangarBottomRow = 0;

	public enum HangarPage
	{
		HangarWeapons,
		HangarDropship,
		HangarExtras,
	};
	
	public HangarPage m_HangarPage = HangarPage.HangarWeapons;

	public HangarPage CurrentHangarPage
	{
		get
		{
			return m_HangarPage;
		}
		
		set
		{
			// Only an actual page change resets the purchase-list position to the first item and
			// refreshes highlights; assigning the same page just stores it.
			if ( m_HangarPage != value )
			{
				m_CurrentHangarScrollListOption = 0;
				UpdateSelectedHangarButton();			
			}
			
			m_HangarPage = value;
		}
	}
	
	public UIButton CurrentHangarBottomRowButton
	{
		get
		{
			return m_HangarBottomRowButtons[ m_CurrentButtonHangarBottomRow ];	
		}
	}

	public UIScrollList m_HangarWeaponsScrollList;
	public UIScrollList m_HangarDropshipScrollList;
	public UIScrollList m_HangarExtrasScrollList;	

	/// <summary>
	/// Index into whichever list CurrentHangarScrollList returns; UpdateHangar clamps it rather
	/// than wrapping it.
	/// </summary>
	public int m_CurrentHangarScrollListOption = 0;
	
	/// <summary>
	/// Any page other than weapons or dropship falls through to the extras list.
	/// </summary>
	public UIScrollList CurrentHangarScrollList
	{
		get
		{
			if ( m_HangarPage == HangarPage.HangarWeapons )
			{
				return m_HangarWeaponsScrollList;	
			}
			else if ( m_HangarPage == HangarPage.HangarDropship )
			{
				return m_HangarDropshipScrollList;
			}
			else
			{
				return m_HangarExtrasScrollList;
			}
		}
	}

	public UIButton m_DatalogMainBackButton;
	/// <summary>
	/// Topic buttons that change panels, so activation goes through the UIBtnChangePanel overload
	/// of CallButton.
	/// </summary>
	public UIBtnChangePanel[] m_DatalogMainButtons;
	public int m_CurrentDatalogMainButton = 0;
	/// <summary>
	/// True once up has moved focus from the topic row to the back button. ResetScreens clears
	/// neither this nor m_CurrentDatalogMainButton.
	/// </summary>
	public bool m_DatalogMainIsOnBackButton = false;
	
	public UIBtnChangePanel m_DatalogHumanityBackButton;
	public UIButton[] m_DatalogHumanityButtons;
	public int m_CurrentDatalogHumanityButton = 0;
	public UIScrollList m_DatalogHumanityScrollList;
	
	public UIBtnChangePanel m_DatalogSalvationBackButton;
	public UIButton[] m_DatalogSalvationButtons;
	public int m_CurrentDatalogSalvationButton = 0;
	public UIScrollList m_DatalogSalvationScrollList;
	
	public UIBtnChangePanel m_DatalogXenosBackButton;
	public UIButton[] m_DatalogXenosButtons;
	public int m_CurrentDatalogXenosButton = 0;
	public UIScrollList m_DatalogXenosScrollList;	
	
	public UIBtnChangePanel CurrentDatalogMainButton
	{
		get
		{
			return m_DatalogMainButtons[ m_CurrentDatalogMainButton ];	
		}
	}
	
	public UIButton CurrentDatalogHumanityButton
	{
		get
		{
			return m_DatalogHumanityButtons[ m_CurrentDatalogHumanityButton ];	
		}
	}

	public UIButton CurrentDatalogSalvationButton
	{
		get
		{
			return m_DatalogSalvationButtons[ m_CurrentDatalogSalvationButton ];	
		}
	}
	
	public UIButton CurrentDatalogXenosButton
	{
		get
		{
			return m_DatalogXenosButtons[ m_CurrentDatalogXenosButton ];	
		}
	}	

	/// <summary>
	/// The SwitchToDatalog methods are public entry points that route through SetScreenOption, so
	/// the usual selection reset applies.
	/// </summary>
	public void SwitchToDatalogMain()
	{
		SetScreenOption( ScreenOption.DatalogMain );
	}
	
	public void SwitchToDatalogHumanity()
	{
		SetScreenOption( ScreenOption.DatalogHumanity );
	}	
	
	public void SwitchToDatalogSalvation()
	{
		SetScreenOption( ScreenOption.DatalogSalvation );
	}	
	
	public void SwitchToDatalogXenos()
	{
		SetScreenOption( ScreenOption.DatalogXenos );
	}

	
	/// <summary>
	/// Setting the current screen again does nothing. Moving between Settings and Credits, in
	/// either direction, keeps all selection indices. Any other change updates m_CurrentScreen and
	/// then resets indices through ResetScreens.
	/// </summary>
	public void SetScreenOption( ScreenOption newScreen )
	{
		if ( newScreen != m_CurrentScreen )
		{
			var resetScreens = true;
			
			if ( m_CurrentScreen == ScreenOption.Settings
				|| m_CurrentScreen == ScreenOption.Credits )
			{
				if ( newScreen == ScreenOption.Settings
				|| newScreen == ScreenOption.Credits )
				{
					resetScreens = false;
				}
			}
			
			Debug.Log("Changing screen from [" + m_CurrentScreen + "] to [" + newScreen + "].");
			
			m_CurrentScreen = newScreen;
			
			if ( resetScreens )
				ResetScreens();
		}
	}
	
	/// <summary>
	/// Presses both halves of a combined entry; a null half is ignored by the overload it reaches.
	/// </summary>
	private void CallButton( EZGUIButton button )
	{
		CallButton( button.m_UIButton );
		CallButton( button.m_ToggleButton );
	}
	
	/// <summary>
	/// Flips the toggle's state first, then invokes its configured method by name with zero delay.
	/// Unlike the UIButton overload, this one does not check IsHidden.
	/// </summary>
	private void CallButton( UIStateToggleBtn button )
	{
		if ( button != null
			&& button.scriptWithMethodToInvoke != null
			&& button.gameObject.active )
		{
			button.ToggleState();
			button.scriptWithMethodToInvoke.Invoke( button.methodToInvoke, 0 );
		}
	}
	
	/// <summary>
	/// A press goes through only if the button exists, has a target script, its GameObject is
	/// active and it is not hidden; otherwise the call is silently dropped. The method is invoked
	/// by name through MonoBehaviour.Invoke on the target script.
	/// </summary>
	private void CallButton( UIButton button )
	{
		if ( button != null
			&& button.scriptWithMethodToInvoke != null
			&& button.gameObject.active
			&& ( !button.IsHidden() ) )
		{
			Debug.Log("Calling method [" + button.methodToInvoke + "] on script [" + button.scriptWithMethodToInvoke.name + "]!", button.scriptWithMethodToInvoke);
			
			
			button.scriptWithMethodToInvoke.Invoke( button.methodToInvoke, 0 );
		}
	}
	
	/// <summary>
	/// The target-script method is optional here; the panel change still happens without it.
	/// </summary>
	private void CallButton( UIBtnChangePanel button )
	{
		if ( button != null
			&& button.gameObject.active
			&& ( !button.IsHidden() ) )
		{
			if ( button.scriptWithMethodToInvoke != null )
			{
				button.scriptWithMethodToInvoke.Invoke( button.methodToInvoke, 0 );
			}

			// If the button has no panel manager, this falls back to the UIPanelManager singleton
			// and stores it on the button so later presses skip the lookup. If no singleton
			// exists, the panel change is skipped.
			if ( button.panelManager == null )
			{
				if ( UIPanelManager.instance == null )
				{
					return;
				}
				else
				{
					button.panelManager = UIPanelManager.instance;
					
					if ( button.panelManager == null )
					{
						return;
					}
				}
			}			
			
			switch ( button.changeType )
			{
			case UIBtnChangePanel.ChangeType.BringIn:
				button.panelManager.BringIn( button.panel );
				break;
				
			case UIBtnChangePanel.ChangeType.BringInImmediate:
				button.panelManager.BringInImmediate( button.panel );
				break;
				
			case UIBtnChangePanel.ChangeType.BringInForward:
				button.panelManager.BringIn( button.panel, UIPanelManager.MENU_DIRECTION.Forwards );
				break;
				
			case UIBtnChangePanel.ChangeType.BringInBack:
				button.panelManager.BringIn( button.panel, UIPanelManager.MENU_DIRECTION.Backwards );
				break;
				
			// Dismisses only when the current panel's name matches the button's panel name,
			// compared case-insensitively in the current culture; otherwise nothing happens.
			case UIBtnChangePanel.ChangeType.Dismiss:
				if ( button.panelManager.CurrentPanel != null
					&& string.Equals( button.panelManager.CurrentPanel.name, button.panel, StringComparison.CurrentCultureIgnoreCase ) )
				{
					button.panelManager.Dismiss( UIPanelManager.MENU_DIRECTION.Forwards );
				}
				
				break;
				
			case UIBtnChangePanel.ChangeType.DismissCurrent:
				button.panelManager.Dismiss( UIPanelManager.MENU_DIRECTION.Forwards );
				break;
				
			case UIBtnChangePanel.ChangeType.DismissImmediate:
				button.panelManager.DismissImmediate( UIPanelManager.MENU_DIRECTION.Forwards );
				break;
				
			// Dismisses the named panel if it is the current one, otherwise brings it in.
			case UIBtnChangePanel.ChangeType.Toggle:
				
				if ( button.panelManager != null
					&& button.panelManager.CurrentPanel != null
					&& string.Equals( button.panelManager.CurrentPanel.name, button.panel, StringComparison.CurrentCultureIgnoreCase ) )
				{
					button.panelManager.Dismiss( UIPanelManager.MENU_DIRECTION.Forwards ) ;
				}
				else
				{
					button.panelManager.BringIn( button.panel );
				}
				
				break;
				
			case UIBtnChangePanel.ChangeType.MoveForward:
				button.panelManager.MoveForward();
				break;
				
			case UIBtnChangePanel.ChangeType.MoveBack:
				button.panelManager.MoveBack();
				break;
				
			}
		}
	}
	
	// Use this for initialization
	void Awake () 
	{
		// Puts every selection index into its starting state before the first Update.
		ResetScreens();
	}
	
	
	/// <summary>
	/// Restores starting selection state. int.MinValue marks "nothing selected yet" for the main
	/// menu, score screen, settings and controller-input popup, so their first press picks the
	/// configured initial button. Level select starts at 0, or 1 when Util.IsNonTHDBuild is true,
	/// and the hangar starts on the weapons page with focus on the purchase list.
	/// m_CurrentDatalogMainButton, m_DatalogMainIsOnBackButton, m_CurrentHangarPopupOption and
	/// m_CurrentHangarScrollListOption are left as they are.
	/// </summary>
	void ResetScreens()
	{
		m_CurrentButtonMainMenu = int.MinValue;
		m_CurrentButtonScoreScreen = int.MinValue;
		
		m_CurrentLevelSelectButton = 0;
		if ( Util.IsNonTHDBuild )
			m_CurrentLevelSelectButton = 1;
		
		m_CurrentButtonSettings = int.MinValue;
		m_CurrentButtonControllerInputPopup = int.MinValue;
		
		m_LevelSelectSelectingBackButton = false;
		
		m_CurrentButtonLeaderboardsMain = 0;
		
		m_CurrentButtonHangarBottomRow = 0;
		
		// Assigns the field directly rather than through CurrentHangarPage, so the page setter's
		// reset and highlight refresh do not run here.
		m_HangarPage = HangarPage.HangarWeapons;
		m_HangarLevel = HangarLevel.HangarPurchaseOptions;
		
		m_CurrentDatalogHumanityButton = 0;
		m_CurrentDatalogSalvationButton = 0;
		m_CurrentDatalogXenosButton = 0;
		
	}
	
	/// <summary>
	/// Each highlight routine passes it the newly highlighted element's position; the body is
	/// empty, so these calls change nothing.
	/// </summary>
	void SetDisplayPosition( Vector3 position )
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( m_IsShowingPopup )
		{
			return;
		}
		
		// Only one screen's handler runs per frame, chosen by m_CurrentScreen.
		switch ( m_CurrentScreen )
		{
		case ScreenOption.MainMenu:
			UpdateMainMenu();
			break;
			
		case ScreenOption.ScoreScreen:
			UpdateScoreScreen();
			break;
			
		case ScreenOption.Choose:
			UpdateLevelSelect();
			break;
			
		case ScreenOption.Credits:
			UpdateCredits();
			break;
		
		case ScreenOption.ControllerInputPopup:
			UpdateControllerInputPopup();
			break;
			
		case ScreenOption.Settings:
			UpdateSettings();
			break;
			
		case ScreenOption.LeaderboardsMain:
			UpdateLeaderboardsMain();
			break;

		case ScreenOption.LeaderboardsFaction:
			UpdateLeaderboardsFactions();
			break;
			
		case ScreenOption.LeaderboardsRegion:
			UpdateLeaderboardsRegions();
			break;
		
		case ScreenOption.Missions:
			UpdateMissions();
			break;
			
		case ScreenOption.Upgrades:		
			UpdateHangar();
			break;
		
		case ScreenOption.UpgradesPopup:			
			UpdateHangarPopup();
			break;
		
		case ScreenOption.DatalogMain:
			UpdateDatalogMain();
			break;
			
		case ScreenOption.DatalogHumanity:
			UpdateDatalogHumanity();
			break;
		
		case ScreenOption.DatalogSalvation:
			UpdateDatalogSalvation();
			break;
			
		case ScreenOption.DatalogXenos:
			UpdateDatalogXenos();
			break;
			
		}
	}
	
	/// <summary>
	/// On the main menu only the keyboard Escape key quits; the Moga key used for back on other
	/// screens is not checked here.
	/// </summary>
	void HandleBackButtonExitGame()
	{
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Back fires on Escape, or on Moga key code 97 when MogaKeyJustPressed reports it. It then
	/// presses the given button through the matching CallButton overload.
	/// </summary>
	void HandleBackButton( UIButton backButtonToCall )
	{
		
		
		if ( Input.GetKeyDown( KeyCode.Escape ) 
			|| ( MogaIsConnected() && MogaKeyJustPressed( 97 ) )
			)
		{
			CallButton( backButtonToCall );
		}
		
	}
	/// <summary>
	/// Same trigger as the UIButton version, for back buttons that change panels.
	/// </summary>
	void HandleBackButton( UIBtnChangePanel backButtonToCall )
	{
		
		if ( Input.GetKeyDown( KeyCode.Escape ) 
			|| ( MogaIsConnected() && MogaKeyJustPressed( 97 ) )
			)
		{
			CallButton( backButtonToCall );
		}
		
	}
	
#region Moga Check methods
	
	/// <summary>
	/// Axis magnitude a Moga stick must reach to count as a direction press.
	/// </summary>
	private static float InputThreshold 
	{
	    get {
			return 0.5f;
		}
	}
	
	/// <summary>
	/// Edge test on one axis: true only in the frame the value crosses the threshold. With
	/// a_Negative false, previous 0.3 and current 0.7 gives true, but previous 0.6 and current 0.8
	/// gives false, so holding the stick does not repeat. With a_Negative true, the test is
	/// mirrored around -0.5.
	/// </summary>
	private bool MogaAxisJustPressed( int a_Axis, bool a_Negative )
	{
		float curAxis = MogaInput.GetCurrentAxisValue( a_Axis );
		float prevAxis = MogaInput.GetPreviousAxisValue( a_Axis );
		
		if ( a_Negative )
		{
			return curAxis <= -InputThreshold && prevAxis >= -InputThreshold ;
		}
		else
		{
			return curAxis >= InputThreshold && prevAxis <= InputThreshold ;
		}
	}
	
	private bool MogaKeyJustPressed( int a_MogaKey )
	{
		/*
		 * 0 for Key not pressed 
		 * 
		   1 for Key just pressed 
		
		   2 for Key pressed and repeated i.e. press and hold until determined by the system
		 */
		
		int curKey = MogaInput.GetCurrentKeycodeValue( a_MogaKey );
		int prevKey = MogaInput.GetPreviousKeycodeValue( a_MogaKey );		
		
		// True only when the current value is 0 and the previous one was 1, which is the frame the
		// key leaves state 1 listed above. A hold that has reached 2 before release does not
		// satisfy this.
		return curKey == 0 && prevKey == 1;
	}
	
	/// <summary>
	/// While this is true, the direction and confirm queries below read only Moga input, never
	/// ControllerInputManager.
	/// </summary>
	private bool MogaIsConnected()
	{
		return MogaInput.AnyMogaIsConnected();
	}
	
#endregion
	
	/// <summary>
	/// With a Moga connected, left comes from key code 21 or the negative side of axes 0 or 11;
	/// otherwise from ControllerInputManager's MoveLeft.
	/// </summary>
	bool JustPressedLeft()
	{
		if ( MogaIsConnected() )
		{
			return MogaKeyJustPressed( 21 ) 
				|| MogaAxisJustPressed( 0, true )
				|| MogaAxisJustPressed( 11, true )
				;
		}
		else
		{
			return JustPressedButton( ButtonType.MoveLeft );
		}
	}
	
	bool JustPressedRight()
	{
		if ( MogaIsConnected() )
		{
			return MogaKeyJustPressed( 22 ) 
				|| MogaAxisJustPressed( 0, false )
				|| MogaAxisJustPressed( 11, false )
				;
		}
		else
		{
			return JustPressedButton( ButtonType.MoveRight );
		}
	}	
	
	bool JustPressedUp()
	{
		if ( MogaIsConnected() )
		{
			return MogaKeyJustPressed( 19 ) 
				|| MogaAxisJustPressed( 1, true )
				|| MogaAxisJustPressed( 14, true )
				;
		}
		else
		{
			return JustPressedButton( ButtonType.MoveUp );
		}
	}
	
	bool JustPressedDown()
	{
		if ( MogaIsConnected() )
		{
			return MogaKeyJustPressed( 20 ) 
				|| MogaAxisJustPressed( 1, false )				
				|| MogaAxisJustPressed( 14, false )				
				;
		}
		else
		{
			return JustPressedButton( ButtonType.MoveDown );
		}
	}
	
	/// <summary>
	/// Confirm comes from either of two Moga key codes when a Moga is connected, otherwise from the
	/// Fire button.
	/// </summary>
	bool JustPressedConfirm()
	{
		if ( MogaIsConnected() )
		{
			return MogaKeyJustPressed( 96 
									)
				|| MogaKeyJustPressed( 108 
									)
				;
		}
		else
		{
			return JustPressedButton( ButtonType.Fire );
		}
	}
	
	bool JustPressedButton( ButtonType a_Button )
	{
		return ControllerInputManager.Instance.ButtonJustPressed( a_Button );
	}
	
	/// <summary>
	/// Horizontal navigation over m_MainMenuButtons with wraparound. With four buttons, right from
	/// 3 gives 0 and left from 0 gives 3. While nothing is selected, right, left and confirm only
	/// select m_InitialButtonMainMenu, so the first confirm highlights and a second confirm
	/// presses.
	/// </summary>
	void UpdateMainMenu()
	{
		HandleBackButtonExitGame();

		if ( JustPressedRight() )
		{
			if ( m_CurrentButtonMainMenu == int.MinValue )
			{
				m_CurrentButtonMainMenu = m_InitialButtonMainMenu;
			}
			else
			{
				m_CurrentButtonMainMenu ++;
				
				if ( m_CurrentButtonMainMenu >= m_MainMenuButtons.Length )
				{
					m_CurrentButtonMainMenu = 0;
				}
			}
			
			UpdateSelectedButtonMainMenu();
		}
		
		if ( JustPressedLeft() )
		{
			if ( m_CurrentButtonMainMenu == int.MinValue )
			{
				m_CurrentButtonMainMenu = m_InitialButtonMainMenu;
			}
			else
			{
				m_CurrentButtonMainMenu --;
				
				if ( m_CurrentButtonMainMenu < 0 )
				{
					m_CurrentButtonMainMenu = m_MainMenuButtons.Length - 1;
				}
			}
			
			UpdateSelectedButtonMainMenu();
		}
		
		if ( JustPressedConfirm() )
		{
			if ( m_CurrentButtonMainMenu == int.MinValue )
			{
				m_CurrentButtonMainMenu = m_InitialButtonMainMenu;
				UpdateSelectedButtonMainMenu();
			}
			else
			{
				ActivateSelectedButtonMainMenu();
			}
		}
	}
	
	/// <summary>
	/// Repaints every main-menu button so only the selected index shows OVER; reading
	/// CurrentButtonMainMenu first requires a valid index.
	/// </summary>
	void UpdateSelectedButtonMainMenu()
	{
		SetDisplayPosition( CurrentButtonMainMenu.transform.position );
		
		for ( int i = 0; i < m_MainMenuButtons.Length; i++ )
		{
			if ( i == m_CurrentButtonMainMenu )
			{
				m_MainMenuButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.OVER );
			}
			else
			{
				m_MainMenuButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.NORMAL );
			}
		}
	}
	
    void ActivateSelectedButtonMainMenu()
    {
        Debug.Log("Going to activate the selected button - [" + CurrentButtonMainMenu.name + "]!", CurrentButtonMainMenu);
		CallButton( CurrentButtonMainMenu );
    }
	
	/// <summary>
	/// Same scheme as the main menu, over m_ScoreScreenButtons, except back presses
	/// m_ScoreScreenBackButton instead of quitting.
	/// </summary>
	void UpdateScoreScreen()
	{
		HandleBackButton( m_ScoreScreenBackButton );
		
		if ( JustPressedRight() )
		{
			if ( m_CurrentButtonScoreScreen == int.MinValue )
			{
				m_CurrentButtonScoreScreen = m_InitialButtonScoreScreen;
			}
			else
			{
				m_CurrentButtonScoreScreen ++;
				
				if ( m_CurrentButtonScoreScreen >= m_ScoreScreenButtons.Length )
				{
					m_CurrentButtonScoreScreen = 0;
				}
			}
			
			UpdateSelectedButtonScoreScreen();
		}
		
		if ( JustPressedLeft() )
		{
			if ( m_CurrentButtonScoreScreen == int.MinValue )
			{
				m_CurrentButtonScoreScreen = m_InitialButtonScoreScreen;
			}
			else
			{
				m_CurrentButtonScoreScreen --;
				
				if ( m_CurrentButtonScoreScreen < 0 )
				{
					m_CurrentButtonScoreScreen = m_ScoreScreenButtons.Length - 1;
				}
			}
			
			UpdateSelectedButtonScoreScreen();
		}
		
		if ( JustPressedConfirm() )
		{
			if ( m_CurrentButtonScoreScreen == int.MinValue )
			{
				m_CurrentButtonScoreScreen = m_InitialButtonScoreScreen;
				UpdateSelectedButtonScoreScreen();
			}
			else
			{
				ActivateSelectedButtonScoreScreen();
			}
		}
		
	}
	
	void UpdateSelectedButtonScoreScreen()
	{
		SetDisplayPosition( CurrentButtonScoreScreen.transform.position );
		
		for ( int i = 0; i < m_ScoreScreenButtons.Length; i++ )
		{
			if ( i == m_CurrentButtonScoreScreen )
			{
				m_ScoreScreenButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.OVER );
			}
			else
			{
				m_ScoreScreenButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.NORMAL );
			}
		}
	}
	
	void ActivateSelectedButtonScoreScreen()
	{
        Debug.Log("Going to activate the selected button in score screen - [" + CurrentButtonScoreScreen.name + "]!", CurrentButtonScoreScreen);
		CallButton( CurrentButtonScoreScreen );
	}
	
	/// <summary>
	/// Left and right wrap through levels, and up and down move focus to and from the back button.
	/// With Util.IsNonTHDBuild true and four buttons, right from 3 wraps to 1. Left from 1 gives 0,
	/// which is below 1, so it wraps to 3.
	/// </summary>
	void UpdateLevelSelect()
	{
		HandleBackButton( m_BackButtonLevelSelect );
		
		if ( JustPressedRight() && !m_LevelSelectSelectingBackButton )		
		{
			m_CurrentLevelSelectButton ++;
			
			if ( m_CurrentLevelSelectButton >= m_LevelSelectionButtons.Length )
			{
				m_CurrentLevelSelectButton = 0;
				
				if ( Util.IsNonTHDBuild )
					m_CurrentLevelSelectButton = 1;
			}
			
			UpdateSelectedButtonLevelSelect();
		}
		
		if ( JustPressedLeft() && !m_LevelSelectSelectingBackButton )		
		{
			m_CurrentLevelSelectButton --;
			
			if ( m_CurrentLevelSelectButton < 0 
				|| ( Util.IsNonTHDBuild && m_CurrentLevelSelectButton < 1 ) )
			{
				m_CurrentLevelSelectButton = m_LevelSelectionButtons.Length - 1;
			}
			
			UpdateSelectedButtonLevelSelect();
		}
		
		if ( JustPressedUp() )		
		{
			m_LevelSelectSelectingBackButton = true;
			
			UpdateSelectedButtonLevelSelect();
		}
		
		if ( JustPressedDown() )		
		{
			m_LevelSelectSelectingBackButton = false;
			
			UpdateSelectedButtonLevelSelect();
		}

		if ( JustPressedConfirm() )
		{
			ActivateSelectedButtonLevelSelect();
		}
		
	}
	
	/// <summary>
	/// When focus is on a level, the level button itself is pressed, so each left or right step
	/// invokes that level's method. Launching happens only through m_LevelSelectLaunchButton on
	/// confirm.
	/// </summary>
	void UpdateSelectedButtonLevelSelect()
	{
		if ( m_LevelSelectSelectingBackButton )
		{
			m_BackButtonLevelSelect.SetState( (int) UIButton.CONTROL_STATE.OVER );
		}
		else
		{
			m_BackButtonLevelSelect.SetState( (int) UIButton.CONTROL_STATE.NORMAL );
			CallButton( CurrentButtonLevelSelect );
		}
	}
	
	void ActivateSelectedButtonLevelSelect()
	{
		
		if ( m_LevelSelectSelectingBackButton )
		{
			Debug.Log("Going to go back from level select screen!");
			CallButton( m_BackButtonLevelSelect );
		}
		else
		{
			// Logs the index as the level id, while the launch itself is left to the launch
			// button's configured method.
			Debug.Log("Starting your selected level with id of [" + m_CurrentLevelSelectButton + "].");
			CallButton( m_LevelSelectLaunchButton );
		}
	}
	
	
	/// <summary>
	/// Vertical list with wraparound, where down moves forward and up moves back, plus the same
	/// int.MinValue first-press rule as the main menu.
	/// </summary>
	void UpdateControllerInputPopup()
	{
		HandleBackButton( m_ControllerInputBackButton );
		
		if ( JustPressedDown() )
		{
			if ( m_CurrentButtonControllerInputPopup == int.MinValue )
			{
				m_CurrentButtonControllerInputPopup = m_InitialButtonControllerInputPopup;
			}
			else
			{
				m_CurrentButtonControllerInputPopup ++;
				
				if ( m_CurrentButtonControllerInputPopup >= m_ControllerInputPopupButtons.Length )
				{
					m_CurrentButtonControllerInputPopup = 0;
				}
			}
			
			UpdateSelectedButtonControllerInputPopup();
		}
		
		if ( JustPressedUp() )
		{
			if ( m_CurrentButtonControllerInputPopup == int.MinValue )
			{
				m_CurrentButtonControllerInputPopup = m_InitialButtonControllerInputPopup;
			}
			else
			{
				m_CurrentButtonControllerInputPopup --;
				
				if ( m_CurrentButtonControllerInputPopup < 0 )
				{
					m_CurrentButtonControllerInputPopup = m_ControllerInputPopupButtons.Length - 1;
				}
			}
			
			UpdateSelectedButtonControllerInputPopup();
		}
		
		if ( JustPressedConfirm() )
		{
			if ( m_CurrentButtonControllerInputPopup == int.MinValue )
			{
				m_CurrentButtonControllerInputPopup = m_InitialButtonControllerInputPopup;
				UpdateSelectedButtonControllerInputPopup();
			}
			else
			{
				ActivateSelectedButtonControllerInputPopup();
			}
		}
	}
	
	void UpdateSelectedButtonControllerInputPopup()
	{
		SetDisplayPosition( CurrentButtonControllerInputPopup.transform.position );
		
		for ( int i = 0; i < m_ControllerInputPopupButtons.Length; i++ )
		{
			if ( i == m_CurrentButtonControllerInputPopup )
			{
				m_ControllerInputPopupButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.OVER );
			}
			else
			{
				m_ControllerInputPopupButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.NORMAL );
			}
		}
	}
	
	void ActivateSelectedButtonControllerInputPopup()
	{
		
		Debug.Log("Going to activate the selected button for controller input - [" + CurrentButtonControllerInputPopup.name + "]!", CurrentButtonControllerInputPopup);
		
		CallButton( CurrentButtonControllerInputPopup );
	}
	
	/// <summary>
	/// Same vertical scheme as the controller-input popup, over EZGUIButton entries and starting at
	/// m_InitialButtonSettings.
	/// </summary>
	void UpdateSettings()
	{
		HandleBackButton ( m_SettingsBackButton );
		
		if ( JustPressedDown() )
		{
			if ( m_CurrentButtonSettings == int.MinValue )
			{
				m_CurrentButtonSettings = m_InitialButtonSettings;
			}
			else
			{
				m_CurrentButtonSettings ++;
				
				if ( m_CurrentButtonSettings >= m_SettingsEZGUIButtons.Length )
				{
					m_CurrentButtonSettings = 0;
				}
			}
			
			UpdateSelectedButtonSettings();
		}
		
		if ( JustPressedUp() )
		{
			if ( m_CurrentButtonSettings == int.MinValue )
			{
				m_CurrentButtonSettings = m_InitialButtonSettings;
			}
			else
			{
				m_CurrentButtonSettings --;
				
				if ( m_CurrentButtonSettings < 0 )
				{
					m_CurrentButtonSettings = m_SettingsEZGUIButtons.Length - 1;
				}
			}
			
			UpdateSelectedButtonSettings();
		}
		
		if ( JustPressedConfirm() )
		{
			if ( m_CurrentButtonSettings == int.MinValue )
			{
				m_CurrentButtonSettings = m_InitialButtonSettings;
				UpdateSelectedButtonSettings();
			}
			else
			{
				ActivateSelectedButtonSettings();
			}
		}		
	}
	
	/// <summary>
	/// The highlight position comes from the plain button if present, otherwise from the toggle.
	/// Only the UIButton half gets OVER or NORMAL; toggle halves keep whatever state they have.
	/// </summary>
	void UpdateSelectedButtonSettings()
	{
		if ( CurrentButtonSettings.m_UIButton != null )
		{
			SetDisplayPosition( CurrentButtonSettings.m_UIButton.transform.position );
		}
		else if ( CurrentButtonSettings.m_ToggleButton != null )
		{
			SetDisplayPosition( CurrentButtonSettings.m_ToggleButton.transform.position );
		}
		
		for ( int i = 0; i < m_SettingsEZGUIButtons.Length; i++ )
		{
			if ( i == m_CurrentButtonSettings )
			{
				if ( m_SettingsEZGUIButtons[ i ].m_UIButton != null )
				{
					m_SettingsEZGUIButtons[ i ].m_UIButton.SetState( (int) UIButton.CONTROL_STATE.OVER );
				}
				
				if ( m_SettingsEZGUIButtons[ i ].m_ToggleButton != null )
				{
				}
			}
			else
			{
				if ( m_SettingsEZGUIButtons[ i ].m_UIButton != null )
				{
					m_SettingsEZGUIButtons[ i ].m_UIButton.SetState( (int) UIButton.CONTROL_STATE.NORMAL );
				}

				if ( m_SettingsEZGUIButtons[ i ].m_ToggleButton != null )
				{
				}
				
			}
		}
	}
	
	void ActivateSelectedButtonSettings()
	{
		CallButton( CurrentButtonSettings );
	}
	
	
	
	/// <summary>
	/// Back and confirm both press the credits back button, since there is nothing else to select.
	/// </summary>
	void UpdateCredits()
	{
		HandleBackButton ( m_CreditsBackButton );
		
		if ( JustPressedConfirm() )
		{
			CallButton( m_CreditsBackButton );
		}
	}
	
	/// <summary>
	/// Up and down wrap over m_LeaderboardsMainButtons from index 0, with no int.MinValue stage.
	/// Left and right press the scroll list's arrow buttons instead of moving the selection.
	/// </summary>
	void UpdateLeaderboardsMain()
	{
		HandleBackButton ( m_LeaderboardsMainBackButton );

		if ( JustPressedDown() )
		{
			m_CurrentButtonLeaderboardsMain ++;
			
			if ( m_CurrentButtonLeaderboardsMain >= m_LeaderboardsMainButtons.Length )
			{
				m_CurrentButtonLeaderboardsMain = 0;
			}
			
			UpdateSelectedButtonLeaderboardsMain();
		}

		if ( JustPressedUp() )
		{
			m_CurrentButtonLeaderboardsMain --;
			
			if ( m_CurrentButtonLeaderboardsMain < 0 )
			{
				m_CurrentButtonLeaderboardsMain = m_LeaderboardsMainButtons.Length - 1;
			}
			
			UpdateSelectedButtonLeaderboardsMain();
		}

		if ( JustPressedLeft() )
		{
			CallButton( m_ScrollListLeftButtonLeaderboardsMain);
		}

		if ( JustPressedRight() )
		{
			CallButton( m_ScrollListRightButtonLeaderboardsMain);
		}

		if ( JustPressedConfirm() )
		{
			ActivateSelectedButtonLeaderboardsMain();
		}
		
	}
	
	void UpdateSelectedButtonLeaderboardsMain()
	{
		if ( CurrentButtonLeaderboardsMain.m_UIButton != null )
		{
			SetDisplayPosition( CurrentButtonLeaderboardsMain.m_UIButton.transform.position );
		}
		else if ( CurrentButtonLeaderboardsMain.m_ToggleButton != null )
		{
			SetDisplayPosition( CurrentButtonLeaderboardsMain.m_ToggleButton.transform.position );
		}
		
		for ( int i = 0; i < m_LeaderboardsMainButtons.Length; i++ )
		{
			if ( i == m_CurrentButtonLeaderboardsMain )
			{
				if ( m_LeaderboardsMainButtons[ i ].m_UIButton != null )
				{
					m_LeaderboardsMainButtons[ i ].m_UIButton.SetState( (int) UIButton.CONTROL_STATE.OVER );
				}
				
				if ( m_LeaderboardsMainButtons[ i ].m_ToggleButton != null )
				{
					
				}
			}
			else
			{
				if ( m_LeaderboardsMainButtons[ i ].m_UIButton != null )
				{
					m_LeaderboardsMainButtons[ i ].m_UIButton.SetState( (int) UIButton.CONTROL_STATE.NORMAL );
				}

				if ( m_LeaderboardsMainButtons[ i ].m_ToggleButton != null )
				{
					
				}
				
			}
		}
	}
	
	void ActivateSelectedButtonLeaderboardsMain()
	{
		CallButton( CurrentButtonLeaderboardsMain );
	}
	
	/// <summary>
	/// Up and down presses only highlight the back button, and confirm presses it. The list itself
	/// moves while MoveUp or MoveDown is held.
	/// </summary>
	void UpdateLeaderboardsFactions()
	{
		HandleBackButton ( m_LeaderboardsFactionsBackButton );

		if ( JustPressedDown() || JustPressedUp() )
		{
			UpdateSelectedButtonLeaderboardsFactions();	
		}

		if ( JustPressedLeft() )
		{
			CallButton( m_ScrollListLeftButtonLeaderboardsFactions );
		}

		if ( JustPressedRight() )
		{
			CallButton( m_ScrollListRightButtonLeaderboardsFactions );
		}
		
		if ( JustPressedConfirm() )
		{
			ActivateSelectedButtonLeaderboardsFactions();
		}

		// Held scrolling reads ControllerInputManager directly, not Moga. Each frame the position
		// moves by speed times deltaTime, clamped to 0..1. At speed 0.5 and 60 fps that is about
		// 0.0083 per frame, so crossing the whole range takes 2 seconds.
		if ( ControllerInputManager.Instance.ButtonIsPressed( ButtonType.MoveDown )
			)
		{
			float move = m_LeaderboardsScrollListSpeed * Time.deltaTime;
			float pos = m_LeaderboardsFactionsScrollList.ScrollPosition + move;
			
			pos = Mathf.Clamp( pos, 0, 1f );
			
			m_LeaderboardsFactionsScrollList.ScrollListTo( pos );
		}
		
		if ( ControllerInputManager.Instance.ButtonIsPressed( ButtonType.MoveUp )
			)
		{
			float move = m_LeaderboardsScrollListSpeed * Time.deltaTime;
			// Mirror of the down case, subtracting the same per-frame step.
			float pos = m_LeaderboardsFactionsScrollList.ScrollPosition - move;
			
			pos = Mathf.Clamp( pos, 0, 1f );
			
			m_LeaderboardsFactionsScrollList.ScrollListTo( pos );
			
		}
		
		
	}
	
	void UpdateSelectedButtonLeaderboardsFactions()
	{
		m_LeaderboardsFactionsBackButton.SetState( (int) UIButton.CONTROL_STATE.OVER );
	}
	
	void ActivateSelectedButtonLeaderboardsFactions()
	{
		CallButton( m_LeaderboardsFactionsBackButton );
	}
	
	/// <summary>
	/// Same behaviour as the factions screen, applied to the regions list and its buttons.
	/// </summary>
	void UpdateLeaderboardsRegions()
	{
		HandleBackButton ( m_LeaderboardsRegionsBackButton );
		
		if ( JustPressedDown() || JustPressedUp() )
		{
			UpdateSelectedButtonLeaderboardsRegions();	
		}

		if ( JustPressedLeft() )
		{
			CallButton( m_ScrollListLeftButtonLeaderboardsRegions );
		}

		if ( JustPressedRight() )
		{
			CallButton( m_ScrollListRightButtonLeaderboardsRegions );
		}
		
		if ( JustPressedConfirm() )
		{
			ActivateSelectedButtonLeaderboardsRegions();
		}


		if ( ControllerInputManager.Instance.ButtonIsPressed( ButtonType.MoveDown )
			)
		{
			float move = m_LeaderboardsScrollListSpeed * Time.deltaTime;
			float pos = m_LeaderboardsRegionsScrollList.ScrollPosition + move;
			
			pos = Mathf.Clamp( pos, 0, 1f );
			
			m_LeaderboardsRegionsScrollList.ScrollListTo( pos );
		}
		
		if ( ControllerInputManager.Instance.ButtonIsPressed( ButtonType.MoveUp )
			)
		{
			float move = m_LeaderboardsScrollListSpeed * Time.deltaTime;
			float pos = m_LeaderboardsRegionsScrollList.ScrollPosition - move;
			
			pos = Mathf.Clamp( pos, 0, 1f );
			
			m_LeaderboardsRegionsScrollList.ScrollListTo( pos );
			
		}
	}
	
	void UpdateSelectedButtonLeaderboardsRegions()
	{
		m_LeaderboardsRegionsBackButton.SetState( (int) UIButton.CONTROL_STATE.OVER );
	}
	
	void ActivateSelectedButtonLeaderboardsRegions()
	{
		CallButton( m_LeaderboardsRegionsBackButton );
	}
	
	
	/// <summary>
	/// Missions has only a back button, pressed by both back and confirm; held up or down scrolls
	/// m_MissionsScrollList at the leaderboard speed.
	/// </summary>
	void UpdateMissions()
	{
		HandleBackButton ( m_MissionsBackButton );
		
		if ( JustPressedConfirm() )
		{
			CallButton( m_MissionsBackButton );
		}
		
		if ( ControllerInputManager.Instance.ButtonIsPressed( ButtonType.MoveDown ) )
		{
			float move = m_LeaderboardsScrollListSpeed * Time.deltaTime;
			float pos = m_MissionsScrollList.ScrollPosition + move;
			
			pos = Mathf.Clamp( pos, 0, 1f );
			
			m_MissionsScrollList.ScrollListTo( pos );
		}
		
		if ( ControllerInputManager.Instance.ButtonIsPressed( ButtonType.MoveUp ) )
		{
			float move = m_LeaderboardsScrollListSpeed * Time.deltaTime;
			float pos = m_MissionsScrollList.ScrollPosition - move;
			
			pos = Mathf.Clamp( pos, 0, 1f );
			
			m_MissionsScrollList.ScrollListTo( pos );
		}
	}
	
	/// <summary>
	/// Up and down move between hangar rows and stop at the top and bottom. Left and right act on
	/// whichever row has focus, and confirm presses the focused element.
	/// </summary>
	void UpdateHangar()
	{
		HandleBackButton( m_HangarBackButton );
		
		if ( JustPressedDown()
			)
		{
			if ( m_HangarLevel == HangarLevel.HangarBackButton )
			{
				m_HangarLevel = HangarLevel.HangarPurchaseOptions;
			}
			else if ( m_HangarLevel == HangarLevel.HangarPurchaseOptions )
			{
				m_HangarLevel = HangarLevel.HangarMenus;
			}
			
			UpdateSelectedHangarButton();
		}
		
		if ( JustPressedUp()
			)
		{
			if ( m_HangarLevel == HangarLevel.HangarPurchaseOptions )
			{
				m_HangarLevel = HangarLevel.HangarBackButton;
			}
			else if ( m_HangarLevel == HangarLevel.HangarMenus )
			{
				m_HangarLevel = HangarLevel.HangarPurchaseOptions;
			}
			
			UpdateSelectedHangarButton();			
		}
		
		
		// The bottom row wraps: with three buttons, right from 2 gives 0.
		if ( m_HangarLevel == HangarLevel.HangarMenus )
		{
			if ( JustPressedRight()
				)
			{
				m_CurrentButtonHangarBottomRow ++;
				
				if ( m_CurrentButtonHangarBottomRow >= m_HangarBottomRowButtons.Length )
				{
					m_CurrentButtonHangarBottomRow = 0;
				}
				
				UpdateSelectedHangarButton();
			}
			
			if ( JustPressedLeft()
				)
			{
				m_CurrentButtonHangarBottomRow --;
				
				if ( m_CurrentButtonHangarBottomRow < 0 )
				{
					m_CurrentButtonHangarBottomRow = m_HangarBottomRowButtons.Length - 1;
				}
				
				UpdateSelectedHangarButton();
			}
		}
		else if ( m_HangarLevel == HangarLevel.HangarPurchaseOptions )
		{
			// The purchase list clamps instead of wrapping. With five items at index 4, right
			// computes 5, which is clamped back to 4, and ScrollToItem still runs to that same
			// item.
			if ( JustPressedRight()
				)
			{
				m_CurrentHangarScrollListOption ++;
				
				if ( m_CurrentHangarScrollListOption >= CurrentHangarScrollList.Count )
				{
					m_CurrentHangarScrollListOption = CurrentHangarScrollList.Count - 1;
				}
				
				CurrentHangarScrollList.ScrollToItem( m_CurrentHangarScrollListOption, m_HangarScrollListTime );
				
				UpdateSelectedHangarButton();
			}
			
			if ( JustPressedLeft()
				)
			{
				m_CurrentHangarScrollListOption --;
				
				if ( m_CurrentHangarScrollListOption < 0 )
				{
					m_CurrentHangarScrollListOption = 0;
				}
				
				CurrentHangarScrollList.ScrollToItem( m_CurrentHangarScrollListOption, m_HangarScrollListTime );

				UpdateSelectedHangarButton();
			}
		}
		
		
		if ( JustPressedConfirm()
			)
		{
			ActivateSelectedHangarButton();
		}
	}
	
	/// <summary>
	/// Repaints all three rows so that at most one element shows OVER: the back button, the
	/// bottom-row button at m_CurrentButtonHangarBottomRow, or the purchase item at
	/// m_CurrentHangarScrollListOption.
	/// </summary>
	void UpdateSelectedHangarButton()
	{
		if ( m_HangarLevel == HangarLevel.HangarBackButton )
		{
			m_HangarBackButton.SetState( (int) UIButton.CONTROL_STATE.OVER );
		}
		else
		{
			m_HangarBackButton.SetState( (int) UIButton.CONTROL_STATE.NORMAL );
		}
		
		for ( int i = 0; i < m_HangarBottomRowButtons.Length; i++ )
		{
			if ( m_HangarLevel == HangarLevel.HangarMenus
				&& i == m_CurrentButtonHangarBottomRow )
			{
				m_HangarBottomRowButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.OVER );
			}
			else
			{
				m_HangarBottomRowButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.NORMAL );
			}
		}
		
		for ( int i = 0; i < CurrentHangarScrollList.Count; i++ )
		{
			// Each refresh looks up every list item's button with GetComponentInChildren; an item
			// without one is logged and skipped.
			var upgradeButton = CurrentHangarScrollList.GetItem( i ).gameObject.
										GetComponentInChildren<UIButton>();
			
			if ( upgradeButton == null )
			{
				Debug.LogWarning("Button is null for scroll list [" + CurrentHangarScrollList.name + "] for index [" + i + "].", CurrentHangarScrollList);
			}
			else
			{
				if ( m_HangarLevel == HangarLevel.HangarPurchaseOptions
					&& i == m_CurrentHangarScrollListOption )
				{
					upgradeButton.SetState( (int) UIButton.CONTROL_STATE.OVER );
				}
				else
				{
					upgradeButton.SetState( (int) UIButton.CONTROL_STATE.NORMAL );
				}
			}
		}
	}
	
	void ActivateSelectedHangarButton()
	{
		if ( m_HangarLevel == HangarLevel.HangarBackButton )
		{
			CallButton( m_HangarBackButton );
		}
		else if ( m_HangarLevel == HangarLevel.HangarMenus )
		{
			CallButton( CurrentHangarBottomRowButton );
		}
		else if ( m_HangarLevel == HangarLevel.HangarPurchaseOptions )
		{
			// Bounds-checks the index against the list's current Count before GetItem; an
			// out-of-range index only logs a warning.
			if ( m_CurrentHangarScrollListOption >= 0
				&& m_CurrentHangarScrollListOption < CurrentHangarScrollList.Count )
			{
				var upgradeButton = CurrentHangarScrollList.GetItem( m_CurrentHangarScrollListOption ).gameObject.
											GetComponentInChildren<UIButton>();
				CallButton( upgradeButton );
			}
			else
			{
				Debug.LogWarning( "Current option of [" + m_CurrentHangarScrollListOption + "] is out of range for scroll list [" + CurrentHangarScrollList.name + "]", CurrentHangarScrollList );
			}
		}
		
		// The highlight is reapplied after every confirm, whichever row was pressed.
		UpdateSelectedHangarButton();
	}
	
	/// <summary>
	/// Escape, from the keyboard only, presses popup button 0 if it is active and visible,
	/// otherwise button 1 if the array has at least two entries.
	/// </summary>
	void UpdateHangarPopup()
	{
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			if ( m_HangarPopupButtons[ 0 ].gameObject.active 
					&& ( !m_HangarPopupButtons[ 0 ].IsHidden() ) )
			{
				CallButton( m_HangarPopupButtons[ 0 ] );
			}
			else
			{
				if ( m_HangarPopupButtons.Length >= 2 )
				{
					CallButton( m_HangarPopupButtons[ 1 ] );	
				}
			}
		}
		
		// Steps right, wrapping, until it lands on an active, non-hidden button. The loop only
		// ends on such a button, so at least one must be visible while this screen is active.
		if ( JustPressedRight() )
		{
			do
			{
				m_CurrentHangarPopupOption ++;
			
				if ( m_CurrentHangarPopupOption >= m_HangarPopupButtons.Length )
				{
					m_CurrentHangarPopupOption = 0;
				}
			}			
			while ( 
				( !m_HangarPopupButtons[ m_CurrentHangarPopupOption ].gameObject.active ) 
					|| ( m_HangarPopupButtons[ m_CurrentHangarPopupOption ].IsHidden() ) 
				);

			UpdateSelectedButtonHangarPopup();
		}
		
		if ( JustPressedLeft() )
		{
			do
			{
				m_CurrentHangarPopupOption --;
				
				if ( m_CurrentHangarPopupOption < 0 )
				{
					m_CurrentHangarPopupOption = m_HangarPopupButtons.Length - 1;
				}
			} 
			while ( 
				( !m_HangarPopupButtons[ m_CurrentHangarPopupOption ].gameObject.active ) 
					|| ( m_HangarPopupButtons[ m_CurrentHangarPopupOption ].IsHidden() ) 
				);
			
			UpdateSelectedButtonHangarPopup();
		}
		
		if ( JustPressedConfirm() )
		{
			ActivateSelectedButtonHangarPopup();
		}
	}
	
	/// <summary>
	/// Reading CurrentHangarPopupButton can advance m_CurrentHangarPopupOption to a visible button
	/// before the loop below compares against it.
	/// </summary>
	void UpdateSelectedButtonHangarPopup()
	{
		SetDisplayPosition( CurrentHangarPopupButton.transform.position );
		
		for ( int i = 0; i < m_HangarPopupButtons.Length; i++ )
		{
			if ( i == m_CurrentHangarPopupOption )
			{
				m_HangarPopupButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.OVER );
			}
			else
			{
				m_HangarPopupButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.NORMAL );
			}
		}
	}
	
	void ActivateSelectedButtonHangarPopup()
	{
		
		Debug.Log("Going to activate the selected button in hangar popup - [" + CurrentHangarPopupButton.name + "]!", CurrentHangarPopupButton);
		CallButton( CurrentHangarPopupButton );
	}
	
	/// <summary>
	/// Up puts focus on the back button and down returns it to the topic row; left and right wrap
	/// through topics only while focus is on the row.
	/// </summary>
	void UpdateDatalogMain()
	{
		HandleBackButton( m_DatalogMainBackButton );
		
		if ( JustPressedUp() )
		{
			m_DatalogMainIsOnBackButton = true;
			UpdateSelectedButtonDatalogMain();
		}
		
		if ( JustPressedDown() )
		{
			m_DatalogMainIsOnBackButton = false;
			UpdateSelectedButtonDatalogMain();
		}
		
		if ( !m_DatalogMainIsOnBackButton )
		{
			if ( JustPressedLeft() )
			{
				m_CurrentDatalogMainButton --;
			
				if ( m_CurrentDatalogMainButton < 0 )
				{
					m_CurrentDatalogMainButton = m_DatalogMainButtons.Length - 1;
				}
				
				UpdateSelectedButtonDatalogMain();
			}
			
			if ( JustPressedRight() )
			{
				m_CurrentDatalogMainButton ++;
			
				if ( m_CurrentDatalogMainButton >= m_DatalogMainButtons.Length )
				{
					m_CurrentDatalogMainButton = 0;
				}
				
				UpdateSelectedButtonDatalogMain();
			}
		}
		
		if ( JustPressedConfirm() )
		{
			ActivateSelectedButtonDatalogMain();
		}
		
	}
	
	/// <summary>
	/// Highlights either the back button or one topic button, never both.
	/// </summary>
	void UpdateSelectedButtonDatalogMain()
	{
		if ( m_DatalogMainIsOnBackButton )
		{
			m_DatalogMainBackButton.SetState( (int) UIButton.CONTROL_STATE.OVER );
		}
		else
		{
			m_DatalogMainBackButton.SetState( (int) UIButton.CONTROL_STATE.NORMAL );
		}
		
		for ( int i = 0; i < m_DatalogMainButtons.Length; i++ )
		{
			if ( !m_DatalogMainIsOnBackButton
				&& i == m_CurrentDatalogMainButton )
			{
				m_DatalogMainButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.OVER );
			}
			else
			{
				m_DatalogMainButtons[ i ].SetState( (int) UIButton.CONTROL_STATE.NORMAL );
			}
		}
	}
	
	void ActivateSelectedButtonDatalogMain()
	{
		if ( m_DatalogMainIsOnBackButton )
		{
			CallButton( m_DatalogMainBackButton );
		}
		else
		{
			CallButton( CurrentDatalogMainButton );
		}
	}
	
	/// <summary>
	/// Up and down move through entries without wrapping, and the refresh runs only when the index
	/// actually changed. At 0, up computes -1, which is clamped to 0, and nothing is pressed again.
	/// Confirm and back both press the page's back button.
	/// </summary>
	void UpdateDatalogHumanity()
	{
		HandleBackButton( m_DatalogHumanityBackButton );
		
		if ( JustPressedUp() )
		{
			m_CurrentDatalogHumanityButton --;
			
			if ( m_CurrentDatalogHumanityButton < 0 )
			{
				m_CurrentDatalogHumanityButton = 0;
			}
			else
			{
				UpdateSelectedButtonDatalogHumanity();
			}
		}
		
		if ( JustPressedDown() )
		{
			m_CurrentDatalogHumanityButton ++;
			
			if ( m_CurrentDatalogHumanityButton >= m_DatalogHumanityButtons.Length )
			{
				m_CurrentDatalogHumanityButton = m_DatalogHumanityButtons.Length - 1;
			}
			else
			{
				UpdateSelectedButtonDatalogHumanity();
			}
		}
		
		if ( JustPressedConfirm() )
		{
			ActivateSelectedButtonDatalogHumanity();
		}
		
	}
	
	/// <summary>
	/// Keeps the back button highlighted, presses the selected entry's button, then scrolls the
	/// list to that entry over m_LeaderboardsScrollListSpeed seconds.
	/// </summary>
	void UpdateSelectedButtonDatalogHumanity()
	{
		m_DatalogHumanityBackButton.SetState( (int) UIButton.CONTROL_STATE.OVER );
		
		CallButton( CurrentDatalogHumanityButton );
		
		m_DatalogHumanityScrollList.ScrollToItem( m_CurrentDatalogHumanityButton, 
					m_LeaderboardsScrollListSpeed );
	}
	
	void ActivateSelectedButtonDatalogHumanity()
	{
		CallButton( m_DatalogHumanityBackButton );
	}
	
	/// <summary>
	/// Same behaviour as the Humanity page, using the Salvation fields.
	/// </summary>
	void UpdateDatalogSalvation()
	{
		HandleBackButton( m_DatalogSalvationBackButton );
		
		if ( JustPressedUp() )
		{
			m_CurrentDatalogSalvationButton --;
			
			if ( m_CurrentDatalogSalvationButton < 0 )
			{
				m_CurrentDatalogSalvationButton = 0;
			}
			else
			{
				UpdateSelectedButtonDatalogSalvation();
			}
		}
		
		if ( JustPressedDown() )
		{
			m_CurrentDatalogSalvationButton ++;
			
			if ( m_CurrentDatalogSalvationButton >= m_DatalogSalvationButtons.Length )
			{
				m_CurrentDatalogSalvationButton = m_DatalogSalvationButtons.Length - 1;
			}
			else
			{
				UpdateSelectedButtonDatalogSalvation();
			}
		}
		
		if ( JustPressedConfirm() )
		{
			ActivateSelectedButtonDatalogSalvation();
		}
		
	}
	
	void UpdateSelectedButtonDatalogSalvation()
	{
		m_DatalogSalvationBackButton.SetState( (int) UIButton.CONTROL_STATE.OVER );
		
		CallButton( CurrentDatalogSalvationButton );
		
		m_DatalogSalvationScrollList.ScrollToItem( m_CurrentDatalogSalvationButton, 
					m_LeaderboardsScrollListSpeed );
	}
	
	void ActivateSelectedButtonDatalogSalvation()
	{
		CallButton( m_DatalogSalvationBackButton );
	}
	
	
	/// <summary>
	/// Same behaviour as the Humanity page, using the Xenos fields.
	/// </summary>
	void UpdateDatalogXenos()
	{
		HandleBackButton( m_DatalogXenosBackButton );
		
		if ( JustPressedUp() )
		{
			m_CurrentDatalogXenosButton --;
			
			if ( m_CurrentDatalogXenosButton < 0 )
			{
				m_CurrentDatalogXenosButton = 0;
			}
			else
			{
				UpdateSelectedButtonDatalogXenos();
			}
		}
		
		if ( JustPressedDown() )
		{
			m_CurrentDatalogXenosButton ++;
			
			if ( m_CurrentDatalogXenosButton >= m_DatalogXenosButtons.Length )
			{
				m_CurrentDatalogXenosButton = m_DatalogXenosButtons.Length - 1;
			}
			else
			{
				UpdateSelectedButtonDatalogXenos();
			}
		}
		
		if ( JustPressedConfirm() )
		{
			ActivateSelectedButtonDatalogXenos();
		}
		
	}
	
	void UpdateSelectedButtonDatalogXenos()
	{
		m_DatalogXenosBackButton.SetState( (int) UIButton.CONTROL_STATE.OVER );
		
		CallButton( CurrentDatalogXenosButton );
		
		m_DatalogXenosScrollList.ScrollToItem( m_CurrentDatalogXenosButton, 
					m_LeaderboardsScrollListSpeed );
	}
	
	void ActivateSelectedButtonDatalogXenos()
	{
		CallButton( m_DatalogXenosBackButton );
	}
}
