using System;

using UnityEngine;

public class ControllerInputConfigPanel : MonoBehaviour
{
	public ControllerButtonChoiceManager m_ButtonChoiceManager;
	public GameObject	m_PressAnyKeyPopup;
	public SpriteText	m_SetAnyKeySpritetext;
	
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
	
    public GameObject m_MogaDefaultsPopupParent;
	
	private void OnEnable()
	{
		m_PressAnyKeyPopup.SetActiveRecursively(false);
		
		UpdateInputValues();
		HideMogaButtonsPopup();
	}
	
	private void UpdateInputValues()
	{
        try
        {
            m_FireKeybindingLabel.Text = ControllerInputManager.Instance.GetStringFromButtonType(ButtonType.Fire);
            m_ReloadKeybindingLabel.Text = ControllerInputManager.Instance.GetStringFromButtonType(ButtonType.Reload);
            m_NextWeaponKeybindingLabel.Text = ControllerInputManager.Instance.GetStringFromButtonType(ButtonType.NextWeapon);
            m_PrevWeaponKeybindingLabel.Text = ControllerInputManager.Instance.GetStringFromButtonType(ButtonType.PrevWeapon);
            m_MoveUpKeybindingLabel.Text = ControllerInputManager.Instance.GetStringFromButtonType(ButtonType.MoveUp);
            m_MoveDownKeybindingLabel.Text = ControllerInputManager.Instance.GetStringFromButtonType(ButtonType.MoveDown);
            m_MoveLeftKeybindingLabel.Text = ControllerInputManager.Instance.GetStringFromButtonType(ButtonType.MoveLeft);
            m_MoveRightKeybindingLabel.Text = ControllerInputManager.Instance.GetStringFromButtonType(ButtonType.MoveRight);
            m_HellfireKeybindingLabel.Text = ControllerInputManager.Instance.GetStringFromButtonType(ButtonType.Hellfire);
            m_RedeemerKeybindingLabel.Text = ControllerInputManager.Instance.GetStringFromButtonType(ButtonType.Redeemer);
        }
        catch (Exception)
        {
        }
	}
	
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
		m_SetAnyKeySpritetext.Text = I18n.GetI18nStringFromTag("CONTROLLER_CONFIG_POPUP_BODY") + " " + buttonTypeForInput + ".";
		m_PressAnyKeyPopup.SetActiveRecursively(true);
		m_ButtonChoiceManager.m_IsShowingPopup = true;
		ControllerInputManager.Instance.StartGettingInputToSetButton(buttonTypeForInput, EndGettingButtonInput);
	}
	
	private void EndGettingButtonInput(ButtonType buttonTypeSet, bool setToKeyCode, bool wasCancelled)
	{
		Debug.Log("End getting button input! button [" + buttonTypeSet + "] is now bound to [" + ControllerInputManager.Instance.GetStringFromButtonType(buttonTypeSet) + "].");
		
		UpdateInputValues();
		
		m_PressAnyKeyPopup.SetActiveRecursively(false);
		m_ButtonChoiceManager.m_IsShowingPopup = false;
	}
	
	private void CenterJoysticks()
	{
		if(ControllerInputManager.Instance != null) //error check for weird loading cases
		{
			ControllerInputManager.Instance.ResetDefaultJoystickValues();
		}
	}
	
	private void CancelSetKey()
	{
		if(ControllerInputManager.Instance != null) //error check for weird loading cases
		{
			ControllerInputManager.Instance.CancelSetKey();
		}
	}
	
	private void MogaProDefaults()
	{
		if(ControllerInputManager.Instance != null) //error check for weird loading cases
		{
			ControllerInputManager.Instance.MogaProDefaults();
		}
		
		UpdateInputValues();
	}
	
	private void MogaPocketDefaults()
	{
		if(ControllerInputManager.Instance != null) //error check for weird loading cases
		{
			ControllerInputManager.Instance.MogaPocketDefaults();
		}
	
		UpdateInputValues();
	}
	
	private void StandardDefaults()
	{
		if(ControllerInputManager.Instance != null) //error check for weird loading cases
		{
			ControllerInputManager.Instance.XboxDefaults();
		}
	
		UpdateInputValues();
	}
	
	private void ShowMogaButtonsPopup()
	{
		if(m_MogaDefaultsPopupParent != null)
		{
			m_MogaDefaultsPopupParent.SetActive(true);
			m_ButtonChoiceManager.m_IsShowingPopup = true;
		}
	}
	
	private void HideMogaButtonsPopup()
	{
		if(m_MogaDefaultsPopupParent != null)
		{
			m_MogaDefaultsPopupParent.SetActive(false);
			m_ButtonChoiceManager.m_IsShowingPopup = false;
		}
	}
	
	private void Update()
	{
#if UNITY_ANDROID
	    if(m_MogaDefaultsPopupParent != null)
		{
	        if(m_MogaDefaultsPopupParent.activeSelf)
			{
		        if(Input.GetKeyDown(KeyCode.Escape) ||
				   ControllerInputManager.Instance.ButtonJustPressed(ButtonType.Fire) ||
				   MogaIsConnected() && ( MogaKeyJustPressed(97) || 
										  MogaKeyJustPressed(96) || 
										  MogaKeyJustPressed(108)))
				{
		            HideMogaButtonsPopup();
				}
			}
		}
		
#endif //#if UNITY_ANDROID
	}
	
	private bool MogaKeyJustPressed(int a_MogaKey)
	{
        int currentValue = MogaInput.GetCurrentKeycodeValue(a_MogaKey);
        int previousValue = MogaInput.GetPreviousKeycodeValue(a_MogaKey);

        return (currentValue == 0 
             && previousValue == 1);
    }

    private bool MogaIsConnected()
    {
        return MogaInput.AnyMogaIsConnected();
    }
}
