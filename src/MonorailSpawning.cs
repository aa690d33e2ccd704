/*
 * Trigger that recycles a monorail: on entry it zeroes the train's speed and velocity and hides
 * its renderers, then a coroutine waits m_TimeDelay seconds, moves the train to m_SpawnExit's
 * pose, restores renderers and speed, and rearms the trigger.
 */
using UnityEngine;
using System.Collections;

public class MonorailSpawning : MonoBehaviour 
{
	public GameObject m_SpawnExit;
	
	public float m_TimeDelay;
	public float m_ResetTime;
	
	/// <summary>
	/// Set on entry and cleared at the end of SpawnMonorail, so further trains entering meanwhile
	/// are ignored.
	/// </summary>
	bool m_Spawned = false;
	
	public void ResetSpawnning()
	{
		m_Spawned = false;
	}
	
	void OnTriggerEnter(Collider a_Other)
	{
		MonorailBehaviour aMonoRail = a_Other.GetComponent<MonorailBehaviour>();
		if(aMonoRail != null && m_Spawned == false)
		{
			m_Spawned = true;
			// Saved so the coroutine can restore the train's speed after the delay.
			float fPreviousSpeed = aMonoRail.m_Speed;
			aMonoRail.m_Speed = 0.0f;
		
			for(int iCounter = 0; iCounter < aMonoRail.m_Carriages.Length; iCounter++)
			{
				aMonoRail.m_Carriages[iCounter].enabled = false;
				aMonoRail.m_Carriages[iCounter].rigidbody.AddForce(Vector3.zero, ForceMode.VelocityChange);
				aMonoRail.m_Carriages[iCounter].rigidbody.velocity = Vector3.zero;
			}
			
			aMonoRail.GetComponentInChildren<Renderer>().enabled = false;
		
			aMonoRail.rigidbody.AddForce(Vector3.zero, ForceMode.VelocityChange);
			aMonoRail.rigidbody.velocity = Vector3.zero;

			StartCoroutine(SpawnMonorail(this, aMonoRail, m_TimeDelay, fPreviousSpeed));
		}
	}
	
	public IEnumerator SpawnMonorail(MonorailSpawning a_Sender,
									 MonorailBehaviour a_Monorail,
									 float a_TimeTillSpawn,
									 float a_PreviousSpeed)
	{
		yield return new WaitForSeconds(a_TimeTillSpawn);
		a_Monorail.transform.position = a_Sender.m_SpawnExit.transform.position;
		a_Monorail.transform.rotation = m_SpawnExit.transform.rotation;
		
		for(int iCounter = 0; iCounter < a_Monorail.m_Carriages.Length; iCounter++)
		{
			a_Monorail.m_Carriages[iCounter].renderer.enabled = true;
			a_Monorail.m_Speed = a_PreviousSpeed;
		}
		
		a_Monorail.renderer.enabled = true;
		a_Monorail.m_Speed = a_PreviousSpeed;
		
		a_Sender.ResetSpawnning();
	}
}
