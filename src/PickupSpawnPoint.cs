/*
 * Marks a place where pickups may appear. Used records whether a point without a radius already
 * holds a pickup. When a radius is enabled, selecting the point in the editor draws that radius as
 * a red wire sphere.
 */
using UnityEngine;

public class PickupSpawnPoint : MonoBehaviour
{
	public bool			m_EnableSpawningRadius	= false;
	public float		m_SpawningRadius = 1;

	bool				m_Used = false;

	public bool Used
	{
		get
		{
			return m_Used;
		}
		set
		{
			m_Used = value;
		}
	}

	// Use this for initialization
	void Start()
	{
	}

	void OnDrawGizmosSelected()
	{
		if ( m_EnableSpawningRadius )
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere( transform.position, m_SpawningRadius );
		}
	}
}
