/*
 * Counts kills reported to this object and shows the running total on the attached SpriteText, as
 * a localized label followed by the count.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
public class KillsText : MonoBehaviour {

	private SpriteText		text;
	private int				numberOfKills;
	
	//-------------------
	public KillsText()
	//-------------------
	{
	}
	//----------------
	protected void Awake()
	//----------------
	{
		text = this.GetComponent<SpriteText>();
		if(text == null)
		{
			Debug.Log("KillsText: could not find component Spritetext");
		}
	}
	//---------------------
	public void ReportKill(GameObject killedObject)
	//---------------------
	{
		numberOfKills++;
		// D3 pads the count to at least three digits, so the seventh kill shows 007 while a count
		// of 1234 stays 1234.
		text.Text = I18n.GetI18nStringFromTag("KILLS_UPPERCASE") + " " + numberOfKills.ToString("D3");
	}
	//----------------
	protected void Start () 
	//----------------
	{		
		if(text == null)
		{
			Debug.Log("KillsText: text = null");
			return;
		}
		
		text.Text = I18n.GetI18nStringFromTag("KILLS_UPPERCASE") + " " + numberOfKills.ToString("D3");
	}
	
	
}
