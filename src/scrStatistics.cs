/*
 * Holds end-of-game counters and writes them into text labels when UpdateStatStrings is called;
 * nothing here changes the counters.
 */
using UnityEngine;

public class scrStatistics : MonoBehaviour
{
	public SpriteText maxMultiplier;

	public SpriteText blown;
	public SpriteText squashed;
	public SpriteText scared;
	public SpriteText tranced;

	public SpriteText blueM;
	public SpriteText pinkM;
	public SpriteText purpleM;
	public SpriteText orangeM;
	public SpriteText totalM;

	public SpriteText singleR;
	public SpriteText doubleR;
	public SpriteText tripleR;
	public SpriteText quadR;

	public SpriteText flickHighscore;

	public int i_maxMultiplier;
	public int i_flickHighscore;

	/// <summary>
	/// Each array needs at least 4 entries: indices 0 to 3 feed blown, squashed, scared and tranced
	/// for bonuses, and the single to quad labels for rainbows.
	/// </summary>
	public int[] i_bonusCount = new int[4];
	public int[] i_bonusMax = new int[4];
	public int[] i_monsterCount = new int[4];
	public int[] i_rainbowCount = new int[4];
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public void UpdateStatStrings()
	{
		// The multiplier is shown with an x prefix, so 5 becomes "x5".
		maxMultiplier.Text = "x" + i_maxMultiplier;

		blown.Text =  "" + i_bonusCount[0] + "/" + i_bonusMax[0];
		squashed.Text = "" + i_bonusCount[1]  + "/" + i_bonusMax[1];
		scared.Text = "" + i_bonusCount[2] + "/" + i_bonusMax[2];
		tranced.Text = "" + i_bonusCount[3] + "/" + i_bonusMax[3];

		// Monster slots don't follow label order: slot 0 is pink, 1 purple, 2 blue and 3 orange,
		// and the total sums all four.
		blueM.Text = "" + i_monsterCount[2];
		pinkM.Text = "" + i_monsterCount[0];
		purpleM.Text = "" + i_monsterCount[1];
		orangeM.Text = "" + i_monsterCount[3];
		totalM.Text = "" + (i_monsterCount[0] + i_monsterCount[1] + i_monsterCount[2] + i_monsterCount[3]);

		singleR.Text = "" + i_rainbowCount[0];
		doubleR.Text = "" + i_rainbowCount[1];
		tripleR.Text = "" + i_rainbowCount[2];
		quadR.Text = "" + i_rainbowCount[3];

		flickHighscore.Text = "" + i_flickHighscore;
	}

}
