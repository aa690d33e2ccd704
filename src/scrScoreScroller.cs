/*
 * Eases the displayed score toward the value passed to SetScore and writes it, with thousands
 * separators, between prefix and suffix.
 */
using UnityEngine;

public class scrScoreScroller : MonoBehaviour {
	public SpriteText lblScore;
	public string prefix;
	public string suffix;
	
	public float incrementSpeed = 5.0f;
	protected float scoreTarget;
	protected float scoreCurrent;

	// Use this for initialization
	void Start () {
		scoreTarget = 0.0f;
		scoreCurrent = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (scoreTarget != 0f) {
			// SmoothStep with t = deltaTime*incrementSpeed covers part of the remaining gap each
			// frame; a zero target snaps the display to 0.
			scoreCurrent = Mathf.SmoothStep (scoreCurrent, scoreTarget, Time.deltaTime * incrementSpeed);
		}
		else
			scoreCurrent=0;
		lblScore.Text = prefix + FormatScore(Mathf.CeilToInt (scoreCurrent)) + suffix;
	}
	
	public void SetScore(int score) {
		scoreTarget = score;
	}
	
	string FormatScore(int score) {
		if (score == 0) {
			return "0";
		}
		
		string ret = string.Empty;
		// Builds groups of three digits from the right, zero-padding all but the leading group, so
		// 1005042 gives 1,005,042; negative values give an empty string.
		while(score > 0) {
			int iSeg = score % 1000; //split it out
			if (score < 1000) {
				ret = iSeg + ret;
			} else {
				if (iSeg < 10) {
					ret = ",00" + iSeg + ret;
				} else if (iSeg < 100) {
					ret = ",0" + iSeg + ret;
				} else {
					ret = "," + iSeg + ret;
				}
			}
			score /= 1000;
		}
		return ret;
	}
}
