/*
 * Plain data for one staggered type: an inclusive range, a step, and the next value to hand out.
 * That value starts at the minimum and FrameStaggerManager moves it forward.
 */
using UnityEngine;

/*
 * Contains info about staggered classes.
 */
public class StaggerInfo{

	//-------------------------------------
	// VARS
	//-------------------------------------

	public int m_MinimumRange;
	public int m_MaximumRange;
	public int m_Step;
	public int m_CurrentStagger;

	//-------------------------------------
	// CTOR
	//-------------------------------------
	public StaggerInfo(int a_Min, int a_Max, int a_Step){
		m_MinimumRange = a_Min;
		m_MaximumRange = a_Max;
		m_CurrentStagger = a_Min;
		m_Step = a_Step;
	}
}
