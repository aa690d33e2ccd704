/*
 * Shows the current user's name, region, faction and passcode from GameManager in four text
 * fields, and lets the user edit them through a shared popup. OnUserInfoPressed opens the popup
 * and registers this component's handlers by name. OkayPressed creates or updates the user, then
 * asks the faction dialog to join the entered faction. The result of that join arrives later in
 * FactionCreationComplete. The fields are refreshed on enable, after Okay, and again when a
 * faction is joined or created.
 */
using UnityEngine;

// class which handles the change the settings for the user
public class ChangeUserDetailsButton : MonoBehaviour
{
	public scrPopupDialog m_PopupDialog;
	public FactionDialogScript m_FactionDialog;
	public SpriteText m_UsernameText;
	public SpriteText m_RegionText;
	public SpriteText m_FactionText;
	public SpriteText m_PasscodeText;
	
	private void OnEnable()
	{
		UpdateTextFields();
	}
	
	private void UpdateTextFields()
	{
		m_UsernameText.Text = GameManager.Instance.UserName;
		// A NoValue region shows as a blank field instead of being looked up as a name.
		if( GameManager.Instance.Region == ServerManager.RegionName.NoValue )
		{
			m_RegionText.Text = string.Empty;
		}
		else
		{
			m_RegionText.Text = ServerManager.GetFullStringFromRegionName( GameManager.Instance.Region );
		}
		
		m_FactionText.Text = GameManager.Instance.FactionName;
		m_PasscodeText.Text = GameManager.Instance.FactionPasscode;
	}
	
	private void OnUserInfoPressed()
	{
		m_PopupDialog.ShowDialog( I18n.GetI18nStringFromTag( "USERNAME" ), string.Empty, false, true, 
								  true, true, GameManager.Instance.UserName, GameManager.Instance.Region, 
								  GameManager.Instance.FactionName, I18n.GetI18nStringFromTag( "USER_DETAILS_POPUP_BODY" ) ); // show ok and cancel buttons, and show input a and b region boxes
		// The handlers are given as method names on this component, so renaming OkayPressed or
		// CancelPressed breaks the popup buttons; the third button also goes to OkayPressed.
		m_PopupDialog.SetButtonMethods( this, "OkayPressed", "CancelPressed", "OkayPressed" );
		m_PopupDialog.SetButtonText( I18n.GetI18nStringFromTag( "SAVE" ), I18n.GetI18nStringFromTag( "CANCEL" ), I18n.GetI18nStringFromTag( "OKAY" ) );
	}
	
	private void OkayPressed()
	{
		// A null or whitespace-only username keeps the popup open and changes nothing, not even
		// the faction.
		if( m_PopupDialog.EnteredTextString1 == null || m_PopupDialog.EnteredTextString1.Trim().Length == 0 ) // empty string
		{
			Debug.LogWarning( "Cannot enter empty string for username!" );
		}
		else
		{
			// update the player name if it has changed or the region has changed or the player is a new player
			if( m_PopupDialog.TextField1ValueChanged || m_PopupDialog.RegionChanged || GameManager.Instance.IsNewPlayer )
			{
				// A new player always goes through CreateNewUser, even when nothing in the popup
				// was edited.
				if( GameManager.Instance.IsNewPlayer )
				{
					GameManager.Instance.CreateNewUser( m_PopupDialog.EnteredTextString1, m_PopupDialog.SelectedRegion );
				}
				else
				{
					GameManager.Instance.UpdateUser( m_PopupDialog.EnteredTextString1, m_PopupDialog.SelectedRegion );
				}
			}
			
			// attempt to create the faction if it has changed since we last joined below...
			if( m_PopupDialog.TextField2ValueChanged ) 
			{
				// The join completes later, so the UpdateTextFields call below still shows the old
				// faction until FactionCreationComplete refreshes it.
				m_FactionDialog.TryToJoinFaction( m_PopupDialog.EnteredTextString2, new FactionDialogScript.FactionProcessingComplete( FactionCreationComplete ) );
			}
			
			m_PopupDialog.Disable();
			UpdateTextFields();
		}
	}
	
	private void FactionCreationComplete( FactionDialogScript.FactionJoinResult result, string factionID, string factionName, string passcode )
	{
		Debug.Log( "### FACTION CREATION COMPlETE - HIT CALLBACK! Result = [" + result.ToString() + "]." );
		
		if( result == FactionDialogScript.FactionJoinResult.Created || result == FactionDialogScript.FactionJoinResult.Joined )
		{			
			GameManager.Instance.UpdateUserFaction( factionID, factionName, passcode );
			
			UpdateTextFields();
		}
		else if( result == FactionDialogScript.FactionJoinResult.Left )
		{
			// On Left only the two faction fields are blanked; GameManager's faction values are
			// not touched here.
			m_FactionText.Text = string.Empty;
			m_PasscodeText.Text = string.Empty;
		}
	}
	
	private void CancelPressed()
	{
		m_PopupDialog.Disable();
	}
}
