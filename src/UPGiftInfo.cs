/*
 * Describes one gift type on a prefab. ToDictionary turns it into the fields UPGraph.SendGift
 * sends, using the GameObject's name as giftType and adding picture only when it is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UPGiftInfo : MonoBehaviour {
	
	public string title = "A fantastic thing for your collection";
	public string picture = string.Empty;
	public string caption = "{*sender*} just sent you a fantastic thing for your collection.";
	
	public IDictionary<string, object> ToDictionary() {
		IDictionary<string, object> dict = new Dictionary<string, object>() { { "name", title}, { "giftType", name }, { "caption", caption } };
		if (picture != string.Empty) {
			dict["picture"] = picture;
		}
		return dict;
	}
}
