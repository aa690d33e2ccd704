using UnityEngine;

public class LoadProfilerFinished : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Put this in the loaded level so its Start marks the end of the load.
        LoadProfiler.Instance.StopLevelLoadTimer();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
