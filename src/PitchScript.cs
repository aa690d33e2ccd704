/*
 * Scrolls this object's texture sideways with the camera's pitch, by one full texture width per
 * 360 degrees of x rotation.
 */
using UnityEngine;

public class PitchScript : MonoBehaviour
{
	public Camera mainCamera;
	
	public float texOffset;
 
	// Use this for initialization
	void Start ()
	{		
	}

	void Update ()
	{	
		Vector3 wantedEulerAngles = mainCamera.transform.eulerAngles;
		
		// For example, a pitch of 90 degrees gives an offset of -0.25.
		float tempOffset = -(wantedEulerAngles.x / 360);
		renderer.material.mainTextureOffset = new Vector2(tempOffset, 0);
	}	
}
