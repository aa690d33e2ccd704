/*
 * A reusable modal dialog that shows a title and body with either Yes and No buttons or a single
 * Okay button, plus optional name and faction text fields and a region scroll list. Callers fill
 * it with ShowDialog and then name, through SetButtonMethods, the methods the buttons invoke;
 * Disable hides it and clears its state. ShowDialog snapshots the prefilled values so the Changed
 * properties can tell what the user edited, and it defers the region scroll to the next Update.
 * Showing and hiding both update the ControllerButtonChoiceManager popup state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scrPopupDialog : MonoBehaviour
{
    public SpriteText sptTitle;
    public SpriteText sptBody;
    public UIButton btnYes;
    public UIButton btnNo;
    public UIButton btnOkay;
    public UITextField m_TextField;
    public GameObject m_RegionSelectParent;
    public UIScrollList m_RegionSelectScrollList;
	public SpriteText m_TextField2Title;
	public UITextField m_TextField2;
    public GameObject dialog;

    /// <summary>
    /// Localisation tags, looked up through I18n each time a default button text is read.
    /// </summary>
    public string m_DefaultYesButtonTextTag = "YES";
    public string m_DefaultNoButtonTextTag = "NO";
    public string m_DefaultOkayButtonTextTag = "OK";

    /// <summary>
    /// Field values as prefilled by the last ShowDialog, used to detect edits; Disable sets them
    /// back to null.
    /// </summary>
    private string m_TextField1ValueBeforeChange;
	private string m_TextField2ValueBeforeChange;
    private ServerManager.RegionName m_RegionValueBeforeChange;

    /// <summary>
    /// Set by ShowDialog when the region list is shown; Update then scrolls to m_TargetRegion once
    /// and clears the request.
    /// </summary>
    private bool m_NeedToMoveToRegion = false;
    private ServerManager.RegionName m_TargetRegion = ServerManager.RegionName.Global;

	public FactionDialogScript m_FactionDialog;

    public string DefaultYesButtonText
    {
        get { return I18n.GetI18nStringFromTag(m_DefaultYesButtonTextTag); }
    }

    public string DefaultNoButtonText
    {
        get { return I18n.GetI18nStringFromTag(m_DefaultNoButtonTextTag); }
    }

    public string DefaultOkayButtonText
    {
        get { return I18n.GetI18nStringFromTag(m_DefaultOkayButtonTextTag); }
    }

    /// <summary>
    /// Null is turned into an empty string in both directions, so readers can call string methods
    /// on the result.
    /// </summary>
    public string EnteredTextString1
    {
        get
        {
            if (m_TextField.Text == null)
            {
                return string.Empty;
            }
            return m_TextField.Text;
        }
        set
        {
            if (value == null)
            {
                m_TextField.Text = string.Empty;
            }
            else
            {
                m_TextField.Text = value;
            }
        }
    }

    public string EnteredTextString2
    {
        get
        {
            if (m_TextField2.Text == null)
            {
                return string.Empty;
            }
            return m_TextField2.Text;
        }
        set
        {
            if (value == null)
            {
                m_TextField2.Text = string.Empty;
            }
            else
            {
                m_TextField2.Text = value;
            }
        }
    }

    /// <summary>
    /// Region of the list item under CurrentItem, or Australia when there is no item or the item
    /// has no RegionItem component.
    /// </summary>
    public ServerManager.RegionName SelectedRegion
    {
        get
        {
            IUIListObject item = CurrentItem;
            if (item == null)
            {
                return ServerManager.RegionName.Australia;
            }
            RegionItem region = item.gameObject.GetComponent<RegionItem>();
            if (region != null)
            {
                return region.m_Region;
            }
            return ServerManager.RegionName.Australia;
        }
    }
    /// <summary>
    /// Compares the field with the value prefilled by ShowDialog; after Disable has nulled the
    /// snapshot, this is true even for an empty field, because the getter never returns null.
    /// </summary>
    public bool TextField1ValueChanged
    {
        get { return m_TextField1ValueBeforeChange != EnteredTextString1; }
    }
    public bool TextField2ValueChanged
    {
        get { return m_TextField2ValueBeforeChange != EnteredTextString2; }
    }

    public bool RegionChanged
    {
        get { return m_RegionValueBeforeChange != SelectedRegion; }
    }

    /// <summary>
    /// Prefers the item the list is snapped to and falls back to the selected item; either may be
    /// null.
    /// </summary>
    public IUIListObject CurrentItem
    {
        get
        {
            IUIListObject item = m_RegionSelectScrollList.SnappedItem;
            if (item == null)
            {
                item = m_RegionSelectScrollList.SelectedItem;
            }
            return item;
        }
    }

	/// <summary>
	/// Shows an Okay or Yes/No dialog after delay seconds, through a coroutine on this component.
	/// </summary>
	public void ShowDialogDelayed(string title, string body, bool okay, float delay)
	{
		StartCoroutine(_ShowDialog(title, body, okay, delay));
	}
	
	IEnumerator _ShowDialog(string title, string body, bool okay, float delay)
	{
		yield return new WaitForSeconds(delay);
		ShowDialog(title, body, okay);
	}
	
    /// <summary>
    /// Restores the default button texts, then shows the dialog with the text fields and region
    /// list hidden. The full overload leaves button texts as they are, so custom texts set before
    /// calling it remain.
    /// </summary>
    public void ShowDialog(string title, string body, bool okay)
    {
        ResetButtonText();
        ShowDialog(title, body, okay, false, false, false, string.Empty, ServerManager.RegionName.Global, string.Empty, string.Empty);
    }

    public void ShowDialog(string title, string body, bool okay, bool showTextBox, bool showRegionSelect, bool showSecondTextbox, string textBoxDefaultString, ServerManager.RegionName regionDefault, string secondTextBoxDefaultString, string secondTextBoxTitleString)
    {
        dialog.SetActiveRecursively(true);
        // Each field's value and its snapshot are set from the same argument, so a freshly shown
        // dialog reports no changes.
        EnteredTextString1 = textBoxDefaultString;
        m_TextField.gameObject.SetActiveRecursively(showTextBox);
        m_RegionSelectParent.gameObject.SetActiveRecursively(showRegionSelect);
        m_TextField2.gameObject.SetActiveRecursively(showSecondTextbox);

        EnteredTextString2 = secondTextBoxDefaultString;
        m_TextField2Title.Text = secondTextBoxTitleString;

        m_TextField1ValueBeforeChange = textBoxDefaultString;
        m_TextField2ValueBeforeChange = secondTextBoxDefaultString;
        m_RegionValueBeforeChange = regionDefault; 
        
        // The scroll is applied in the next Update rather than here.
        if (showRegionSelect)
        {
            MoveToRegionOnNextFrame(regionDefault);
        }

        sptTitle.Text = title;
        sptBody.Text = body;
        
        if (okay)
        {
            btnYes.gameObject.SetActiveRecursively(false);
            btnNo.gameObject.SetActiveRecursively(false);
            btnOkay.gameObject.SetActiveRecursively(true);
        }
        else
        {
            btnYes.gameObject.SetActiveRecursively(true);
            btnNo.gameObject.SetActiveRecursively(true);
            btnOkay.gameObject.SetActiveRecursively(false);
        }

        // On the Upgrades screen, the manager switches to its popup variant of that screen; on any
        // other screen, only its showing-popup flag is set. Disable reverses both.
        ControllerButtonChoiceManager cbcm = (ControllerButtonChoiceManager)FindObjectOfType(typeof(ControllerButtonChoiceManager));
        if (cbcm != null)
        {
            if (cbcm.m_CurrentScreen == ControllerButtonChoiceManager.ScreenOption.Upgrades)
            {
                cbcm.m_CurrentScreen = ControllerButtonChoiceManager.ScreenOption.UpgradesPopup;
            }
            else
            {
                cbcm.m_IsShowingPopup = true;
            }
        }
    }

    public void SetYesButtonText(string yesButtonText)
    {
        btnYes.Text = yesButtonText;
    }

    public void SetNoButtonText(string noButtonText)
    {
        btnNo.Text = noButtonText;
    }

    public void SetOkayButtonText(string okayButtonText)
    {
        btnOkay.Text = okayButtonText;
    }

    public void SetButtonText(string yesButtonText, string noButtonText, string okayButtonText)
    {
        SetYesButtonText(yesButtonText);
        SetNoButtonText(noButtonText);
        SetOkayButtonText(okayButtonText);
    }

    public void ResetButtonText()
    {
        SetYesButtonText(DefaultYesButtonText);
        SetNoButtonText(DefaultNoButtonText);
        SetOkayButtonText(DefaultOkayButtonText);
    }

    /// <summary>
    /// One script receives calls from all three buttons, each method is named by string, and
    /// callers pass an empty name for a button the dialog will not show.
    /// </summary>
    public void SetButtonMethods(MonoBehaviour buttonCallScript, string yesButtonMethod, string noButtonMethod, string okayButtonMethod)
    {
        btnYes.scriptWithMethodToInvoke = buttonCallScript;
        btnNo.scriptWithMethodToInvoke = buttonCallScript;
        btnOkay.scriptWithMethodToInvoke = buttonCallScript;

        btnYes.methodToInvoke = yesButtonMethod;
        btnNo.methodToInvoke = noButtonMethod;
        btnOkay.methodToInvoke = okayButtonMethod;
    }

    private void Awake()
    {
        // Every edit to either text field passes through the input filters below.
        m_TextField.AddValueChangedDelegate(UsernameInputChanged);
		m_TextField2.AddValueChangedDelegate(FactionNameInputChanged);
    }

    private void Update()
    {
        if (m_NeedToMoveToRegion)
        {
            // The pending scroll is applied once, and resetting the target to Global leaves no
            // stale region for the next dialog.
            MoveToRegion(m_TargetRegion);
            m_NeedToMoveToRegion = false;
            m_TargetRegion = ServerManager.RegionName.Global;
        }
    }

    private void MoveToStart()
    {
        m_RegionSelectScrollList.ScrollToItem(0, 0.5f);
    }

    private void MoveLeft()
    {
        // GetIndexInArray returns 0 when the current item is not in sceneItems, so an unknown item
        // is treated as the first.
        int curIndex = GetIndexInArray(CurrentItem, GetListObjectArrayFromGameObjects(m_RegionSelectScrollList.sceneItems));
        if (curIndex > 0)
        {
            m_RegionSelectScrollList.ScrollToItem(curIndex - 1, 0.75f);
        }
    }

    private void MoveRight()
    {
        int curIndex = GetIndexInArray(CurrentItem, GetListObjectArrayFromGameObjects(m_RegionSelectScrollList.sceneItems));
        if (curIndex < m_RegionSelectScrollList.sceneItems.Length - 1)
        {
            m_RegionSelectScrollList.ScrollToItem(curIndex + 1, 0.75f);
        }
    }

    private IUIListObject[] GetListObjectArrayFromGameObjects(GameObject[] gameObjects)
    {
        IUIListObject[] array = new IUIListObject[gameObjects.Length];

        for (int i = 0; i < array.Length; i++)
        {
            array[i] = gameObjects[i].GetComponent<UIListItem>();
        }
        return array;
    }

    private int GetIndexInArray(IUIListObject obj, IUIListObject[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (obj == array[i])
            {
                return i;
            }
        }
        return 0;
    }

    private void MoveToRegionOnNextFrame(ServerManager.RegionName region)
    {
        m_NeedToMoveToRegion = true;
        m_TargetRegion = region;
    }

    /// <summary>
    /// Global is mapped to Australia before the search; the list scrolls to the first item whose
    /// RegionItem holds the region and stays where it is when none does.
    /// </summary>
    private void MoveToRegion(ServerManager.RegionName region)
    {
        if (region == ServerManager.RegionName.Global)
        {
            region = ServerManager.RegionName.Australia;
        }

        for (int i = 0; i < m_RegionSelectScrollList.sceneItems.Length; i++)
        {
            RegionItem regionItem = m_RegionSelectScrollList.sceneItems[i].GetComponent<RegionItem>();
            if (regionItem != null)
            {
                if (region == regionItem.m_Region)
                {
                    m_RegionSelectScrollList.ScrollToItem(i, 0);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resets the button texts and snapshots before hiding, so the next ShowDialog starts from
    /// defaults.
    /// </summary>
    public void Disable()
    {
        ResetButtonText();
        m_TextField1ValueBeforeChange = null;
        m_TextField2ValueBeforeChange = null;
        m_RegionValueBeforeChange = ServerManager.RegionName.Global;

        dialog.SetActiveRecursively(false);

        ControllerButtonChoiceManager cbcm = (ControllerButtonChoiceManager)FindObjectOfType(typeof(ControllerButtonChoiceManager));
        if (cbcm != null)
        {
            cbcm.m_IsShowingPopup = false;

            if (cbcm.m_CurrentScreen == ControllerButtonChoiceManager.ScreenOption.UpgradesPopup)
            {
                cbcm.m_CurrentScreen = ControllerButtonChoiceManager.ScreenOption.Upgrades;
            }
        }
    }

    public void ShowRegionUpdatePopup()
    {
        // Clearly when Google games is used, this popup is not required as the region is irrelevant as
        // well as the name being different, so if Google games is enabled, just return and don't even
        // show the popup.
        if (Util.IsGoogleGamesBuild)
        {
            // No need to show the popup using Google Plus to login anyway.
            return;
        }

        // Prefills the name, region and faction name from GameManager; only the Okay button is
        // wired.
        ShowDialog("Confirm details", string.Empty, true, true, true, true, GameManager.Instance.UserName, GameManager.Instance.Region, GameManager.Instance.FactionName, "Enter a name to join a Faction. This can be done at any time in the options menu.");
        SetButtonMethods(this, string.Empty, string.Empty, "UpdateRegionOkayPressed");
    }

    private void UpdateRegionOkayPressed()
    {
        // A blank or whitespace-only name only logs a warning and leaves the dialog open so the
        // user can try again.
        if (EnteredTextString1 == null || EnteredTextString1.Trim().Length == 0)
        {
            Debug.LogWarning("Please enter your name in the text field!");
        }
        else
        {
            Debug.Log("Okay was pressed! Your name entered was [" + EnteredTextString1 + "] for the region [" + SelectedRegion.ToString() + "]. Now updating your account...");

            // A faction join is attempted only when the faction field differs from the prefilled
            // name, and the dialog closes without waiting for its callback.
            GameManager.Instance.UpdateUser(EnteredTextString1, SelectedRegion);

			if (TextField2ValueChanged)
			{
				m_FactionDialog.TryToJoinFaction(EnteredTextString2, FactionCompleteCallback);
			}
			
            Disable();
        }
    }

    public void NewUserPopupDetails()
    {
        // Clearly when Google games is used, this popup is not required as the region is irrelevant as
        // well as the name being different, so if Google games is enabled, just return and don't even
        // show the popup.
        if (Util.IsGoogleGamesBuild)
        {
            // No need to show the popup using Google Plus to login anyway.
            return;
        }
        // If this is a demo build, automatically create a demo user
        // and continue to the main menu screen.
        if (GameManager.Instance.m_IsDemoBuild)
        {
            GameManager.Instance.CreateNewUser(
                "Demo Player",
                ServerManager.RegionName.Australia);
            return;
        }

        string name = "";
        // The suggested name comes from Game Center when the player is signed in, then from the
        // Facebook player's full name in a Facebook build, then from the device name outside
        // Facebook builds; a Facebook build without a current player leaves it blank.
        if (GameCenterBinding.isPlayerAuthenticated())
        {
            name = GameCenterBinding.playerAlias();
        }
        else if (GameManager.Instance.m_WebplayerIsFacebookBuild &&
                 GameManager.Instance.m_FacebookManager != null &&
                 GameManager.Instance.m_FacebookManager.m_CurrentPlayer != null)
        {
            // use the player's full name from Facebook
            name = GameManager.Instance.m_FacebookManager.m_CurrentPlayer.m_FullName;
        }
        else if (!GameManager.Instance.m_WebplayerIsFacebookBuild)
        {
            name = SystemInfo.deviceName;
        }

        // The faction field starts empty here, so any faction name the user types counts as a
        // change in NewUserOkayPressed.
        ShowDialog("Please enter your name", string.Empty, true, true, true, true, name, GameManager.Instance.Region, string.Empty, "Enter a name to join a Faction. This can be done at any time in the options menu.");
        SetButtonMethods(this, string.Empty, string.Empty, "NewUserOkayPressed");
    }

    private void NewUserOkayPressed()
    {
        if (EnteredTextString1 == null || EnteredTextString1.Trim().Length == 0)
        {
            Debug.LogWarning("Please enter your name in the text field!");
        }
        else
        {
            Debug.Log("Okay was pressed! Your name entered was [" + EnteredTextString1 + "] for the region [" + SelectedRegion.ToString() + "]. Now creating a new account for you...");

            // Handled like UpdateRegionOkayPressed, except that a new account is created instead
            // of the current one being updated.
            GameManager.Instance.CreateNewUser(EnteredTextString1, SelectedRegion);

			if (TextField2ValueChanged)
			{
				m_FactionDialog.TryToJoinFaction(EnteredTextString2, FactionCompleteCallback);
			}
			
            Disable();
        }
    }
	
	// Callback used for when the faction processing is completed.
	private void FactionCompleteCallback(FactionDialogScript.FactionJoinResult result, string factionID, string factionName, string passcode)
	{
		Debug.Log("Finished with factions! Result was [" + result + "]. FactionID = [" + factionID + "], name = [" + factionName + "], passcode = [" + passcode + "].");
		// Only a created or joined faction is stored on the user; any other result is only logged.
		if (result == FactionDialogScript.FactionJoinResult.Created || result == FactionDialogScript.FactionJoinResult.Joined)
		{
			GameManager.Instance.UpdateUserFaction(factionID, factionName, passcode);
			Debug.Log("Updating player details team list...");
		}
	}

    private void UsernameInputChanged(IUIObject obj)
    {
        ProcessUserNameInput();
    }

    private void FactionNameInputChanged(IUIObject obj)
    {
        ProcessFactionNameInput();
    }
		
	//Strip out any invalid characters from the username
	void ProcessUserNameInput()
	{
        string input = EnteredTextString1;
		// For example, "Al|ex,1" becomes "Alex1"; the field is written back only when something
		// was removed.
		input = input.Replace("|", string.Empty);
		input = input.Replace(",", string.Empty);
        if (input != EnteredTextString1)
        {
            EnteredTextString1 = input;
        }
	}	
	
	//Strip out any invalid characters from the faction name
	void ProcessFactionNameInput()
	{
        string input = EnteredTextString2;
		// The same filter applied to the faction name.
		input = input.Replace("|", string.Empty);
		input = input.Replace(",", string.Empty);
		if (input != EnteredTextString2)
        {
            EnteredTextString2 = input;
        }
	}
}
