using UnityEngine;

public class scrGameObjectRemover : MonoBehaviour {

	public bool onlyForIpad1;
	
	void OnEnable () {
	
		// If its not an ipad 1,2, (index 0)
		
		if(Util.GetAndroidTegraPlatformIndex() < 2){
			
			// delete self
			DestroyImmediate(this.gameObject);
			
		} else if(onlyForIpad1 && Util.GetAndroidTegraPlatformIndex() < 3) {
			
			// They have an ipad 2 but it's specified to remove it on ipad 1 only..
			
			// delete self
			DestroyImmediate(this.gameObject);
		}
		
	}

}
