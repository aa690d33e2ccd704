/*
 * During Awake, picks the orthographic camera size for the screen's aspect ratio from bands around
 * 5:4, 4:3, 3:2, 16:10 and 16:9. For the two narrowest bands it also scales the listed sprites by
 * that band's size divided by the 3:2 size.
 */
using UnityEngine;

public class scrAspectRatioOrtho : MonoBehaviour {

	public Camera orthoCamera;
	
	public int widthOverride;
	public int heightOverride;
	public bool resOverride;	
	
	public float aspectRatio;
	
	public GameObject[] ipadScaleSprites;
	
	public float ar169size = 100f;
	public float ar1610size = 100f;
	
	public float ar32size = 100f;
	
	public float ar43size = 112f;
	public float ar54size = 112f;

	// Use this for initialization
	void Awake () {
		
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
		
		float val = (screenAR-ar43)/(ar169-ar43); // gives a value between 0->1
		
		
		// The thresholds sit between the named ratios: 5:4 is 1.25, 4:3 is 1.333, 3:2 is 1.5,
		// 16:10 is 1.6 and 16:9 is 1.778. A 1024x600 screen (1.707) lands in the 16:9 band.
		if(screenAR < 1.3f){
			
			orthoCamera.orthographicSize = ar54size;
			
			// also have to perform scaling to sprites (holds)
			
			ScaleSprites((float)(ar54size/ar32size));
			
		} else if (screenAR < 1.4f){
			
			orthoCamera.orthographicSize = ar43size;
			
			ScaleSprites((float)(ar43size/ar32size));
			
		} else if (screenAR < 1.55f){
			
			orthoCamera.orthographicSize = ar32size;
			
		} else if (screenAR < 1.65f){
			
			orthoCamera.orthographicSize = ar1610size;
			
		} else {
			
			orthoCamera.orthographicSize = ar169size;
			
		}
		
	}
	
	/// <summary>
	/// Sets an absolute uniform scale rather than multiplying the current one; with the default
	/// sizes, 112/100 gives 1.12.
	/// </summary>
	private void ScaleSprites(float s){
		
		foreach(GameObject g in ipadScaleSprites){
			
			g.transform.localScale = Vector3.one * s;
			
		}
		
	}
	
	
}
