/*
 * Once in Start, pushes objects sideways and cameras backward in proportion to how far the
 * screen's aspect ratio lies between 4:3 and 16:9. Objects left of x = 0 move further left and
 * objects right of it move further right, while each listed camera moves back along its view
 * direction.
 */
using UnityEngine;

public class scrAspectRatio : MonoBehaviour {

	public GameObject[] objectsToOffset;
	
	public GameObject[] objectsToScale;
	
	public int widthOverride;
	public int heightOverride;
	public bool resOverride;	
	public Vector3 scaleFactor;
	
	public Camera[] camPosOffset;
	
	public Camera[] camFovOffset;
	
	public float ar169offset = 2.75f; // 16:9
	
	public float ar169offsetCam = 5.2f; // 16:9
	
	void Start () {
	
		float ar = 5.0f/4.0f; // 5:4
		
		float ar43 = 4.0f/3.0f;
		
		float ar32 = 3.0f/2.0f; // iPhone 
		
		float ar1610 = 1.6f;
		
		float ar169 = 16.0f/9.0f;
		
		
		// iPhone 480*320 or 960*640
		
		// Nook Color 1024, 600 
		float screenAR = (float)Screen.width/(float)Screen.height;
	
		if(resOverride){
			screenAR = (float)widthOverride/(float)heightOverride;
		}
		
		// For 16:10, val = (1.6 - 1.333) / (1.778 - 1.333) = 0.6, so side objects move 0.6 * 2.75
		// = 1.65 units and cameras 3.12 units.
		float val = (screenAR-ar43)/(ar169-ar43); // gives a value between 0->1
		
		// 1 = 16:9
		// 0 = 4:3
		
		foreach(GameObject go in objectsToOffset){
			
			// Objects exactly at x = 0 are left in place.
			if(go.transform.position.x < 0){
				go.transform.position += new Vector3(-val*ar169offset,0,0);
			} else if (go.transform.position.x > 0){
				go.transform.position += new Vector3(val*ar169offset,0,0);
			}
			
		}
		
		if(camPosOffset.Length > 0){
			foreach(Camera cam in camPosOffset){
				
				// The ray through the viewport centre points along the camera's forward direction,
				// so scaling it by a negative amount moves the camera back.
				Ray ray = cam.ViewportPointToRay(new Vector3(0.5f,0.5f,0f));
				
				cam.transform.position = cam.transform.position + (ray.direction*(-val*ar169offsetCam));	
				
			}
			
		}
		
	}
	
	
}
