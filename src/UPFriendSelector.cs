/*
 * Shows a window of friend buttons where the user picks up to maxSelection friends, then hands the
 * chosen ids to a caller. A caller enables the component and runs ListFriends as a coroutine. That
 * stores the callback, resets the selection, gets the friend list (or builds a local one in the
 * editor), sorts it by name and sizes a grid and window for it. While enabled, OnGUI draws the
 * window each frame. The next button sends the selected ids by SendMessage to the stored component
 * and method, and both buttons disable the component again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UPFriendSelector : MonoBehaviour {
	
	public int windowId;
	public UPGraph graph;
	
	public string windowTitle = "Friends";
	public int minWidth = 200;
	public int minHeight = 200;
	public int maxSelection = 5;
	public string nextButtonTitle = "Select";
	public string cancelButtonTitle = "Cancel";
	public int friendButtonWidth = 110;
	public int friendButtonHeight = 140;
	public int titleYOffset = 15;
	
	/// <summary>
	/// Replaced by ListFriends once friends are loaded; OnGUI also stores the rect that GUI.Window
	/// returns.
	/// </summary>
	Rect windowDimensions = new Rect(10, 10, Screen.width-20, Screen.height-90);
	int fullWindowWidth = Screen.width-20;
	int fullWindowHeight = Screen.height-50;
	/// <summary>
	/// Number of ids in toggles, kept at or below maxSelection.
	/// </summary>
	int selected;
	
	/// <summary>
	/// Maps friend id to TextureLoader. Entries are created on first draw and kept across openings,
	/// so each picture loads once.
	/// </summary>
	IDictionary textures;
	/// <summary>
	/// Set of selected friend ids (every value is true). ListFriends creates it, so it must run
	/// before any button is drawn.
	/// </summary>
	IDictionary toggles;
	
	Vector2 scrollPosition;
	bool initialised;
	bool scrolling;
	
	UPGraphCall friendCall;
	ArrayList friends;
	
	int friendX;
	int friendY;
	
	Component callbackComponent;
	string callbackMethod;
		
	/// <summary>
	/// Starts hidden, because Unity calls OnGUI only while the component is enabled.
	/// </summary>
	public void Start() {
		if (graph == null) {
			graph = GetComponent<UPGraph>();
		}
		initialised = false;
		enabled = false;
	}
	
	public void OnGUI() {
		// FriendWindow draws the contents; the buttons sit 20 px below the window's bottom edge.
		windowDimensions = GUI.Window(windowId, windowDimensions, FriendWindow, windowTitle);
		if (GUI.Button(new Rect(windowDimensions.xMax-100, windowDimensions.yMax+20, 100, 30), nextButtonTitle)) {
			// call select function
			BroadcastSelection();
			CloseWindow();
		}
		if (GUI.Button(new Rect(windowDimensions.xMin, windowDimensions.yMax+20, 60, 25), cancelButtonTitle)) {
			CloseWindow();
		}
	}
	
	void FriendWindow (int wid) {
		if (scrolling) {
			scrollPosition = GUI.BeginScrollView(new Rect(5,5,windowDimensions.width-10,windowDimensions.height-10), scrollPosition,
				                                 new Rect(0,0,fullWindowWidth, fullWindowHeight));
		}
		else {
			scrollPosition = new Vector2(0,0);
		}
		if (initialised) {
			if (friends.Count == 0) {
				GUI.Label(new Rect(30,30,100,50), "No friends...");
			}
			else {
				
				int v = 0;
				
				// Rows outside the visible band are skipped, but v still advances by friendX so
				// later rows show the right friends. E.g. with 140 px rows, titleYOffset 15 and a
				// 300 px window scrolled to 200: row 0 (15–155) is skipped and rows 1–3 (155–575)
				// are drawn.
				for (int y=0; y<friendY; y++) {
					// check whether this row is in view
					float viewTop = scrollPosition.y;
					float viewBottom = scrollPosition.y+windowDimensions.height;
					int rowTop = titleYOffset+y*friendButtonHeight;
					int rowBottom = titleYOffset+(y+1)*friendButtonHeight;
					if (rowTop < viewBottom && rowBottom > viewTop) {
						for (int x=0; x<friendX; x++) {
							if (v < friends.Count) {
								IDictionary f = friends[v] as IDictionary;
								// Concatenating with "" turns any id or name value, numeric or
								// null, into a string.
								string id = (string)""+f["id"];
								string name = (string)""+f["name"];
								RenderFriendButton(x, y, id, name, this, graph);
								v++;
							}
						}
					}
					else {
						// skip entire row
						v += friendX;
					}
				}
			}
		}
		else {
			GUI.Label(new Rect(30,30,100,50), "Loading...");
		}
		if (scrolling) {
			GUI.EndScrollView();
		}
	}
	
	/// <summary>
	/// The picture button fills the top of the cell and the name toggle sits in its bottom 40 px;
	/// clicking either one flips the selection.
	/// </summary>
	void RenderFriendButton(int x, int y, string id, string name, UPFriendSelector sel, UPGraph graph) {
		if (textures == null) {
			textures = new Dictionary<string, object>();
		}
		if (!textures.Contains(id)) {
			// A picture starts downloading the first time its friend is drawn, so rows that have
			// not been scrolled into view don't load yet.
			textures[id] = graph.LoadTexture("https://graph.facebook.com/"+id+"/picture");
		}
		TextureLoader tex = textures[id] as TextureLoader;
		bool btntoggled = toggles.Contains(id);
		bool toggled = GUI.Toggle(new Rect(x*friendButtonWidth+5,titleYOffset+(y+1)*friendButtonHeight-40,friendButtonWidth-10,20),
			                      btntoggled, name);
		if (GUI.Button(new Rect(x*friendButtonWidth+5,titleYOffset+y*friendButtonHeight,friendButtonWidth-10,friendButtonHeight-40), tex.texture)) {
			// A click on the picture inverts whatever the toggle returned this frame.
			toggled = !toggled;
		}
		if (toggled != btntoggled) {
			if (btntoggled) {
				// remove
				toggles.Remove(id);
				selected--;
			}
			else {
				// add 
				if (selected < maxSelection) {
					toggles[id] = true;
					selected++;
				}
			}
		}
	}
	
	/// <summary>
	/// The shorter overloads default to all friends and no id restriction.
	/// </summary>
	public IEnumerator ListFriends(Component component, string method) {
		return ListFriends(component, method, false, String.Empty);
	}
	
	public IEnumerator ListFriends(Component component, string method, bool appUsers) {
		return ListFriends(component, method, appUsers, String.Empty);
	}
	
	/// <summary>
	/// Until this sets initialised, the window shows "Loading...".
	/// </summary>
	public IEnumerator ListFriends(Component component, string method, bool appUsers, string idList) {
		callbackComponent = component;
		callbackMethod = method;
		
		scrollPosition = new Vector2(0,0);
		toggles = new Dictionary<string, object>();
		selected = 0;
		
		// call make graph call for friends
		if (!Application.isEditor) {
			friendCall = graph.GetFriends(appUsers, idList);
			yield return friendCall.complete;
			friends = friendCall.response["data"] as ArrayList;
			// With an empty list the window is ready at once and layout is skipped, so it shows
			// "No friends...".
			if (friends.Count == 0) {
				initialised = true;
			}
		}
		else {
			// The editor builds ten local entries, ids "0" to "9" named bob0 to bob9, without
			// calling the graph.
			friends = new ArrayList();
			for (int i=0; i<10; i++) {
				friends.Add(new Dictionary<string, object>() { {"id", ""+i}, {"name", "bob"+i} });
			}
		}

		if (friends.Count > 0) {
			// so let's get layin out some stuff
			IDictionary friendHash = new Dictionary<string, object>();
			ArrayList friendNames = new ArrayList();
			
			for (int i=0; i<friends.Count; i++) {
				IDictionary<string, object> friend = friends[i] as IDictionary<string, object>;
				if (!friendHash.Contains(friend["name"])) {
					friendHash[friend["name"]] = new Queue<int>();
				}
				((Queue<int>)friendHash[friend["name"]]).Enqueue(i);
				friendNames.Add(friend["name"]);
			}
			
			friendNames.Sort();
			
			ArrayList sortedFriends = new ArrayList();
			for (int i=0; i<friendNames.Count; i++) {
				int index = ((Queue<int>)friendHash[friendNames[i]]).Dequeue();
				sortedFriends.Add(friends[index]);
			}
			
			friends = sortedFriends;
			
			// we want the window width to be the width of the window, minus 20 pixels
			// or (friendNum*friendWidth+20), whichever is smaller.
			int maxWidth = Screen.width-20;
			int maxHeight = Screen.height-100;
			
			// Starts with a near-square grid: 10 friends give 3 columns and ceil(10/3) = 4 rows.
			// Columns are cut down if they would exceed maxWidth.
			friendX = Mathf.FloorToInt(Mathf.Sqrt(friends.Count));
			if (friendX*friendButtonWidth > maxWidth) {
				friendX = Mathf.FloorToInt(maxWidth / friendButtonWidth);
			}
			
			friendY = Mathf.CeilToInt((friends.Count*1.0f)/friendX);
			
			int nw = maxWidth;
			int nh = maxHeight;
			int nt = 10;
			int nl = 10;
			// When the grid plus 30 px fits, the window shrinks to it and is centred; otherwise it
			// keeps the full width at x=10. Height is centred on the screen minus 80 px, which
			// leaves room for the buttons.
			if (friendX*friendButtonWidth+30 < maxWidth) {
				nw = friendX*friendButtonWidth+30;
				nl = (Screen.width-nw)/2;
			}
			if (friendY*friendButtonHeight < maxHeight) {
				nh = friendY*friendButtonHeight+10;
				nt = (Screen.height-nh-80)/2;
			}
			
			if (nw < minWidth) {
				nw = minWidth;
			}
			
			if (nh < minHeight) {
				nh = minHeight;
			}
			
			windowDimensions = new Rect(nl,nt,nw,nh);
			
			fullWindowWidth = friendX * friendButtonWidth;
			fullWindowHeight = titleYOffset+friendY * friendButtonHeight;
			// Scrolling is needed when the window is smaller than the full grid in either
			// direction.
			if (windowDimensions.width < fullWindowWidth || windowDimensions.height < fullWindowHeight) {
				scrolling = true;
			}
			
			initialised = true;
		}
	}
	
	/// <summary>
	/// The keys of toggles are the selected ids; the callback gets them as an ArrayList, which may
	/// be empty.
	/// </summary>
	public void BroadcastSelection() {
		ArrayList list = new ArrayList();
		foreach(DictionaryEntry keyval in toggles) {
			list.Add(keyval.Key);
		}
		callbackComponent.SendMessage(callbackMethod, list);
	}
	
	/// <summary>
	/// The friend list and selection stay in memory until the next ListFriends resets them.
	/// </summary>
	public void CloseWindow() {
		initialised = false;
		enabled = false;
	}
}
