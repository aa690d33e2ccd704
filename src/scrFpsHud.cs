using UnityEngine;

public class scrFpsHud : MonoBehaviour {
	
	public float updateInterval = 0.5f;
	
	private float accum = 0.0f; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	public SpriteText label;
	
	protected int tester;
	
	// Use this for initialization
	void Start () {
		
     	timeleft = updateInterval;
	}
	
	// Update is called once per frame
	void Update () {

		// Averages over the interval as frames divided by elapsed time, so single slow frames are
		// smoothed out.
		timeleft -= Time.deltaTime;
        accum += Time.deltaTime;
        ++frames;
		
        // Interval ended - update GUI text and start new interval
		if(timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = frames / accum;
            string format = System.String.Format("{0:F2} FPS",fps);
            label.Text = format;

            // Below 10 FPS shows magenta, 10 to 30 grey, and 30 or more white.
            if(fps < 10)
                label.renderer.material.color = Color.magenta;
            else if(fps < 30)
                label.renderer.material.color = Color.grey;
            else
                label.renderer.material.color = Color.white;
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
		
	}
	
}
