/*
 * Shows one hint at a time, advancing to the next on each enable and wrapping at the end.
 */
using UnityEngine;

public class scrHintRotator : MonoBehaviour {

	public SpriteText[] englishHints;
	
	private int index;
	/// <summary>
	/// Starting at -1 forces the first Update to show a hint.
	/// </summary>
	private int indexOld = -1;
	
	void OnEnable () {
		
		
		index ++;
		
		index = index%englishHints.Length;
		
		
	}
	
	void Update(){
		
		if(index != indexOld){
			
			foreach(SpriteText s in englishHints){
				s.gameObject.SetActiveRecursively(false);
			}
			englishHints[index].gameObject.SetActiveRecursively(true);
			indexOld = index;
		}
		
	}
}
