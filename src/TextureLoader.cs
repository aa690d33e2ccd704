/*
 * Holds one texture download. LoadTexture must run as a coroutine (UPGraph.LoadTexture starts it
 * and stores it in complete), and texture stays a 1x1 clear image until the download finishes.
 */
using UnityEngine;
using System.Collections;

public class TextureLoader {
	
	public Texture2D texture;
	public bool loaded = false;
	public Coroutine complete;
			
	static int texturesLoading = 0;
	
	const int MAX_TEXTURES_LOADING = 5;
	
	public IEnumerator LoadTexture(string url) {
		// create default clear texture
		texture = new Texture2D(1, 1);
		texture.SetPixel(0, 0, Color.clear);
		
		// The counter is shared by all loaders; a new download waits one frame at a time while
		// more than MAX_TEXTURES_LOADING are in progress.
		while (texturesLoading > MAX_TEXTURES_LOADING) {
			yield return 0;
		}
		
		texturesLoading++;
		WWW www = new WWW(url);
		yield return www;
		texture = www.texture;
		loaded = true;
		texturesLoading--;
	}
}
