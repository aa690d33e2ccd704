/*
 * Shows a counter on the required SpriteText and updates it on reported breaches: every reported
 * object is deactivated, and human ones raise the count.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
public class LivesLeftText : MonoBehaviour {
	
	private SpriteText text;
	public int livesLeft = 3;
	
	void Awake()
	{
		text = GetComponent<SpriteText>();
	}
	
	public void ReportBreach(enemy breachingObject)
	{
		if(breachingObject != null)
		{
			if(breachingObject.m_UnitType == Util.UnitType.Human)
			{
				livesLeft++;
				// D3 zero-pads to three digits, e.g. 4 gives "R 004".
				text.Text = "R " + livesLeft.ToString("D3");
			}
			
			breachingObject.gameObject.SetActiveRecursively(false);
		}
	}
	
	public int GetLivesLeft()
	{
		return livesLeft;
	}
	
	// Use this for initialization
	void Start ()
	{
		text.Text = "R " + livesLeft.ToString("D3");
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
