using UnityEngine;

public class scrSpriteTextFloater : MonoBehaviour
{
	public SpriteText sprite;
	public float displayLength = 1.0f;
	public float displayPad = 0.5f;
	public Color textColour = Color.white;

	public float fadeSpeed = 1.0f;
	
	protected float ticker;
	protected bool alive;

	private scrTimeKeeper sTK;

	void Awake()
	{
		ticker = 0.0f;
		alive = true;

		sprite = GetComponent("SpriteText") as SpriteText;
		sprite.color = textColour;

		sTK = scrTimeKeeper.Instance;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (alive)
		{
			// Uses the time keeper's delta, so the floater freezes and stops fading while paused.
			ticker += sTK.f_deltaTime;

			sprite.transform.Translate(0.0f, fadeSpeed * sTK.f_deltaTime, 0.0f);

			// Alpha stays full for displayPad seconds, then fades linearly to 0 at displayLength.
			// With 1.0 and 0.5, alpha is 0.5 at ticker 0.75. displayLength must exceed displayPad.
			if (ticker > displayPad)
			{
				Color textCol = sprite.renderer.material.color;
				textCol.a = 1.0f - ((ticker - displayPad) / (displayLength - displayPad));

				sprite.renderer.material.color = textCol;
			}
			
			if (ticker > displayLength)
			{
				sprite.gameObject.active = false;
				sprite.Delete();
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Clones this object as a template; the clone's Awake sets up its own sprite. The copy is
	/// placed 2–3 units above pos and faces away from the camera.
	/// </summary>
	public void NewScoreFloater(Vector3 pos, int pts, Camera facing)
	{
		GameObject go = Instantiate(gameObject) as GameObject;
		scrSpriteTextFloater floater = go.GetComponent("scrSpriteTextFloater") as scrSpriteTextFloater;
	
		floater.sprite.Text = FormatScore(pts);		// Update text
		floater.sprite.renderCamera = facing;

		go.transform.position = pos + new Vector3(0.0f, 2.0f + Random.value * 1.0f, 0.0f);
		go.transform.forward = (pos - facing.transform.position);
		go.active = true;
	}

	// Add thousand separators to score text, eg 1,000, 4,500, 267,000
	private string FormatScore(int score)
	{
		// Negative scores skip the loop and return an empty string.
		if (score == 0)
			return "0";

		string str = string.Empty;
		while (score > 0)
		{
			int group = score % 1000;

			if (score < 1000)
			{
				// Don't prefix a comma - it's the first number.
				str = group + str;
			}
			else
			{
				// Pad the group on the left with zeros, for when the group is smaller
				// than one hundred, in which case we might have two zeros,
				// eg. 3004 should be 3,004 and 30005 should be 30,005.
				if (group < 10)
					str = ",00" + group + str;
				else if (group < 100)
					str = ",0" + group + str;
				else
					str = "," + group + str;
			}

			score /= 1000;
		}

		return str;
	}
}
