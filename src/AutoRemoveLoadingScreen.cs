using System.Runtime;
using UnityEngine;

public class AutoRemoveLoadingScreen : MonoBehaviour
{
	
	// Use this for initialization
	void Start () 
	{
		// Runs once when this object's scene starts, so the loading GUI hides automatically.
		rzr_LevelLoadManager.Instance.DisableLoadingGUI();
	}
}
