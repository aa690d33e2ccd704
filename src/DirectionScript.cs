using UnityEngine;

public class DirectionScript : MonoBehaviour {
	
	public Camera mainCamera;
	
	private float yRotOffset = -45.0f;
	private float directionScale = 1.0f/8.0f;
	void Start () 
	{
	}
	void Update () 
	{
		Vector3 CamView = mainCamera.transform.eulerAngles; // get what direction the camera is facing
		float screenMove = CamView.y + yRotOffset; // add the orientation offset accordingly
		// keep the position on the proper scale 
		if (screenMove > 360.0f)
			screenMove = screenMove - 360.0f;
		else if (screenMove < 0.0f)
			screenMove = screenMove + 360.0f;
		
		// The heading maps onto the strip's horizontal offset. For example, a camera yaw of 90
		// becomes 45 after the offset, giving 45/360 = 0.125.
		float temp = screenMove / 360.0f; // code to convert degrees to a value between 0.0 and 1.0
		
		// change value so the texture rotates accordingly
		renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
		renderer.material.mainTextureOffset = new Vector2(temp, 0.0f);
	}
}
