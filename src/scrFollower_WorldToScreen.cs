using UnityEngine;

public class scrFollower_WorldToScreen : MonoBehaviour {

	public Camera cam;
	
	public Transform target;
	
	// Update is called once per frame
	void Update () {
		
		// Gives screen pixels. Depth is dropped when the result is stored in a Vector2.
		Vector2 v = cam.WorldToScreenPoint(target.position);
		
		transform.position = new Vector3(v.x,v.y);
		
	}
}
