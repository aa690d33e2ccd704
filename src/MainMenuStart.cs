using UnityEngine;

public class MainMenuStart : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
		// Main menu scene start hides the loading overlay left from the level load.
		rzr_LevelLoadManager.Instance.DisableLoadingGUI();		
	}
}
