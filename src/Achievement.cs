/*
 * Tracks progress toward a target value and marks the achievement earned when the target is
 * reached, posting one unlock announcement through MessageManager; once earned, further progress
 * calls change nothing and return false.
 */
using UnityEngine;

[System.Serializable]
public class Achievement
{	
	public string m_Name;
	public string m_Description;
	public int m_RewardPoints;
	
	public float m_TargetProgress;
	public bool m_Secret;
	
	[HideInInspector]
	public bool m_Earned = false;
	
	float m_CurrentProgress = 0f;

	/// <summary>
	/// Adds to the running total, while SetProgress replaces it. Both return true only on the
	/// earning call: with target 10 and current 8, adding 3 gives 11 and returns true.
	/// </summary>
	public bool AddProgress(float a_Progress)
	{
		if(m_Earned)
			return false;
		
		m_CurrentProgress += a_Progress;
		
		if(m_CurrentProgress >= m_TargetProgress)
		{
			m_Earned = true;
			
			MessageManager.Instance().Message("Announcements", "Achievement Unlocked: " + m_Name);

			return true;
		}
		
		return false;
	}
	
	public bool SetProgress(float a_Progress)
	{
		if(m_Earned)
			return false;
		
		m_CurrentProgress = a_Progress;
		
		if(m_CurrentProgress >= m_TargetProgress)
		{
			m_Earned = true;
			
			MessageManager.Instance().Message("Announcements", "Achievement Unlocked: " + m_Name);
			
			return true;
		}
		
		return false;
	}
}
