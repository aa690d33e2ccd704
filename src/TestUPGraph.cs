/*
 * Drives a demo screen for the graph bridge. On start it initialises the user, loads their picture
 * and saved score, and, if the page URL carries a giftCode, claims that gift by spawning its
 * prefab. OnGUI then offers wall posting, a score button that saves each increment, and gift
 * sending through the friend selector, which calls SendGift back with the chosen ids. Each pending
 * UPGraphCall field doubles as UI state: null means idle, incomplete means in progress. print_r
 * formats graph responses into debugString, and the static Log appends to the instance set in
 * Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class TestUPGraph : MonoBehaviour {
	
	public UPGraph graph;
	
	UPGraphCall run;
	public TextureLoader userTex;
	UPGraphCall posting;
	public int score;
	UPGraphCall loadScore;
	UPGraphCall saveScore;
	
	UPGraphCall sendingGift;
	UPFriendSelector friendSelector;
	UPGiftList giftList;
	
	public string debugString = "debug: ";
	
	/// <summary>
	/// Set in Start; Log dereferences it, so calling Log before any Start throws a
	/// NullReferenceException.
	/// </summary>
	static TestUPGraph instance;
	
	int version = 2;
	
	string inpCommentString = string.Empty;
	
	/// <summary>
	/// Name of the gift picked in the GUI. It starts as the first gift in the list, if there is
	/// one, and SendGift looks the gift up by this name.
	/// </summary>
	string giftType = string.Empty;
	
	public string wallPostTitle = "Unity Rocks";
	public string wallPostCaption = "I've posted an update from my test unity application.";
	public string wallPostLink = "http://www.demo-site.example/";
	
	void Start() {
		instance = this;
		version++;
		version--;
		friendSelector = graph.GetComponent<UPFriendSelector>();
		giftList = graph.GetComponent<UPGiftList>();
		
		if (giftList.gifts.Length > 0) {
			giftType = giftList.gifts[0].name;
		}
		
		StartCoroutine(GetUserInfo());
	}
	
	IEnumerator GetUserInfo() {
		Application.runInBackground = true;
		yield return StartCoroutine(graph.InitialiseGraph());
		
		Debug.Log("Does graph have user? "+(graph.User == null ? "NULL" : "GOOD"));
		userTex = graph.LoadTexture(graph.User["picture"] as string);
		loadScore = graph.GetGameData("score");
		yield return loadScore.complete;
		// Any failure reading or parsing the score falls back to 0.
		try {
			score = int.Parse(loadScore.response["score"] as string);
		} catch {
			score = 0;
		}
		UPGraphCall ob = graph.GetUserInfo("sampleuser");
		yield return ob.complete;
		// Returns null when the page URL has no giftCode, so gifts are only claimed through links
		// that carry one.
		string giftCode = graph.GetURLParameter("giftCode");
		if (giftCode != null) {
			UPGraphCall gift = graph.GetGift(giftCode);
			yield return gift.complete;
			debugString += print_r(gift.response);
			// if gift is not claimed, grant it
			if (gift.response["type"] != null && (string)gift.response["claimed"] != "1") {
				UPGiftInfo giftOb = giftList.FindGift((string)gift.response["type"]);
				if (giftOb != null) {
					// The whole gift response is sent as GiftReceived to the spawned prefab's
					// components; LoadSenderPicture, for example, reads its "from" entry.
					GameObject newOb = Instantiate(giftOb.gameObject, transform.position, transform.rotation) as GameObject;
					newOb.SendMessage("GiftReceived", gift.response, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	void OnGUI () {
		if (graph.initialised) {
		
			// show user image
			GUI.Label(new Rect(10,0,50,50), userTex.texture);
			
			// update wall form
			if (posting == null) {
				GUI.Label(new Rect(10,60,50,30), "Status: ");
				inpCommentString = GUI.TextField(new Rect(70,60,90,30), inpCommentString);
				if (GUI.Button(new Rect(170,60,150,30), "Post to wall")) {
					// Posts to the user's own feed with the fixed link, title and caption plus the
					// typed message. Holding the call in posting swaps the form for a progress
					// label.
					posting = graph.PostToWall(new Dictionary<string,object>() { {"link", wallPostLink}, {"name", wallPostTitle}, {"caption", wallPostCaption}, {"message", inpCommentString} }, (string)graph.User["id"]);
				}
			}
			else if (posting.completed) {
				GUI.Label(new Rect(10,60,90,50), "Update posted");
				if (GUI.Button(new Rect(110,60,150,30), "Post Another")) {
					// Clearing posting brings the form back; the text field keeps the last
					// message.
					posting = null;
				}
			}
			else {
				GUI.Label(new Rect(10,60,90,50), "Posting update...");
			}
			
			// get points and update score
			if (loadScore.completed) {
				GUI.Label(new Rect(10,120,100,30), "Score: "+score);
				// The button is hidden while a save is in flight, so saves never overlap. Each
				// click adds 10 and saves the total as a string, e.g. 20 becomes "30".
				if (saveScore == null || saveScore.completed) {
					if (GUI.Button(new Rect(120,120,100,30), "Get Points")) {
						score += 10;
						saveScore = graph.SetGameData("score", ""+score);
					}
				}
				else {
					GUI.Label(new Rect(120,120,100,30), "Saving");
				}
			}
			
			// example of friend gifting
			if (sendingGift != null && !sendingGift.completed) {
				GUI.Label(new Rect(10,180,100,30), "Sending...");
			}
			else if (!friendSelector.enabled) {
				// allow user to select the sticker to send
				GUI.Label(new Rect(10,180,100,20), "Gift type: ");
				// Works as a radio group: clicking the selected toggle returns false and leaves
				// giftType unchanged, while clicking another one selects it.
				for (int i=0; i<giftList.gifts.Length; i++) {
					string gName = giftList.gifts[i].name;
					if (GUI.Toggle(new Rect(120+110*i+1,180,100,20), giftType == gName, gName)) {
						giftType = gName;
					}
				}
				if (GUI.Button (new Rect(10,210,300,30), "Send "+giftType+" to your friends")) {
					friendSelector.windowTitle = "Choose up to five friends";
					friendSelector.nextButtonTitle = "Send Gift";
					// Enabling the selector lets its OnGUI draw the window. ListFriends fills it,
					// and the next button later calls SendGift on this component by message.
					friendSelector.enabled = true;
					StartCoroutine(friendSelector.ListFriends(this, "SendGift"));
				}
				if (GUI.Button (new Rect(10,260,300,30), "Send "+giftType+" to your friends who play")) {
					friendSelector.windowTitle = "Choose up to five friends";
					friendSelector.nextButtonTitle = "Send Gift";
					friendSelector.enabled = true;
					// The extra true becomes onlyAppUsers=true in the graph request.
					StartCoroutine(friendSelector.ListFriends(this, "SendGift", true));
				}
			}
		}
	}
	
	/// <summary>
	/// Receives the chosen friend ids from the selector. If no gift has the current name, nothing
	/// is sent.
	/// </summary>
	public void SendGift(ArrayList idList) {
		// The local giftType shadows the field: this.giftType is the name, the local is the gift
		// found for it.
		UPGiftInfo giftType = giftList.FindGift(this.giftType);
		if (giftType != null) {
			sendingGift = graph.SendGift(giftType, idList);
		}
	}
	
	public static string print_r(object val) {
		return print_r(val, 0);
	}
	
	/// <summary>
	/// Prints a value the way PHP's print_r does: dictionaries and lists as "Array ( [key] => value )"
	/// with nested containers indented 8 spaces per level, anything else as its text (null as "").
	/// </summary>
	public static string print_r(object val, int indent) {
		if (val == null) {
			return "";
		}
		if (val is string) {
			return (string)val;
		}
		
		List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();
		if (val is IDictionary) {
			foreach (DictionaryEntry entry in (IDictionary)val) {
				entries.Add(new KeyValuePair<string, object>(entry.Key.ToString(), entry.Value));
			}
		} else if (val is IEnumerable<KeyValuePair<string, object>>) {
			entries.AddRange((IEnumerable<KeyValuePair<string, object>>)val);
		} else if (val is IEnumerable) {
			// Lists get positional keys, e.g. ["a","b"] prints [0] => a and [1] => b.
			int index = 0;
			foreach (object item in (IEnumerable)val) {
				entries.Add(new KeyValuePair<string, object>(index.ToString(), item));
				index++;
			}
		} else {
			return val.ToString();
		}
		
		// Each nesting level adds 8 spaces, and entries sit 4 further in; at indent 1, each key
		// line starts with 12 spaces.
		string pad = new string(' ', indent * 8);
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append("Array\n").Append(pad).Append("(\n");
		foreach (KeyValuePair<string, object> entry in entries) {
			// Nested containers are formatted one level deeper, so their "Array" header follows
			// "=>" on the same line.
			sb.Append(pad).Append("    [").Append(entry.Key).Append("] => ").Append(print_r(entry.Value, indent + 1)).Append("\n");
		}
		sb.Append(pad).Append(")\n");
		return sb.ToString();
	}
	
	/// <summary>
	/// Appends with a leading space to the debug text of the instance set in Start.
	/// </summary>
	public static void Log(string str) {
		instance.debugString += " "+str;
	}
}
