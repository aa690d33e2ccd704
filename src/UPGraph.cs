/*
 * Client for a server-side bridge. Every request goes through RawGraphCall, which signs the
 * command with an MD5 hash of the command, the user id and a shared salt, then starts a
 * UPGraphCall coroutine on this component. The other request methods only choose a command name
 * and argument fields. InitialiseGraph must finish before UserFBID is set; until then, requests
 * are hashed with an empty id. Texture loads also run as coroutines here, and URL query parameters
 * are parsed from the page address on first use.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Collections;

public class UPGraph : MonoBehaviour {

	/// <summary>
	/// The first instance to wake becomes the shared one; later instances still run but are not
	/// registered.
	/// </summary>
	public static UPGraph instance = null;
	
	void Awake () {
		if (instance == null) {
			instance = this;
		}
	}
	
	public IDictionary<string, object> User;
	public string UserFBID = String.Empty;
	public bool initialised = false;
	
	/// <summary>
	/// Runs once; after initialised is set, later calls return immediately.
	/// </summary>
	public IEnumerator InitialiseGraph() {
		if (!initialised) {

			UPGraphCall userCall = GetUserInfoPlus();
			yield return userCall.complete;
			User = userCall.response;
			string msg = "Keys: ";
			foreach (string t in User.Keys) {
				msg = msg + t + ", ";
			}
			msg += " - Values: ";
			foreach (object t in User.Values) {
				msg = msg + t.ToString() + ", ";
			}
			Debug.Log(msg);
			// UserFBID is part of every later request hash.
			UserFBID = User["id"] as string;
			initialised = true;
		}
	}
	
	public UPGraphCall GetUserInfoPlus() {
		return RawGraphCall("mePlus");
	}
	
	public UPGraphCall GetUserInfo() {
		return RawGraphCall("me");
	}
	
	public UPGraphCall GetUserInfo(string id) {
		return RawGraphCall(id);
	}
	
	public UPGraphCall GetFriends() {
		return GetFriends(false, String.Empty);
	}
	
	/// <summary>
	/// When appUsers is false, onlyAppUsers is sent as an empty value; restrictIDs is always sent,
	/// empty by default.
	/// </summary>
	public UPGraphCall GetFriends(bool appUsers, string idList) {
		return RawGraphCall("me/friends", new Dictionary<string, object>() { {"onlyAppUsers", appUsers ? "true" : String.Empty}, {"restrictIDs", idList} });
	}
	
	public UPGraphCall GetFriendsSpecificFields(List<string> fields) {
		string fieldsString = string.Empty;
		// Joins the field names with commas, e.g. ["id","name"] becomes "id,name".
		for (int i=0; i<fields.Count; i++) {
			fieldsString += fields[i];
			if (i < fields.Count-1) {
				fieldsString += ",";
			}
		}
		return GetFriendsSpecificFields(fieldsString);
	}
	
	public UPGraphCall GetFriendsSpecificFields(string fieldsCommaDelimeted) {
		return RawGraphCall("me/friendsPlus", new Dictionary<string, object>() { {"fields", fieldsCommaDelimeted} });
	}
	
	public TextureLoader LoadProfilePicture(string id) {
		return LoadTexture("https://graph.facebook.com/"+id+"/picture");
	}
	
	public TextureLoader LoadTexture(string url) {
		TextureLoader pic = new TextureLoader();
		// The coroutine runs on this component, so it stops if this object is deactivated or
		// destroyed.
		pic.complete = StartCoroutine(pic.LoadTexture(url));
		return pic;
	}
	
	public UPGraphCall GetGift(string code) {
		return RawGraphCall("getgift", new Dictionary<string, object>() { { "code", code } });
	}
	
	public UPGraphCall SendGift(UPGiftInfo gift, ArrayList idList) {
		string tos = string.Empty;
		// Ids are joined by commas; a non-string id adds nothing, because "as string" gives null.
		for (int i=0; i<idList.Count; i++) {
			if (i > 0) {
				tos += ",";
			}
			tos += idList[i] as string;
		}
		// ToDictionary returns a new dictionary, so adding idList leaves the gift unchanged.
		IDictionary<string, object> dict = gift.ToDictionary();
		dict["idList"] = tos;
		return RawGraphCall("sendgift", dict);
	}
	
	public UPGraphCall PostToWall(IDictionary<string, object> update, string id) {
		// The post flag makes the request carry upfb_method=post.
		return RawGraphCall(id+"/feed", update, true);
	}
	
	public UPGraphCall PostToWall(IDictionary<string, object> update, ArrayList idList) {
		string tos = string.Empty;
		for (int i=0; i<idList.Count; i++) {
			if (i > 0) {
				tos += ",";
			}
			tos += idList[i] as string;
		}
		// Unlike SendGift, this writes idList into the caller's dictionary.
		update["idList"] = tos;
		return RawGraphCall("multiwallpost", update);
	}
		
	public UPGraphCall RawGraphCall(string cmd) {
		return RawGraphCall(cmd, null, false);
	}
	
	public UPGraphCall RawGraphCall(string cmd, IDictionary<string, object> args) {
		return RawGraphCall(cmd, args, false);
	}
		
	public UPGraphCall RawGraphCall(string cmd, IDictionary<string,object> args, bool post) {
		// The phrase is command-userId-salt, e.g. "me/friends-42-" followed by the salt.
		string hashPhrase = cmd+"-"+UserFBID;
		hashPhrase += "-"+UPGraphConfig.HASH_SALT_PHRASE;
		MD5 md5 = MD5.Create();
		byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(hashPhrase));
		
		string md5hash = String.Empty;
		for (int i=0; i<hash.Length; i++) {
			// Each byte becomes two lowercase hex digits, so 16 bytes give 32 characters.
			string s = Convert.ToString(hash[i], 16);
			s = s.PadLeft(2, '0');
			md5hash += s;
		}
		
		md5hash = md5hash.PadLeft(32, '0');
		
		// The constructor starts sending; Complete only waits for the reply.
		UPGraphCall call = new UPGraphCall(cmd, md5hash, hashPhrase, args, post);
		call.complete = StartCoroutine(call.Complete());
		return call;
	}
	
	public UPGraphCall SetGameData(string key, string val) {
		return RawGraphCall("setgamedata", new Dictionary<string, object>() { { "key", key }, { "value", val }});
	}
	
	public UPGraphCall GetGameData(string k) {
		return RawGraphCall("getgamedata", new Dictionary<string, object>() { {"key", k} });
	}
	
	IDictionary<string, object> urlParams;
	
	/// <summary>
	/// The page address is parsed once, on the first lookup; returns null when the key is absent.
	/// </summary>
	public string GetURLParameter(string key) {
		if (urlParams == null) {
			DecodeURLParameters();
		}
		if (urlParams.ContainsKey(key)) {
			return urlParams[key] as string;
		}
		return null;
	}
	
	public void DecodeURLParameters() {
		string url = Application.srcValue;
		urlParams = new Dictionary<string, object>();
		// Only the text after the first '?' is read. Pairs without '=' are skipped, values are
		// used as they appear, and a later duplicate key overwrites an earlier one; e.g.
		// giftCode=abc&x yields only giftCode = abc.
		string[] uas = url.Split('?');
		if (uas.Length > 1) {
			uas = uas[1].Split('&');
			for (int i=0; i<uas.Length; i++) {
				string[] kv = uas[i].Split('=');
				if (kv.Length > 1) {
					urlParams[kv[0]] = kv[1];
				}
			}
		}
	}
}
