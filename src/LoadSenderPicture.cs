/*
 * When a gift is spawned, loads the sender's profile picture onto every material of this object,
 * and spins the object each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadSenderPicture : MonoBehaviour {

	public IEnumerator GiftReceived(IDictionary<string, object> details) {
		TextureLoader pic = UPGraph.instance.LoadProfilePicture(details["from"] as string);
		yield return pic.complete;
		for (int i=0; i<gameObject.renderer.materials.Length; i++) {
			gameObject.renderer.materials[i].mainTexture = pic.texture;
		}
	}
	
	void Update () {
		// Turns by fixed degrees per frame, not per second, so the spin speed follows the frame
		// rate.
		transform.Rotate(Vector3.forward, 1.0f);
		transform.Rotate(Vector3.right, 2.0f);
	}	
}
