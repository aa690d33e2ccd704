/*
 * Runs a dialog that takes the player through joining or creating a named faction using
 * asynchronous server calls. TryToJoinFaction stores the caller's callback, subscribes to
 * GameManager's server response and error events, and sends a join without a passcode. The replies
 * then choose the next panel: a passcode prompt, a create prompt, a joined summary or an error.
 * Button presses send follow-up requests or end the flow, and every ending goes through Complete,
 * which hides and unsubscribes the dialog before passing a FactionJoinResult to the callback.
 */
using System;
using UnityEngine;

public class FactionDialogScript : MonoBehaviour 
{	
	public SpriteText m_Title;
	public GameObject m_ButtonsParent;
	
	public GameObject m_LoadingParent;
	public GameObject m_LoadingWheel;
	public SpriteText m_LoadingText;
	
	public GameObject m_JoiningFactionParent;
	public SpriteText m_JoiningFactionBody;
	public SpriteText m_JoiningFactionName;
	public SpriteText m_JoiningFactionError;
	public UITextField m_JoiningFactionPasscodeField;
	
	public GameObject m_CreatingFactionParent;
	public SpriteText m_CreatingFactionBody;
	public SpriteText m_CreatingFactionFactionName;
	
	public GameObject m_FactionJoinedParent;
	public SpriteText m_FactionJoinedBody;
	public SpriteText m_FactionJoinedBody2;
	public SpriteText m_FactionJoinedFactionName;
	public SpriteText m_FactionJoinedPasscode;
	
	public GameObject m_FactionErrorParent;
	public SpriteText m_FactionErrorBody;
	
	public UIButton m_YesButton;
	public UIButton m_NoButton;
	public UIButton m_OkButton;
	
	public GameObject m_Dialog;
	
	public string m_DefaultYesButtonTextTag = "JOIN";
	public string m_DefaultNoButtonTextTag = "CANCEL";
	public string m_DefaultOkayButtonTextTag = "OK";

	/// <summary>
	/// Complete sets this to null after calling it, so a later Complete reports nothing to the same
	/// caller.
	/// </summary>
	public FactionProcessingComplete m_FactionCallback;
	
	public bool m_IsCreatingNewFaction;
	
	bool m_ErrorCreatingFaction;

	/// <summary>
	/// The count starts at -1, and Disable sets it back to -1 at the end of each flow.
	/// </summary>
	int m_NumIncorrectPasscodeAttempts = -1;
	string m_FactionNameToJoin = string.Empty;
	/// <summary>
	/// This is the passcode last sent by YesButtonPressed. OnServerResponse uses it when the server
	/// reply has no passcode.
	/// </summary>
	string m_FactionPasscode = string.Empty;
	/// <summary>
	/// This holds the last parsed team reply. OkButtonPressed reports its ID, name and passcode for
	/// Created or Joined.
	/// </summary>
	TeamResponse m_FactionServerResponse;
	
	private string DefaultYesButtonText
	{
		get{
			return I18n.GetI18nStringFromTag(m_DefaultYesButtonTextTag);
		}
	}
	
	private string DefaultNoButtonText
	{
		get{
			return I18n.GetI18nStringFromTag(m_DefaultNoButtonTextTag);
		}
	}
	
	private string DefaultOkayButtonText
	{
		get{
			return I18n.GetI18nStringFromTag(m_DefaultOkayButtonTextTag);
		}
	}
	
	/// <summary>
	/// A null field text reads as empty, and a null value is written as empty, so Trim and Replace
	/// can be called on the result without null checks.
	/// </summary>
	public string EnteredPasscode
	{
		get{
			if(m_JoiningFactionPasscodeField.Text == null)
				return string.Empty;
			else
				return m_JoiningFactionPasscodeField.Text;
		}
		
		set{
			if(value == null)
				m_JoiningFactionPasscodeField.Text = string.Empty;
			else
				m_JoiningFactionPasscodeField.Text = value;
		}
	}
	
	/// <summary>
	/// Disable runs first, so the dialog is hidden and its server handlers removed before the
	/// caller is told the result.
	/// </summary>
	private void Complete(FactionJoinResult result, string factionID, string factionName, string passcode)
	{
		Debug.Log("Just finished with the factions - result = [" + result.ToString() + "].");

		Disable();

		if(m_FactionCallback != null)
		{
			m_FactionCallback(result, factionID, factionName, passcode);
			m_FactionCallback = null;
		}
	}

	public void TryToJoinFaction(string factionName, FactionProcessingComplete callback)
	{
		m_FactionCallback = callback;
		EnteredPasscode = string.Empty;

		if(factionName == null || factionName.Trim().Length == 0)
		{
			Debug.LogWarning("Trying to join an empty faction name - going to leave the faction if it exists and continue!");

			// When the name is blank, the leave request is sent and Left is reported at once
			// without waiting for the reply; if there is no faction to leave, the result is
			// Failed.
			if(GameManager.Instance.IsInFaction)
			{
				ServerManager.LeaveTeamAsync(GameManager.Instance.FactionName);
				Complete(FactionJoinResult.Left, string.Empty, string.Empty, string.Empty);
			}
			else
			{
				Complete(FactionJoinResult.Failed, string.Empty, string.Empty, string.Empty);
			}
		}
		else
		{
			// The handlers are added only on this path, and Disable removes them when Complete
			// ends the flow.
			GameManager.Instance.ServerResponseDelegate += new GameManager.ServerResponseHandler(OnServerResponse);
			GameManager.Instance.ServerResponseErrorDelegate += new GameManager.ServerResponseErrorHandler(OnServerResponseError);

			m_FactionNameToJoin = factionName;

			BeginJoiningFaction();
		}
	}

	private void BeginJoiningFaction()
	{
		Debug.Log("Trying to join faction [" + m_FactionNameToJoin + "] to see if it is new or existing.");
		ServerManager.JoinTeamAsync(m_FactionNameToJoin);
		ShowLoadingScreen(I18n.GetI18nStringFromTag("JOINING_FACTION") + "...");
	}
	
	/// <summary>
	/// This hides every content panel and the buttons, so each Show method after it only has to
	/// switch off the loading panel and switch on its own panel.
	/// </summary>
	private void ShowLoadingScreen(string loadingText)
	{
		Debug.Log("Showing loading screen...");
		m_Dialog.SetActiveRecursively(true);
		
		m_JoiningFactionParent.SetActiveRecursively(false);
		m_CreatingFactionParent.SetActiveRecursively(false);
		m_FactionJoinedParent.SetActiveRecursively(false);
		m_FactionErrorParent.SetActiveRecursively(false);
		
		m_LoadingParent.SetActiveRecursively(true);
		m_LoadingText.Text = loadingText;

		m_Title.Text = string.Empty;
		m_ButtonsParent.SetActiveRecursively(false);
	}
	
	private void ShowJoiningFactionScreen(string factionName)
	{
		Debug.Log("Showing joining faction screen...");
		
		m_IsCreatingNewFaction = false;
		
		m_LoadingParent.SetActiveRecursively(false);
		m_JoiningFactionParent.SetActiveRecursively(true);

		m_Title.Text = I18n.GetI18nStringFromTag("JOINING_FACTION");
		m_JoiningFactionName.Text = factionName;

		// For example, the first ID 20 error moves the count from -1 to 0, so the error line stays
		// hidden; a second ID 20 error makes it 1, and the line appears.
		if(m_NumIncorrectPasscodeAttempts > 0)
		{
			Debug.LogWarning("User has now tried " + m_NumIncorrectPasscodeAttempts + " wrong attempts at the faction passcode.");
			m_JoiningFactionError.Hide(false);
		}
		else
		{
			m_JoiningFactionError.Hide(true);
		}

		ShowButtons(false);
		ResetButtonText();
	}
	
	/// <summary>
	/// This marks the flow as creating, which changes both what YesButtonPressed sends and which
	/// result OkButtonPressed reports. The Yes label is set after the reset so the reset does not
	/// overwrite it.
	/// </summary>
	private void ShowCreatingFactionScreen(string factionName)
	{
		Debug.Log("Showing creating faction screen...");

		m_IsCreatingNewFaction = true;
		
		m_LoadingParent.SetActiveRecursively(false);
		m_CreatingFactionParent.SetActiveRecursively(true);

		m_Title.Text = I18n.GetI18nStringFromTag("CREATING_FACTION");
		m_CreatingFactionFactionName.Text = factionName;

		ShowButtons(false);
		ResetButtonText();
		SetYesButtonText(I18n.GetI18nStringFromTag("CREATE"));
	}
	
	/// <summary>
	/// Both a successful join and a successful create lead here, and only the OK button is offered.
	/// </summary>
	private void ShowFactionJoinedScreen(string factionName, string passcode)
	{
		Debug.Log("Showing faction joined screen...");

		m_LoadingParent.SetActiveRecursively(false);
		m_FactionJoinedParent.SetActiveRecursively(true);

		m_Title.Text = I18n.GetI18nStringFromTag("JOINED_FACTION_TITLE");
		m_FactionJoinedFactionName.Text = factionName;
		m_FactionJoinedPasscode.Text = passcode;

		ShowButtons(true);
	}
	
	private void ShowFactionError(string error)
	{
		Debug.Log("Showing faction error screen...");

		// Cleared again in Disable; until then the OK press completes as Failed.
		m_ErrorCreatingFaction = true;
		
		m_LoadingParent.SetActiveRecursively(false);
		m_FactionErrorParent.SetActiveRecursively(true);

		m_Title.Text = I18n.GetI18nStringFromTag("FACTION_ERROR");
		m_FactionErrorBody.Text = error;

		ShowButtons(true);
	}
	
	public void ShowDialog(string title, string body, string factionName, bool okay)
	{
		m_Title.Text = title;
	}
	
	private void ShowButtons(bool okay)
	{
		if(okay)
		{
			m_YesButton.gameObject.SetActiveRecursively(false);
			m_NoButton.gameObject.SetActiveRecursively(false);
			m_OkButton.gameObject.SetActiveRecursively(true);
		}
		else
		{
			m_YesButton.gameObject.SetActiveRecursively(true);
			m_NoButton.gameObject.SetActiveRecursively(true);
			m_OkButton.gameObject.SetActiveRecursively(false);
		}
	}
	
	void NoButtonPressed()
	{
		Complete(FactionJoinResult.Cancelled, string.Empty, string.Empty, string.Empty);
	}
	
	/// <summary>
	/// On the create screen, Yes sends the create request. On the passcode screen, a blank passcode
	/// is ignored and the prompt stays open; any other passcode is sent with a new join request.
	/// </summary>
	void YesButtonPressed()
	{
		if(m_IsCreatingNewFaction)
		{
			// Create the faction
			ShowLoadingScreen("Creating faction with name [" + m_FactionNameToJoin + "]...");
			ServerManager.CreateNewTeamAsync(m_FactionNameToJoin);
		}
		else
		{
			// Try to add the passcode
			if(EnteredPasscode != null && EnteredPasscode.Trim().Length > 0)
			{
				Debug.Log("Trying to join faction [" + m_FactionNameToJoin + "] using the entered passcode.");

				m_FactionPasscode = EnteredPasscode;
				ServerManager.JoinTeamAsync(m_FactionNameToJoin, m_FactionPasscode);
				ShowLoadingScreen(I18n.GetI18nStringFromTag("JOINING_FACTION") + "...");
			}
			else
			{
				Debug.LogWarning("Empty passcode entered - please try again!");
			}
		}
	}
	
	/// <summary>
	/// The error flag is checked first, so an error screen reports Failed even during a create
	/// flow. Otherwise m_IsCreatingNewFaction chooses between Created and Joined.
	/// </summary>
	void OkButtonPressed()
	{
		if(m_ErrorCreatingFaction)
		{
			Complete(FactionJoinResult.Failed, string.Empty, string.Empty, string.Empty);
		}
		else if(m_IsCreatingNewFaction)
		{
			Complete(FactionJoinResult.Created, m_FactionServerResponse.m_TeamID, m_FactionServerResponse.m_TeamName, m_FactionServerResponse.m_Passcode);
		}
		else
		{
			Complete(FactionJoinResult.Joined, m_FactionServerResponse.m_TeamID, m_FactionServerResponse.m_TeamName, m_FactionServerResponse.m_Passcode);
		}
	}
	
	/// <summary>
	/// A successful TeamJoin or TeamCreate reply ends on the joined screen, and a successful
	/// TeamLeave starts the join without a passcode again. Other message types are ignored.
	/// </summary>
	void OnServerResponse(ServerStateObject serverStateObject, string response)
	{
		if(serverStateObject.MessageType == ServerMessageType.TeamJoin || serverStateObject.MessageType == ServerMessageType.TeamCreate)
		{
			// Parse the serverResponse for the team name and passcode
			m_FactionServerResponse = ServerManager.GetTeamResponse(response);

			// When the reply has no passcode, the passcode the player entered is shown and
			// reported instead.
			if(m_FactionServerResponse.m_Passcode == null || m_FactionServerResponse.m_Passcode.Trim().Length == 0)
			{
				m_FactionServerResponse.m_Passcode = m_FactionPasscode;
			}
			
			if(serverStateObject.MessageType == ServerMessageType.TeamCreate)
			{
				ShowFactionJoinedScreen(m_FactionServerResponse.m_TeamName, m_FactionServerResponse.m_Passcode);
			}
			else if(serverStateObject.MessageType == ServerMessageType.TeamJoin)
			{
				ShowFactionJoinedScreen(m_FactionServerResponse.m_TeamName, m_FactionServerResponse.m_Passcode);
			}
		}
		else if(serverStateObject.MessageType == ServerMessageType.TeamLeave)
		{
			Debug.Log("You just left the team successfully. Joining new team...");
			BeginJoiningFaction();
		}
	}
	
	void OnServerResponseError(ServerStateObject serverStateObject, string response, string errorMessage)
	{
		// The result is checked for null before each ID test; on TeamJoin, a null result or an ID
		// not listed here falls through to the general error screen.
		ServerError serverError = ServerManager.ParseServerError(response);

		if(serverStateObject.MessageType == ServerMessageType.TeamCreate)
		{
			Debug.LogError("Just received an error on team creation! Response = [" + response +
			               "], errorMessage = [" + errorMessage + "].");
			// On a create error the dialog completes as Failed and closes.
			Complete(FactionJoinResult.Failed, string.Empty, string.Empty, string.Empty);
		}
		else if(serverStateObject.MessageType == ServerMessageType.TeamJoin)
		{
			if(serverError != null && serverError.ErrorID == 15)
			{
				// No team - we can create them now
				ShowCreatingFactionScreen(m_FactionNameToJoin);
			}
			else if(serverError != null && serverError.ErrorID == 20)
			{
				// The count goes up before the prompt is rebuilt, so ShowJoiningFactionScreen sees
				// the new value when it decides whether to show the error line.
				m_NumIncorrectPasscodeAttempts++;

				// Show passcode input
				ShowJoiningFactionScreen(m_FactionNameToJoin);
			}
			else if(serverError != null && serverError.ErrorID == 5)
			{
				// Try to join the first time to see if we're able to create or not
				Debug.Log("Trying to join faction [" + m_FactionNameToJoin + "] to see if it is new or existing.");
				ServerManager.JoinTeamAsync(m_FactionNameToJoin);
				ShowLoadingScreen(I18n.GetI18nStringFromTag("JOINING_FACTION") + "...");
			}
			else
			{
				Debug.LogWarning("Just received an error from the server on TeamJoin! Respone = [" + response +
				                 "], error Message = [" + errorMessage + "].");

				// The OK press on this screen reports Failed.
				ShowFactionError(I18n.GetI18nStringFromTag("UNABLE_TO_CONNECT"));
			}
		}
		else if(serverStateObject.MessageType == ServerMessageType.TeamLeave)
		{
			Debug.LogWarning("Error thrown when trying to leave a team - probably never a part of it - continue joining. Response = [" + response +
			                 "], error message = [" + errorMessage + "].");
			// A failed leave still goes on to the join, the same as a successful one.
			BeginJoiningFaction();
		}
	}
	
	public void SetYesButtonText(string yesButtonText)
	{
		m_YesButton.Text = yesButtonText;
	}
	
	public void SetNoButtonText(string noButtonText)
	{
		m_NoButton.Text = noButtonText;
	}
	
	public void SetOkayButtonText(string okayButtonText)
	{
		m_OkButton.Text = okayButtonText;
	}
	
	public void SetButtonText(string yesButtonText, string noButtonText, string okayButtonText)
	{
		SetYesButtonText(yesButtonText);
		SetNoButtonText(noButtonText);
		SetOkayButtonText(okayButtonText);
	}
	
	/// <summary>
	/// The three labels are set back from the inspector tags. Disable and each decision screen call
	/// this, so a Create label from an earlier screen does not stay on the Yes button.
	/// </summary>
	public void ResetButtonText()
	{
		SetYesButtonText(DefaultYesButtonText);
		SetNoButtonText(DefaultNoButtonText);
		SetOkayButtonText(DefaultOkayButtonText);
	}
	
	void Start()
	{
		m_Dialog.SetActiveRecursively(false);
		m_JoiningFactionPasscodeField.AddValueChangedDelegate(FactionPasscodeInputChanged);
	}
	
	public void Disable()
	{
		// Reset back
		ResetButtonText();

		// Removing a new delegate instance works because C# delegates are equal when they wrap the
		// same method on the same object; removing one that was never added does nothing.
		GameManager.Instance.ServerResponseDelegate -= new GameManager.ServerResponseHandler(OnServerResponse);
		GameManager.Instance.ServerResponseErrorDelegate -= new GameManager.ServerResponseErrorHandler(OnServerResponseError);

		m_NumIncorrectPasscodeAttempts = -1;
		m_ErrorCreatingFaction = false;
		
		m_Dialog.SetActiveRecursively(false);
	}
	
	public enum FactionJoinResult
	{
		Created,
		Joined,
		Failed,
		Cancelled,
		Left
	}
	
	void FactionPasscodeInputChanged(IUIObject obj) 
	{
		ProcessFactionPasscodeInput();
	}
	
	/// <summary>
	/// Every '|' and ',' is removed, so "ab|c,d" becomes "abcd". The field is written back only
	/// when something was removed.
	/// </summary>
	void ProcessFactionPasscodeInput()
	{
		string enteredPasscode = EnteredPasscode;
		
		enteredPasscode = enteredPasscode.Replace("|", string.Empty);
		enteredPasscode = enteredPasscode.Replace(",", string.Empty);
		
		if(enteredPasscode != EnteredPasscode)
		{
			EnteredPasscode = enteredPasscode;
		}
	}
	
	public delegate void FactionProcessingComplete(FactionJoinResult result, string factionID, string factionName, string passcode);
}
