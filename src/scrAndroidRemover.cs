using UnityEngine;

public class scrAndroidRemover : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
		// Destroys this object on every platform except Android.
		if (Application.platform != RuntimePlatform.Android) {
			Destroy(gameObject);
		}
	}
}
