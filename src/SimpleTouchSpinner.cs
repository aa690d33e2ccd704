/*
 * Spins an object about its local Y axis by dragging a finger up or down, and lets it coast to a
 * stop after the finger lifts. It does this only while spinCamera is enabled.
 */
using UnityEngine;


public class SimpleTouchSpinner : MonoBehaviour
{
    public GameObject objectToSpin;
    public Vector3 spinAxis;
    public float spinMultiplier;
    public Camera spinCamera;
    private float lastSpin;

	void Start () {
	
	}
	
	void Update () {
	    // Only listen on enabled cameras
	    if (!spinCamera.enabled)
	        return;

        int i = 0;
        
        if (Input.touchCount > 0)
        {
            Touch myTouch = Input.GetTouch(i);
            Vector2 deltaPos = myTouch.deltaPosition;
            // Scales the first touch's vertical drag to degrees. For example, a drag of 20 pixels
            // with multiplier 10 gives 20 × 10 × 0.0015 = 0.3.
            float spinValue = ((float)deltaPos.y * spinMultiplier) * 0.03f * 0.05f;
            if (spinValue != 0)
            {
                lastSpin = spinValue;
                this.spinAxis = objectToSpin.transform.localEulerAngles;
                spinAxis.y += spinValue;
                objectToSpin.transform.localEulerAngles = this.spinAxis;
            }
        }
        else
        {
            // With no touch, the last spin decays toward zero. At 60 frames per second it keeps
            // about 93% of its value each frame.
            lastSpin = Mathf.Lerp(lastSpin, 0, Time.deltaTime * 4);
            this.spinAxis = objectToSpin.transform.localEulerAngles;
            spinAxis.y += lastSpin;
            objectToSpin.transform.localEulerAngles = this.spinAxis;
        }
	}
}
