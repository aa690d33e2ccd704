using UnityEngine;

/// <summary>
/// Level button; a copy with realLauncher set forwards its level to that launcher, which then loads
/// the chosen level.
/// </summary>
public class StartGameLauncher : MonoBehaviour {
	// enter the level to load into the GameLevel1 script
	public string levelStringToLoad;
	public scrPopupDialog m_PopupDialogScript;
	public FactionDialogScript m_FactionDialogScript;
	public bool unlocked;
	public string levelNameString;
	public Util.GameLevel m_GameLevel;
	protected scrAudioSequencer audio;
	public GameObject lockedGraphic;
	public GameObject unlockedGraphic;
	public StartGameLauncher realLauncher;
	public GameObject[] levelImages;
	public string[] levelNameTags;
	public string[] levelUnlocks;
	public SpriteText labelName;
	public SpriteText labelUnlock;
	
	private string unlockMessage;
	private StartGameLauncher selectedBtn;
	
	// Use this for initialization
	void Start () {	
		audio = FindObjectOfType(typeof(scrAudioSequencer)) as scrAudioSequencer;
		audio.PlayThemeMusic();
	}
	
	private void DoBtnPress()
	{
		// Do not start loading if the level is locked.
		if (unlocked == false)
		{
			return;
		}
		
		// First off, check to see if this is a new player, in which case we will need to create their player account.
		// We'll first check to see if we have a backup of their account details on the device, from a previous attempt at account creation.
		if (GameManager.Instance.IsNewPlayer)
		{
			// Retrieve the locally stored backup by pulling their name and region from PlayerPrefs.
			if (ServerManager.DetailsSavedOffline())
			{
				// A name and region saved by an earlier, unfinished attempt are reused without
				// asking again.
				GameManager.Instance.CreateNewUser(ServerManager.GetLocallyStoredUsername(), ServerManager.GetLocallyStoredRegion());
				StartSelectedLevel();
			}
			else
			{
				// Ask the player for a name, suggesting one from Game Center or Facebook.
				
				string playerName = string.Empty;
				if (GameCenterBinding.isPlayerAuthenticated())
				{
					// Game Center
					playerName = GameCenterBinding.playerAlias();
				}
				else if (GameManager.Instance.m_FacebookManager != null &&
					GameManager.Instance.m_FacebookManager.m_CurrentPlayer != null)
				{
					// Facebook
					playerName = GameManager.Instance.m_FacebookManager.m_CurrentPlayer.m_FullName;
				}
				
				// Google Games builds, or a missing dialog, start the level with no account
				// created here.
				if (m_PopupDialogScript != null && Util.IsGoogleGamesBuild == false)
				{
					m_PopupDialogScript.ShowDialog("Please enter your name", string.Empty, true, true, true, true, playerName, GameManager.Instance.Region, string.Empty, "Enter a name to join a Faction. This can be done at any time in the options menu.");
            		// Only the third button is wired, so the prompt can be closed only by OK.
            		m_PopupDialogScript.SetButtonMethods(this, string.Empty, string.Empty, "OkayButtonPress");
				}
				else
				{
					// Skip over the prompt and join the game now (good luck!).
					StartSelectedLevel();
				}
            }
		}
		else
		{
			// Otherwise fire it up and start playing the game :)
			StartSelectedLevel();
		}
	}
	
	private void OkayButtonPress()
	{
		// Check the name entered is allowed first.
		if (m_PopupDialogScript.EnteredTextString1 == null || m_PopupDialogScript.EnteredTextString1.Trim().Length == 0)
		{
			// An empty or whitespace-only name leaves the dialog open so the player can try again.
			Debug.LogWarning("Please enter your name in the text field!");
		}
		else
		{
			Debug.Log("Okay was pressed! Your name entered was [" + m_PopupDialogScript.EnteredTextString1 + "] for the region [" + m_PopupDialogScript.SelectedRegion.ToString() + "]. Now creating a new account for you...");
			// Do the creation process now.
			GameManager.Instance.CreateNewUser(m_PopupDialogScript.EnteredTextString1, m_PopupDialogScript.SelectedRegion);
			
			// Check if we have a valid looking faction argument the player entered. We don't hinge on people entering an empty square ("") since they 
			// could be doing so erroneously or may not yet have a faction.
			if (m_PopupDialogScript.TextField2ValueChanged)
			{
				// Assume the passcode was entered by the player, since we don't have a custom field any longer.
				m_FactionDialogScript.TryToJoinFaction(m_PopupDialogScript.EnteredTextString2, new FactionDialogScript.FactionProcessingComplete(FactionCompleteCallback));	
			}
			else
			{
				StartSelectedLevel();
			}
            m_PopupDialogScript.Disable();
		}
    }
	
	private void FactionCompleteCallback(FactionDialogScript.FactionJoinResult result, string factionID, string factionName, string passcode)
	{
		Debug.Log("### JUST RECEIVED FACTION CALLBACK! Continuing to play the game now. Result = [" + result + "].");
		StartSelectedLevel();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnEnable()
	{
		// Unlock state is worked out only on the forwarding copies; the real launcher gets it
		// through SelectLevel.
		if(realLauncher != null)
		{
			lockedGraphic.SetActiveRecursively(false);
			int saves = 0;
			if(GameManager.Instance.m_PlayerDetails != null)
			{
				// Unlocking uses the Saves leaderboard score; with no player details it counts as
				// zero.
				saves = GameManager.Instance.m_PlayerDetails.GetLeaderboardScore(ServerManager.LeaderboardId.Saves);

			}
			unlockMessage = string.Empty;
			if (m_GameLevel == Util.GameLevel.Day1)
			{
				// If this level is day 1, then we should always automatically unlock it.
				unlocked = true;
				if(Util.IsNonTHDBuild)
				{
					SelectLevel();
				}
			}
			if (m_GameLevel == Util.GameLevel.Day2)
			{
				// Day 2 needs 10 saves; with 3 saves the message asks for 7 more.
				unlocked = saves >= 10;
				if(saves < 10)
				{
					unlockMessage = I18n.GetI18nStringFromTag("SAVE") + " " + (10 - saves) + " " + I18n.GetI18nStringFromTag("HUMANS_TO_UNLOCK");
				}
				
			}
			if (m_GameLevel == Util.GameLevel.Day3)
			{
				// Day 3 needs 25; with 10 saves it asks for 15 more.
				unlocked = saves >= 25;
				if(saves < 25)
				{
					unlockMessage = I18n.GetI18nStringFromTag("SAVE") + " " + (25 - saves) + " " + I18n.GetI18nStringFromTag("HUMANS_TO_UNLOCK");
				}
			}
			if (m_GameLevel == Util.GameLevel.nVidiaSpecial)
			{
				// This game play mode is always unlocked.
				unlocked = true;
				// Which level is preselected depends on the build type.
				if(Util.IsTHDBuild)
				{
					SelectLevel();
				}
			}

			if(unlocked)
			{
				(GetComponent<UIButton>() as SpriteRoot).SetColor(Color.white);
			}
			else
			{
				(GetComponent<UIButton>() as SpriteRoot).SetColor(Color.grey);
			}
		}
	}
	
	private void StartSelectedLevel()
	{
		// Send the page tracker for Google Analytics.
		Google.analytics.logPageView("/RazorSalvation_Game_Play_" + levelStringToLoad);
		
		// Save this in PlayerPrefs, so the pause menu knows what level we last played (in case we restart later, it will need this).
		PlayerPrefs.SetString("LastPlayedLevel", levelStringToLoad);
		// Stored so a later restart from the pause menu knows which level to reload.
		PlayerPrefs.SetString("LastPlayedLevelName", levelNameString);
		PlayerPrefs.SetInt("LastPlayedGameLevel", (int)m_GameLevel);
		
		audio.PlayLevelMusic();
		
		// Load the level now!
		rzr_LevelLoadManager.Instance.LoadLevel(levelStringToLoad);
	}
	
	public void SetSelectedLevel(StartGameLauncher btn, string levelString, string levelName, Util.GameLevel level, bool isUnlocked, string message)
	{
		// Mark the button as selected and update any necessary information about this level.
		levelStringToLoad = levelString;
		if(Util.IsTHDBuild)
		{
			// THD builds load a scene variant with the "_THD" suffix added to the name.
			levelStringToLoad += "_THD";
		}
		levelNameString = levelName;
		m_GameLevel = level;
		// Only the previously selected button's marker is cleared, so just one button shows
		// selected.
		if(selectedBtn != null)
		{
			selectedBtn.lockedGraphic.SetActiveRecursively(false);
		}
		selectedBtn = btn;
		selectedBtn.lockedGraphic.SetActiveRecursively(true);
		
		// Update the graphic over the level info to show which level we have selected.
		// Magic number "4" is the number of levels.
		for (int i = 0; i < 4; i++)
		{
			if (i < levelImages.Length)
			{
				if (i == (int)level)
				{
					levelImages[i].SetActiveRecursively(true);
				}
				else
				{
					levelImages[i].SetActiveRecursively(false);
				}
			}
		}
		
		// Update the labelName with a relevant string to show which level is selected. If it also locked, we'll display that too.
		if (isUnlocked == false)
		{
			// The level enum value indexes levelNameTags, so the array must have an entry for
			// every level.
			labelName.Text = I18n.GetI18nStringFromTag(levelNameTags[(int)level]) + "\n" + message;
		}
		else
		{
			labelName.Text = I18n.GetI18nStringFromTag(levelNameTags[(int)level]);
		}
		unlocked = isUnlocked;
		unlockedGraphic.SetActiveRecursively(unlocked);
		lockedGraphic.SetActiveRecursively(!unlocked);
	}

	public void SelectLevel()
	{
		if(realLauncher != null)
		{
			realLauncher.SetSelectedLevel(this, levelStringToLoad, levelNameString, m_GameLevel, unlocked, unlockMessage);
		}
	}
}
