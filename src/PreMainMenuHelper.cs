/*
 * Holds a static flag that PreMainMenuScript sets on Awake.
 */
using UnityEngine;

public class PreMainMenuHelper : MonoBehaviour {

	public static bool m_PreMainMenuHasLoaded = false;
}
