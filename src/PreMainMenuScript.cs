using UnityEngine;

public class PreMainMenuScript : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Set on Awake, before any Start in this scene runs.
		PreMainMenuHelper.m_PreMainMenuHasLoaded = true;
	}
}
