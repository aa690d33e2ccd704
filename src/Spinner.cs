using UnityEngine;

public class Spinner : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
 		// Turns 300 degrees per second clockwise about Z regardless of frame rate.
 		transform.Rotate(new Vector3(0, 0, -300 * Time.deltaTime));
	}
}
