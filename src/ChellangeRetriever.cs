using UnityEngine;

public class ChellangeRetriever : MonoBehaviour {
	public int index;
	public ChallengeManager manager;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnEnable (){
		// Reads the manager when enabled. The manager's Start must have run first.
		GetComponent<SpriteText>().Text=manager.GetChallengeDescription(index);
	}
}
