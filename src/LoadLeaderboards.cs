/*
 * Controls the leaderboards button so that a new player gets an account before the scene loads.
 * The account comes either from details stored offline or from a name prompt, which is prefilled
 * with a Game Center alias or Facebook name. The scene load is then handed to m_GeneralAction.
 * DoBtnPress starts the path; the popup calls back OkayButtonPress, which creates the user and, if
 * the faction field was edited, waits for ReceivedFactionResult before loading.
 */
using UnityEngine;

public class LoadLeaderboards : MonoBehaviour
{
    public scrGeneralAction m_GeneralAction = null;
    public scrPopupDialog m_PopupDialog = null;
    public FactionDialogScript m_FactionDialog;

    void OnEnable()
    {
        // On NaCl the button's UIButton is disabled each time this component is enabled.
        if(Application.platform == RuntimePlatform.NaCl)
        {
            m_GeneralAction.gameObject.GetComponent<UIButton>().controlIsEnabled = false;
        }
    }///////////////////////////

    void DoBtnPress()
    {
        Debug.LogError("Using load leaderboards button!");

        if (GameManager.Instance.IsNewPlayer)
        {
            // With details saved offline, the account is created without a prompt and the scene
            // loads at once.
            if (ServerManager.DetailsSavedOffline())
            {
                GameManager.Instance.CreateNewUser(ServerManager.GetLocallyStoredUsername(), ServerManager.GetLocallyStoredRegion());
                LoadLeaderboardsScene();
                return;
            }
            else
            {
                string playerName = string.Empty;

                // The prefill prefers a Game Center alias, then the Facebook name, and otherwise
                // stays empty.
                if (GameCenterBinding.isPlayerAuthenticated())
                {
                    playerName = GameCenterBinding.playerAlias();
                }
                else if (GameManager.Instance.m_FacebookManager != null && GameManager.Instance.m_FacebookManager.m_CurrentPlayer != null)
                {
                    playerName = GameManager.Instance.m_FacebookManager.m_CurrentPlayer.m_FullName;
                }

                // With no popup, or in a Google Games build, control falls through and the scene
                // loads without any user being created.
                if (m_PopupDialog != null && !Util.IsGoogleGamesBuild)
                {
                    m_PopupDialog.ShowDialog("Please enter your name", string.Empty, true, true, true, true, playerName, GameManager.Instance.Region, string.Empty, "Enter a name to join a Faction. This can be done at any time in the options menu.");
                    m_PopupDialog.SetButtonMethods(this, string.Empty, string.Empty, "OkayButtonPress");
                    return;
                }
            }
        }

        LoadLeaderboardsScene();
    }///////////////////////////

    void OkayButtonPress()
    {
        // A null, blank or whitespace-only name returns before Disable, so the dialog stays open
        // and nothing is created.
        if (m_PopupDialog.EnteredTextString1 == null || m_PopupDialog.EnteredTextString1.Trim().Length == 0)
        {
            Debug.LogWarning("Please enter your name in the text field!");
            return;
        }

        Debug.Log("Okay was pressed! Your name entered was [" + m_PopupDialog.EnteredTextString1 + "] for the region [" + m_PopupDialog.SelectedRegion.ToString() + "]. Now creating a new account for you...");

        GameManager.Instance.CreateNewUser(m_PopupDialog.EnteredTextString1, m_PopupDialog.SelectedRegion);
		
		// post faction (if needed/desired)
		if (m_PopupDialog.TextField2ValueChanged)
		{
			// The scene load waits for the faction callback; ReceivedFactionResult loads it
			// whatever the result.
			m_FactionDialog.TryToJoinFaction(m_PopupDialog.EnteredTextString2, new FactionDialogScript.FactionProcessingComplete(ReceivedFactionResult));
		}
		else
		{
			LoadLeaderboardsScene();
		}
		
		// The dialog is disabled right after the join request is sent, not when its callback
		// arrives.
		m_PopupDialog.Disable();
    }///////////////////////////

	void ReceivedFactionResult(FactionDialogScript.FactionJoinResult result, string factionID, string factionName, string passcode)
	{
        Debug.Log("### JUST RECEIVED FACTION CALLBACK! Continuing to play the game now. Result = [" + result.ToString() + "].");
		LoadLeaderboardsScene();
	}///////////////////////////////

	private void LoadLeaderboardsScene()
	{
		m_GeneralAction.DoBtnPress();
	}
}
