/*
 * One request to the bridge. The constructor builds a form with command, hash, version and each
 * argument prefixed with up_, and starts sending it. Complete, run as a coroutine by UPGraph,
 * waits for the reply, sets completed and parses the body as JSON into response.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UPGraphCall {
	
	public IDictionary<string, object> response;
	
	WWW web;
	public Coroutine complete;
	public bool completed = false;
	
	public UPGraphCall(string cmd, string hash, string phash, IDictionary<string, object> fields, bool post) {
		
		WWWForm form = new WWWForm();
		form.AddField("command", cmd);
		form.AddField("hash", hash);
		form.AddField("version", UPGraphConfig.version);
		
		if (post) {
			form.AddField("upfb_method", "post");
		}
		
		if (fields != null) {
			foreach(KeyValuePair<string, object> field in fields) {
				form.AddField("up_"+field.Key, field.Value as string);
			}
		}
		
		// The setting FACEBOOK_BRIDGE_URL, when set, points the bridge's calls at that address.
		string bridgeUrl = System.Environment.GetEnvironmentVariable("FACEBOOK_BRIDGE_URL");
		// Without that setting, the editor uses a fixed address and a build uses the relative path
		// callback.php.
		if (!string.IsNullOrEmpty(bridgeUrl)) {
			web = new WWW(bridgeUrl, form);
		}
		else if (Application.isEditor) {
			web = new WWW("http://203.0.113.10/fbcanvas/callback.php", form);
		}
		else {
			web = new WWW("callback.php", form);
		}
	}
	
	public IEnumerator Complete() {
		yield return web;
		completed = true;
		
		response = JSON.ParseJSON(web.text);
	}
}
