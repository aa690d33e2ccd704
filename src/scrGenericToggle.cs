/*
 * Binds a toggle button to an integer player preference: the stored state is shown when the button
 * becomes visible and saved on toggle.
 */
using UnityEngine;

public class scrGenericToggle : MonoBehaviour {
	
	public UIStateToggleBtn toggleBtn;
	public string prefString;
	public int defaultState;
	
	// Use this for initialization
	void Start () {
		
		toggleBtn = GetComponent("UIStateToggleBtn") as UIStateToggleBtn;
	
	}
	
	void OnBecameVisible () {
		
		toggleBtn.SetToggleState(PlayerPrefs.GetInt(prefString,defaultState));
		
	}
	
	void DoToggle(){
		
		PlayerPrefs.SetInt(prefString,toggleBtn.StateNum);
		
	}
}
