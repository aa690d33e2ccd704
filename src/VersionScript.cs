/*
 * Sets the label's displayed text once when the object wakes.
 */
using UnityEngine;

public class VersionScript : MonoBehaviour {
	
	public SpriteText m_SpriteText;
	
	//------------------------------
	//------------------------------
	void Awake() {
		m_SpriteText.Text = "v 1.1.1";
	}
	
}
