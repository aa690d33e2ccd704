/*
 * On start, tests for Android; that branch contains no statements.
 */
using UnityEngine;

public class scrAskReview : MonoBehaviour {
	
	public string appName;
	public string appID;
	// Use this for initialization
	void Start () {
		if (Application.platform == RuntimePlatform.Android) 
		{
		}
	}
}
