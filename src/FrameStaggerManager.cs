/*
 * Hands out rotating integer indices per registered type, for callers that want different values
 * spread across a range. RegisterClass stores an inclusive range and a step for a type in a
 * StaggerInfo. Each GetStaggeredIndex call returns that type's current value and then moves it
 * forward by the step, wrapping back to the minimum once it passes the maximum. For example, min
 * 0, max 4 and step 2 give 0, 2, 4, 0, 2 and so on. The static reference and the dictionary are
 * set in Awake, so calls before that fail.
 */
using UnityEngine;

public class FrameStaggerManager : MonoBehaviour {

	//-------------------------------------
	// VARS
	//-------------------------------------

	public static FrameStaggerManager m_Manager;

	private System.Collections.Generic.Dictionary<System.Type, StaggerInfo> m_StaggerDictionary;

	//-------------------------------------
	// CTOR
	//-------------------------------------
	void Awake(){
		m_Manager = this;
		m_StaggerDictionary = new System.Collections.Generic.Dictionary<System.Type, StaggerInfo>();
	}

	//-------------------------------------
	// FUNCTIONS
	//-------------------------------------
	public void RegisterClass(System.Type a_Type, int a_MinRange, int a_MaxRange, int a_Step){

		// Invalid input only logs a warning and returns, so any earlier registration for the type
		// stays as it was.
		if(a_MinRange < 0 || a_MaxRange < 0 || a_MaxRange < a_MinRange){
			Debug.LogWarning("Stagger Range not valid: Min - " + a_MinRange + ", Max - " + a_MaxRange);
			return;
		}

		// A step of zero is accepted and makes every call return the minimum.
		if(a_Step < 0 || a_Step > a_MaxRange - a_MinRange){
			Debug.LogWarning("Stagger Step not valid: " + a_Step);
			return;
		}

		// Registering a type again replaces its entry, so its counter restarts at the new minimum.
		if(m_StaggerDictionary.ContainsKey(a_Type)){
			Debug.LogWarning("Stagger for type: " + a_Type + " already defined - overwriting data.");
			m_StaggerDictionary.Remove(a_Type);
		}

		m_StaggerDictionary.Add(a_Type, new StaggerInfo(a_MinRange, a_MaxRange, a_Step));
	}

	public int GetStaggeredIndex(System.Type a_Type){

		if(m_StaggerDictionary.ContainsKey(a_Type)){

			StaggerInfo targetInfo = m_StaggerDictionary[a_Type];

			int ret = targetInfo.m_CurrentStagger;

			//Prepare for next Call
			targetInfo.m_CurrentStagger += targetInfo.m_Step;
			if(targetInfo.m_CurrentStagger > targetInfo.m_MaximumRange){
				targetInfo.m_CurrentStagger = targetInfo.m_MinimumRange;
			}

			return ret;

		} else {
			Debug.LogWarning("Type: " + a_Type + " not in Stagger Dictionary!");
			// RegisterClass rejects negative minimums, so a registered type never yields -1 and
			// callers can test for it.
			return (-1);
		}
	}

	public bool ContainsClass(System.Type a_Type){
		return m_StaggerDictionary.ContainsKey(a_Type);
	}
}
