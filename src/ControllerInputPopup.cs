/*
 * Shows the key-binding popup, fills its labels with the bindings read from
 * ControllerInputManager, and runs a press-any-key capture for one button at a time. EnablePopup
 * shows the popup, marks the shared ControllerButtonChoiceManager as being on this screen and
 * refreshes the labels. Each Edit method hands one ButtonType to StartGettingButtonInput, which
 * shows the prompt, raises the manager's popup flag and gives ControllerInputManager
 * EndGettingButtonInput as its callback. That callback refreshes the labels and hides the prompt
 * again, and ClosePopup sends the manager back to the Settings screen.
 */
using UnityEngine;

/// <summary>
/// Handles the getting of input to change button layout.
/// </summary>
public class ControllerInputPopup : MonoBehaviour
{
    /// <summary>
    /// Shared screen state: this class writes its m_CurrentScreen when the popup opens or closes,
    /// and its m_IsShowingPopup while a key is being captured.
    /// </summary>
    public ControllerButtonChoiceManager m_ButtonChoiceManager;

    public GameObject m_Popup;
    /// <summary>
    /// Shown from StartGettingButtonInput until EndGettingButtonInput runs, and hidden whenever the
    /// popup is opened.
    /// </summary>
    public GameObject m_PressAnyKeyPopup;
    
    /// <summary>
    /// Indicates what button we are going to enter input for.
    /// </summary>
    public SpriteText m_SetAnyKeySpritetext;

    public SpriteText m_FireKeybindingLabel;
    public SpriteText m_ReloadKeybindingLabel;
    public SpriteText m_NextWeaponKeybindingLabel;
    public SpriteText m_PrevWeaponKeybindingLabel;
    public SpriteText m_MoveUpKeybindingLabel;
    public SpriteText m_MoveDownKeybindingLabel;
    public SpriteText m_MoveLeftKeybindingLabel;
    public SpriteText m_MoveRightKeybindingLabel;
    public SpriteText m_HellfireKeybindingLabel;
    public SpriteText m_RedeemerKeybindingLabel;

    public bool m_IsGettingKeyInput;
    public ButtonType m_GettingInputForButtonType;

    private void OnEnable()
    {
        // Passing false hides the popup without changing the manager's current screen, so the
        // popup stays hidden until EnablePopup is called.
        DisablePopup(false);
    }

    public void EnablePopup()
    {
        // The object itself is switched on first, so the popup can show even when this object was
        // inactive.
        gameObject.active = true;
        m_Popup.SetActiveRecursively(true);
        // The prompt is turned off after m_Popup is activated, so it stays hidden even if the
        // recursive activation reached it.
        m_PressAnyKeyPopup.SetActiveRecursively(false);
        m_ButtonChoiceManager.m_CurrentScreen = ControllerButtonChoiceManager.ScreenOption.ControllerInputPopup;
        // Labels are refreshed on every open, so they show the bindings as they are now.
        UpdateInputValues();
    }

    private void ClosePopup()
    {
        DisablePopup(true);
    }

    /// <summary>
    /// ClosePopup passes true to return the manager to Settings; OnEnable passes false to leave the
    /// manager's screen unchanged.
    /// </summary>
    private void DisablePopup(bool updateButtonChoiceManager)
    {
        m_Popup.SetActiveRecursively(false);
        if ( updateButtonChoiceManager )
        {
            m_ButtonChoiceManager.m_CurrentScreen = ControllerButtonChoiceManager.ScreenOption.Settings;
        }
    }

    private void UpdateInputValues()
    {
        // Any exception while reading bindings or setting text is swallowed, so labels set before
        // the failing line show new text and the later ones keep their old text.
        try
        {
            m_FireKeybindingLabel.Text = Util.GetStringFromKeyCode(ControllerInputManager.Instance.FireButton);
            m_ReloadKeybindingLabel.Text = Util.GetStringFromKeyCode(ControllerInputManager.Instance.ReloadButton);
            m_NextWeaponKeybindingLabel.Text = Util.GetStringFromKeyCode(ControllerInputManager.Instance.NextWeaponButton);
            m_PrevWeaponKeybindingLabel.Text = Util.GetStringFromKeyCode(ControllerInputManager.Instance.PreviousWeaponButton);
            m_MoveUpKeybindingLabel.Text = Util.GetStringFromKeyCode(ControllerInputManager.Instance.MoveUpButton);
            m_MoveDownKeybindingLabel.Text = Util.GetStringFromKeyCode(ControllerInputManager.Instance.MoveDownButton);
            m_MoveLeftKeybindingLabel.Text = Util.GetStringFromKeyCode(ControllerInputManager.Instance.MoveLeftButton);
            m_MoveRightKeybindingLabel.Text = Util.GetStringFromKeyCode(ControllerInputManager.Instance.MoveRightButton);
            m_HellfireKeybindingLabel.Text = Util.GetStringFromKeyCode(ControllerInputManager.Instance.HellfireButton);
            m_RedeemerKeybindingLabel.Text = Util.GetStringFromKeyCode(ControllerInputManager.Instance.RedeemerButton);
        }
        catch (System.Exception) { }
    }

    /// <summary>
    /// Each Edit method differs only in the ButtonType it passes to StartGettingButtonInput.
    /// </summary>
    private void EditFireButton()
    {
        StartGettingButtonInput(ButtonType.Fire);
    }

    private void EditReloadButton()
    {
        StartGettingButtonInput(ButtonType.Reload);
    }   

    private void EditNextWeaponButton()
    {
        StartGettingButtonInput(ButtonType.NextWeapon);
    }

    private void EditPrevWeaponButton()
    {
        StartGettingButtonInput(ButtonType.PrevWeapon);
    }

    private void EditMoveUpButton()
    {
        StartGettingButtonInput(ButtonType.MoveUp);
    }

    private void EditMoveDownButton()
    {
        StartGettingButtonInput(ButtonType.MoveDown);
    }

    private void EditMoveLeftButton()
    {
        StartGettingButtonInput(ButtonType.MoveLeft);
    }

    private void EditMoveRightButton()
    {
        StartGettingButtonInput(ButtonType.MoveRight);
    }

    private void EditHellfireButton()
    {
        StartGettingButtonInput(ButtonType.Hellfire);
    }

    private void EditRedeemerButton()
    {
        StartGettingButtonInput(ButtonType.Redeemer);
    }

    private void StartGettingButtonInput(ButtonType buttonTypeForInput)
    {
        // The enum name is appended to the localized body text, so for ButtonType.Reload the
        // prompt reads as the body text, a space, then "Reload.".
        m_SetAnyKeySpritetext.Text = I18n.GetI18nStringFromTag("CONTROLLER_CONFIG_POPUP_BODY") + " " + buttonTypeForInput + ".";
        m_PressAnyKeyPopup.SetActiveRecursively(true);
        m_ButtonChoiceManager.m_IsShowingPopup = true;
        // The capture is handed to ControllerInputManager, and EndGettingButtonInput is passed as
        // the callback that closes the prompt.
        ControllerInputManager.Instance.StartGettingInputToSetButton(buttonTypeForInput, EndGettingButtonInput);
    }

    /// <summary>
    /// The same cleanup runs whatever setToKeyCode and wasCancelled hold, so a cancelled capture
    /// also refreshes the labels and hides the prompt.
    /// </summary>
    private void EndGettingButtonInput(ButtonType buttonTypeSet, bool setToKeyCode, bool wasCancelled)
    {
        Debug.Log("End getting button input! button [" + buttonTypeSet + "] is now bound to [" + ControllerInputManager.Instance.GetStringFromButtonType(buttonTypeSet) + "].");
        // Labels are rebuilt from ControllerInputManager, so the new binding shows as soon as the
        // prompt closes.
        UpdateInputValues();     
        m_PressAnyKeyPopup.SetActiveRecursively(false);
        m_ButtonChoiceManager.m_IsShowingPopup = false;
    }
}
