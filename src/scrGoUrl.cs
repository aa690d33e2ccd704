/*
 * Opens the configured URL inside the app on iPhone unless native is set, and externally
 * otherwise.
 */
using UnityEngine;

public class scrGoUrl : MonoBehaviour {
	
	public string wwwUrl;

	public bool native;
	
	void DoButtonPress () {
		
		if(!native && Application.platform == RuntimePlatform.IPhonePlayer){
		
			EtceteraBinding.showWebPage(wwwUrl);
			
		} else {
			
			Application.OpenURL(wwwUrl);
			
		}
		
	}
}
