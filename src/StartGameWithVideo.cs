using UnityEngine;
using System.Collections;

/// <summary>
/// Level button that shows a brief black splash before loading, and can restart the last played
/// level.
/// </summary>
public class StartGameWithVideo : MonoBehaviour
{	
	
	public string splashVideoFilename;
	// enter the level to load into the GameLevel1 script
	public string levelStringToLoad;
	public GameObject blackSplash;
	public scrPopupDialog m_PopupDialogScript;
	public FactionDialogScript m_FactionDialogScript;
	public bool unlocked;
	public string levelNameString;
	public Util.GameLevel m_GameLevel;
	protected scrAudioSequencer audio;
	
	public bool tryToPlayVideo = true;
	
	public GameObject lockedGraphic;
	
	// Use this for initialization
	void Start () {
		audio = FindObjectOfType(typeof(scrAudioSequencer)) as scrAudioSequencer;
		audio.PlayThemeMusic();
		// Lock state is applied only at Start; later changes to unlocked update the lock graphic
		// but not these colours or the disabled control.
		if(!unlocked)
		{
			UIButton button = GetComponent<UIButton>();
			(button as SpriteRoot).Color = Color.gray;
			button.controlIsEnabled = false;
			SpriteText[] texts = GetComponentsInChildren<SpriteText>();
			foreach(SpriteText text in texts)
			{
				text.Color = Color.gray;
			}
			PackedSprite img = GetComponentInChildren<PackedSprite>();
			if(img != null)
			{
				(img as SpriteRoot).SetColor(Color.gray);
			}
		}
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
				BeginPlayingGame();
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
				
				// Google Games builds, or a missing dialog, start play with no account created
				// here.
				if (m_PopupDialogScript != null && Util.IsGoogleGamesBuild == false)
				{
					m_PopupDialogScript.ShowDialog("Please enter your name", string.Empty, true, true, true, true, playerName, GameManager.Instance.Region, string.Empty, "Enter a name to join a Faction. This can be done at any time in the options menu.");
            		m_PopupDialogScript.SetButtonMethods(this, string.Empty, string.Empty, "OkayButtonPress");
				}
				else
				{
					// Skip over the prompt and join the game now (good luck!).
					BeginPlayingGame();
				}
            }
		}
		else
		{
			// Otherwise fire it up and start playing the game :)
			BeginPlayingGame();
		}
	}
	
	private void OkayButtonPress()
	{
		// Check the name entered is allowed first.
		if (m_PopupDialogScript.EnteredTextString1 == null || m_PopupDialogScript.EnteredTextString1.Trim().Length == 0)
		{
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
				BeginPlayingGame();
			}
            m_PopupDialogScript.Disable();
		}
    }
	
	private void FactionCompleteCallback(FactionDialogScript.FactionJoinResult result, string factionID, string factionName, string passcode)
	{
		Debug.Log("### JUST RECEIVED FACTION CALLBACK! Continuing to play the game now. Result = [" + result + "].");
		BeginPlayingGame();
	}
	
	private void BeginPlayingGame()
	{
		StartCoroutine(DoPlayButtonFunction());	
	}
	
	
	IEnumerator DoPlayButtonFunction()
	{
		// Determine what to do here. Some players go into the game with the Day 2 or Day 3 level loaded, since they played
		// it offline in "Legacy mode" before attempting to play online. In those cases we'll restart the level they had on now. But
		// if its an unknown string and they've just loaded up the app (new player, some old player, etc...) then we give them the 
		// Day 1 level by default.
		if (levelStringToLoad == string.Empty)
		{
			levelStringToLoad = PlayerPrefs.GetString("LastPlayedLevel", "scGameLevel_Master");
			levelNameString = PlayerPrefs.GetString("LastPlayedLevelName", "Infected");
			int gameLevel = PlayerPrefs.GetInt("LastPlayedGameLevel", (int)Util.GameLevel.Day1);
			m_GameLevel = (Util.GameLevel)gameLevel;
		}
		
		// Send the page tracker for Google Analytics.
		Google.analytics.logEvent("/RazorSalvation", "Game", "Play", levelStringToLoad, 1);
		
		// Save this in PlayerPrefs, so the pause menu knows what level we last played (in case we restart later, it will need this).
		PlayerPrefs.SetString("LastPlayedLevel", levelStringToLoad);
		PlayerPrefs.SetString("LastPlayedLevelName", levelNameString);
		PlayerPrefs.SetInt("LastPlayedGameLevel", (int)m_GameLevel);
		
		// Show the black splash screen briefly before loading.
		// This is an optionally skipped feature.
		if (tryToPlayVideo == true)
		{
			blackSplash.SetActiveRecursively(true);
			// Gives the splash a fraction of a second to show before the load starts.
			yield return new WaitForSeconds(0.2f);
		
			Debug.Log("Finished intro movie");
		}
		
		audio.PlayLevelMusic();
		
		// Load the level now!
		rzr_LevelLoadManager.Instance.LoadLevel(levelStringToLoad);
	}
	
	
	void Update()
	{
		// Show the locked graphic while this level is locked.
		if (lockedGraphic != null)
		{
			lockedGraphic.SetActiveRecursively(unlocked == false);
		}
	}

}
