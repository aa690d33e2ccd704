using UnityEngine;

public class GlowPlaneOrient : MonoBehaviour {
	public Camera m_Camera;
	
	// Use this for initialization
	void Start () {
		// Falls back to the main camera when none is assigned in the inspector.
		if(!m_Camera)
		    m_Camera = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
	    // Points the plane's forward away from the camera and uses the camera's up, so it stays
	    // screen-aligned.
	    transform.rotation = Quaternion.LookRotation(-m_Camera.transform.forward, m_Camera.transform.up);

	    float dist = (m_Camera.transform.position - transform.position).sqrMagnitude;

	    // Reads the first child's renderer, so at least one child with a renderer is required.
	    transform.GetChild(0).renderer.material.color = new Color(0, 0, 0, dist*0f);
	}
}
