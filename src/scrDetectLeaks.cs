/*
 * Draws a label on each GUI pass counting all loaded GameObjects.
 */
using UnityEngine;

public class scrDetectLeaks : MonoBehaviour {
    void OnGUI () {
		GUILayout.Label ("GameObjects " + FindObjectsOfType(typeof(GameObject)).Length);
	}
}
