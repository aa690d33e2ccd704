/*
 * Logs when the blank scene wakes and starts, and on Start tells the level load manager it loaded.
 */
using System.Runtime;
using UnityEngine;

public class BlankSceneTestScript : MonoBehaviour {

	// Use this for initialization
	void Awake () {
			
        UnityEngine.Debug.Log( "Loaded Blank Scene" );
	}
	
	void Start () {

		UnityEngine.Debug.Log( "BlanksceneTestScript: start" );
		rzr_LevelLoadManager.Instance.FlagBlankLevelLoaded();
		
	}
}
