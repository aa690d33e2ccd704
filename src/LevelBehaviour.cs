/*
 * Passes level start, level end and spawn events on to a LevelSpawnDetails component, handing each
 * one LevelManager.m_LevelManager, and adds a DefaultLevelSpawnDetails in Start when none is
 * assigned.
 */
using UnityEngine;

public class LevelBehaviour : MonoBehaviour 
{	
	public LevelSpawnDetails m_LevelSpawnDetails;
	public Util.EnemyWave[] m_EnemyWaves;
	public Util.HumanWave[] m_HumanWaves;
		
	void Start()
	{
		// If a handler below is called before Start has run, an unassigned m_LevelSpawnDetails is
		// still null at that point.
		if (m_LevelSpawnDetails == null)
			m_LevelSpawnDetails = gameObject.AddComponent("DefaultLevelSpawnDetails") as DefaultLevelSpawnDetails;
	}
	
	//-------------------
	public void OnLevelBegin()
	//-------------------
	{
		m_LevelSpawnDetails.OnLevelBegin(LevelManager.m_LevelManager);
	}
	//-------------------
	public void OnLevelEnd()
	//-------------------
	{
		m_LevelSpawnDetails.OnLevelEnd(LevelManager.m_LevelManager);
	}
	
	//-----------------------------
	public void OnSpawnDifficultOpponents()
	//-----------------------------
	{
		m_LevelSpawnDetails.OnSpawnDifficultOpponents(LevelManager.m_LevelManager);
	}
	//------------------------
	public void OnSpawnLevelSpecial()
	//------------------------
	{
		m_LevelSpawnDetails.OnSpawnLevelSpecial(LevelManager.m_LevelManager);
	}
		
}
