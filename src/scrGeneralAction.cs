/*
 * A set delay after a button press, loads a scene either by build index or by name through
 * rzr_LevelLoadManager, logging an analytics click first.
 */
using UnityEngine;

public class scrGeneralAction : MonoBehaviour {
	
	public int levelToLoad;
	
	public string levelStringToLoad = "";

	public float mdelay;
	
	protected int levelOffset;
	
	protected float start;

	public bool showSpinner;
	public bool hideSpinner;
	
	public string googleAnalyticsClickCategory;
	public string googleAnalyticsClickLabel;
	
	// Use this for initialization
	void Start () {
		levelOffset = 0;
	}
	
	public void DoBtnPress(){
		
		// A start time of 0 means not yet pressed, so later presses are ignored.
		if(start == 0){
			start = Time.time;
			
			// Logs only when both the category and the label are non-empty.
			if(googleAnalyticsClickLabel != string.Empty && googleAnalyticsClickCategory != string.Empty){
				
				Google.analytics.logEvent("/RazorSalvation",googleAnalyticsClickCategory,"Click",googleAnalyticsClickLabel,1);	
			}		
			
		}
		
	}
	
	void Update () {
		
		if(start != 0){
			
			if(Time.time > start + mdelay){
				
				if(levelStringToLoad == ""){
				
					Application.LoadLevel(levelOffset + levelToLoad); 

				} else {
					
					rzr_LevelLoadManager.Instance.LoadLevel(levelStringToLoad);
					
				}
				
			}
			
		}
		
	}
}
