/*
 * Lets the pause menu be driven by keyboard bindings or a MogaInput controller instead of touch.
 * Every frame, Update first checks Escape or the controller's B button to resume the game. It then
 * moves a selection index over the three buttons on up and down, wrapping at both ends, and
 * activates the selected button on confirm. The index starts at int.MinValue, meaning nothing is
 * selected, and the first up, down or confirm press only selects Resume. While any MogaInput
 * device is connected, navigation reads only MogaInput; otherwise it reads the
 * ControllerInputManager bindings. A button is activated by invoking its target method by name.
 */
using UnityEngine;

/// <summary>
/// Handles the navigation of the Pause Menu via alternate input.
/// </summary>
public class ControllerPauseMenuManager : MonoBehaviour 
{
    public UIButton m_ResumeButton;
    public UIButton m_RestartButton;
    public UIButton m_QuitButton;

    /// <summary>
    /// Indices 0 to 2 map to Resume, Restart and Quit; MIN and MAX are the wrap bounds for up and
    /// down.
    /// </summary>
    private const int MIN_BUTTON_PAUSE_MENU = 0;
    private const int MAX_BUTTON_PAUSE_MENU = 2;
    private const int RESUME_BUTTON_PAUSE_MENU = 0;
    private const int RESTART_BUTTON_PAUSE_MENU = 1;
    private const int QUIT_BUTTON_PAUSE_MENU = 2;

    /// <summary>
    /// Values passed to UIButton.SetState: up for normal, over for the highlighted button.
    /// </summary>
    private const int BUTTON_STATE_UP = 0;
    private const int BUTTON_STATE_OVER = 1;

    /// <summary>
    /// Raw values compared against MogaInput readings; the two action values are matched against
    /// the previous and current keycode readings to detect a fresh press.
    /// </summary>
    private const int MOGA_KEYCODE_DPAD_UP = 19;
    private const int MOGA_KEYCODE_DPAD_DOWN = 20;
    private const int MOGA_KEYCODE_BUTTON_A = 96;
    private const int MOGA_KEYCODE_BUTTON_B = 97;
    private const int MOGA_KEYCODE_BUTTON_START = 108;
    private const int MOGA_AXIS_Y = 1;
    private const int MOGA_AXIS_RZ = 14;
    private const int MOGA_ACTION_DOWN = 0;
    private const int MOGA_ACTION_UP = 1;

    /// <summary>
    /// int.MinValue marks no selection; it matches none of the three indices, so every button is
    /// drawn in its up state.
    /// </summary>
    private int m_CurrentButtonPauseMenu = int.MinValue;

    private void OnEnable() 
    {
        // Reset on every enable, so a reopened menu starts with nothing highlighted.
        m_CurrentButtonPauseMenu = int.MinValue;
        UpdateSelectedButtonPauseMenu();
    }

    private void Update()
    {
        // Escape key or Back button for Moga -- Resume the game
        HandleBackButtonResumeGame();

        // Up and down are checked separately, so both pressed in one frame apply both moves: from
        // 1, up gives 0 and then down gives 1 again.
        if (JustPressedUp())
        {
            if (m_CurrentButtonPauseMenu == int.MinValue)
            {
                m_CurrentButtonPauseMenu = MIN_BUTTON_PAUSE_MENU;
            }
            else
            {
                // Up from 0 gives -1, which wraps to 2 (Quit).
                m_CurrentButtonPauseMenu--;
                if (m_CurrentButtonPauseMenu < 0)
                {
                    m_CurrentButtonPauseMenu = MAX_BUTTON_PAUSE_MENU;
                }
            }

            UpdateSelectedButtonPauseMenu();
        }
        if (JustPressedDown())
        {
            if (m_CurrentButtonPauseMenu == int.MinValue)
            {
                m_CurrentButtonPauseMenu = MIN_BUTTON_PAUSE_MENU;
            }
            else
            {
                // Down from 2 gives 3, which is above MAX and wraps to 0 (Resume).
                m_CurrentButtonPauseMenu++;
                if (m_CurrentButtonPauseMenu > MAX_BUTTON_PAUSE_MENU)
                {
                    m_CurrentButtonPauseMenu = MIN_BUTTON_PAUSE_MENU;
                }
            }

            UpdateSelectedButtonPauseMenu();                    
        }
        if (JustPressedConfirm())
        {
            // With no selection, confirm only highlights Resume; a second confirm activates it.
            if (m_CurrentButtonPauseMenu == int.MinValue)
            {
                m_CurrentButtonPauseMenu = MIN_BUTTON_PAUSE_MENU;
                UpdateSelectedButtonPauseMenu();                            
            }
            else
            {
                ActivateSelectedButtonPauseMenu();
            }
        }
    }

    private void ActivateSelectedButtonPauseMenu()
    {
        // Any index outside 0 to 2 matches no branch and does nothing.
        if (m_CurrentButtonPauseMenu == RESUME_BUTTON_PAUSE_MENU)
        {
            CallButton(m_ResumeButton);
        }
        else if (m_CurrentButtonPauseMenu == RESTART_BUTTON_PAUSE_MENU)
        {
            CallButton(m_RestartButton);
        }
        else if (m_CurrentButtonPauseMenu == QUIT_BUTTON_PAUSE_MENU)
        {
            CallButton(m_QuitButton);
        }
    }

    /// <summary>
    /// Each button is set independently, so one is highlighted when the index is 0 to 2 and none
    /// when it is the sentinel.
    /// </summary>
    private void UpdateSelectedButtonPauseMenu()
    {
        if (m_CurrentButtonPauseMenu == RESUME_BUTTON_PAUSE_MENU)
        {
            m_ResumeButton.SetState(BUTTON_STATE_OVER);           
        }
        else
        {
            m_ResumeButton.SetState(BUTTON_STATE_UP);
        }

        if (m_CurrentButtonPauseMenu == RESTART_BUTTON_PAUSE_MENU)
        {
            m_RestartButton.SetState(BUTTON_STATE_OVER);
        }
        else
        {
            m_RestartButton.SetState(BUTTON_STATE_UP);
        }

        if (m_CurrentButtonPauseMenu == QUIT_BUTTON_PAUSE_MENU)
        {
            m_QuitButton.SetState(BUTTON_STATE_OVER);
        }
        else
        {
            m_QuitButton.SetState(BUTTON_STATE_UP);
        }
    }

    private void HandleBackButtonResumeGame()
    {
        // Escape is checked even when a MogaInput device is connected; B is read only while one is
        // connected.
        if (Input.GetKeyDown(KeyCode.Escape) || (MogaIsConnected() && MogaKeyJustPressed(MOGA_KEYCODE_BUTTON_B)))
        {
            CallButton(m_ResumeButton);
        }
    }

    private void CallButton(UIButton button)
    {
        // The call is skipped when the button or its target script is missing, or when the button
        // is inactive or hidden.
        if ((button != null) && (button.scriptWithMethodToInvoke != null) && button.gameObject.active && (!button.IsHidden()))
        {
            Debug.Log( "Pause Calling method [" + button.methodToInvoke + "] on script [" + button.scriptWithMethodToInvoke.name + "]!",
                        button.scriptWithMethodToInvoke);
            // The target method is scheduled by name through Invoke with zero delay, the same
            // target the button itself would call.
            button.scriptWithMethodToInvoke.Invoke(button.methodToInvoke, 0.0f);   
        }
    }

    private bool JustPressedUp() 
    {
        if (MogaIsConnected())
        {
            // Up is a D-pad up press or either stick axis newly pushed to the negative side.
            return MogaKeyJustPressed(MOGA_KEYCODE_DPAD_UP) || 
                   MogaAxisJustPressed(MOGA_AXIS_Y, true) || 
                   MogaAxisJustPressed(MOGA_AXIS_RZ, true);
        }
        else 
        {
            return JustPressedButton(ButtonType.MoveUp);
        }
    }

    private bool JustPressedDown() 
    {
        if (MogaIsConnected())
        {
            // Down mirrors up: a D-pad down press or an axis newly crossing the positive
            // threshold.
            return MogaKeyJustPressed(MOGA_KEYCODE_DPAD_DOWN) || 
                   MogaAxisJustPressed(MOGA_AXIS_Y, false) ||   
                   MogaAxisJustPressed(MOGA_AXIS_RZ, false);
        }
        else 
        {
            return JustPressedButton(ButtonType.MoveDown);
        }
    }   

    private bool JustPressedConfirm()
    {
        if (MogaIsConnected())
        {
            // Either A or Start confirms; without a controller, the Fire binding confirms.
            return MogaKeyJustPressed(MOGA_KEYCODE_BUTTON_A) ||
                   MogaKeyJustPressed(MOGA_KEYCODE_BUTTON_START);
        }
        else
        {
            return JustPressedButton(ButtonType.Fire);
        }
    }

    private bool JustPressedButton( ButtonType a_Button )
    {
        return ControllerInputManager.Instance.ButtonJustPressed(a_Button);
    }
    
    private static float InputThreshold
    {
        // One threshold serves both directions: -0.5 for up and +0.5 for down.
        get { return 0.5f; }
    }

    /// <summary>
    /// Fires only on the frame the axis crosses the threshold, not while it is held. For example, a
    /// previous reading of -0.3 and a current reading of -0.6 return true for a negative check; on
    /// the next frame the previous reading is -0.6, so the check returns false.
    /// </summary>
    private bool MogaAxisJustPressed(int a_Axis, bool a_Negative)
    {
        var current = MogaInput.GetCurrentAxisValue(a_Axis);
        var previous = MogaInput.GetPreviousAxisValue(a_Axis);
        
        if (a_Negative)
        {
            return current <= -InputThreshold && previous >= -InputThreshold;
        }
        else
        {
            return current >= InputThreshold && previous <= InputThreshold;
        }
    }

    private bool MogaKeyJustPressed(int a_MogaKey)
    {
        var current = MogaInput.GetCurrentKeycodeValue(a_MogaKey);
        var previous = MogaInput.GetPreviousKeycodeValue(a_MogaKey);

        // True only on the frame the key goes from the up reading to the down reading.
        return (current == MOGA_ACTION_DOWN) && (previous == MOGA_ACTION_UP);
    }
    
    private bool MogaIsConnected()
    {
        return MogaInput.AnyMogaIsConnected();
    }
}
