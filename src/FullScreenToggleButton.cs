/*
 * Sets a two-state toggle from Screen.fullScreen when enabled; on toggle, GameManager enters
 * fullscreen for state 1 or exits it for state 0.
 */
using UnityEngine;

public class FullScreenToggleButton : MonoBehaviour 
{
	public UIStateToggleBtn m_ToggleButton;
	
	void OnEnable() 
	{
		if(Screen.fullScreen)
			m_ToggleButton.SetToggleState(1);
		else
			m_ToggleButton.SetToggleState(0);
	}
	
	void DoToggle()
	{
		// On
		if(m_ToggleButton.StateNum == 1)
		{
			GameManager.Instance.GoFullscreen();
		}
			// Off
		else if(m_ToggleButton.StateNum == 0)
			GameManager.Instance.ExitFullscreen();
	}
}
