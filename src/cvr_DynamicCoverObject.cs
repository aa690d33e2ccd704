/*
 * Keeps a set of cover points placed around an obstacle, as seen from the dropship's raycast
 * transform. Covers pair with raycast positions by index. When the obstacle has a rigidbody, its
 * covers are deactivated while it moves fast and reactivated when it slows. Each time the
 * rigidbody falls asleep, every cover is moved to where the line from m_Player through its raycast
 * position meets the plane y=0. That point is then clamped to the collider's bounds and pushed 2
 * units farther from the player horizontally. Without a rigidbody, the placement runs once.
 * m_PreviousSleepState tracks sleep changes and also serves as the flag that the one placement is
 * done.
 */
using UnityEngine;

public class cvr_DynamicCoverObject : MonoBehaviour {

	[HideInInspector] public Transform m_Player;
	public Transform[] m_RayCastPositions;
	public cvr_Cover[] m_AssociatedCovers;

	public bool m_PreviousSleepState;
	private bool m_hasRigidbody;
	private bool m_CoversAwake;

	void Start()
	{
		// Covers are paired with raycast positions by index. A length mismatch is only logged.
		if(m_AssociatedCovers.Length != m_RayCastPositions.Length){
			Debug.LogError("Cannot use all covers/cover all assosciated positions for " + this.name);
		}

		// This reads the manager's static reference, so it depends on the manager's Awake having
		// run.
		m_Player = cvr_CoverManager.m_CoverManager.m_DropshipRaycastPos;

		m_hasRigidbody = gameObject.rigidbody != null;
	}

	void Update()
	{
		if(m_hasRigidbody)
		{
			if(m_CoversAwake){
				
				// Compared as a squared speed: 0.4 is about 0.63 units per second.
				if(rigidbody.velocity.sqrMagnitude > 0.4f){
					
					foreach(cvr_Cover cover in m_AssociatedCovers){
						cover.gameObject.SetActiveRecursively(false);
						m_CoversAwake = false;
					}
				}
				
			} else if(!m_CoversAwake){
				
				if(rigidbody.velocity.sqrMagnitude <= 0.4f){
					
					foreach(cvr_Cover cover in m_AssociatedCovers){
						cover.gameObject.SetActiveRecursively(true);
						m_CoversAwake = true;
						
						// Passing the collider makes each cover search for spots pushed out from
						// the obstacle's bounds.
						cover.RedefinePositions(collider);
					}
				}
			}
			
			// Placement happens only on the change into sleep, not on every sleeping frame.
			if(rigidbody.IsSleeping() != m_PreviousSleepState)
			{
				if(rigidbody.IsSleeping())
				{
					//Find correct position
					Vector3[] correctPositions = new Vector3[m_RayCastPositions.Length];
					
					for(int i=0; i<m_RayCastPositions.Length; i++)
					{
						float height = 0.0f;
						// Returning here leaves m_PreviousSleepState unchanged, so the placement
						// is tried again next frame.
						if(m_Player == null){
							return;
						}
						
						Vector3 dir = (m_RayCastPositions[i].position - m_Player.position).normalized;
						
						// For example, a player at (0,10,0) and a raycast position at (0,5,5) give
						// dir (0,-0.707,0.707). That makes the distance 14.14 and the point
						// (0,0,10).
						float distToGround = (height - m_Player.position.y) / dir.y;
						
						correctPositions[i] = m_Player.position + (dir * distToGround);
						
						//Push cover out of objects
						correctPositions[i] = collider.ClosestPointOnBounds(correctPositions[i]);
						
						//Add a bit of dist from player between position and closest object bound
						Vector3 plaDir = correctPositions[i] - m_Player.position;
						plaDir = new Vector3(plaDir.x, 0.0f, plaDir.z);
						plaDir.Normalize();
						
						// This is the same 2-unit horizontal offset that cvr_Cover applies for a
						// collider.
						correctPositions[i] += plaDir * 2.0f;
						
					}
					
					//Set the position for all covers
					for(int i=0; i<correctPositions.Length; i++){
						if(correctPositions != null){
							m_AssociatedCovers[i].transform.position = correctPositions[i];
							m_AssociatedCovers[i].gameObject.SetActiveRecursively(true);
							m_CoversAwake = true;
							m_AssociatedCovers[i].RedefinePositions(collider);
						}
					}
					
					// The block does not run again until the body wakes up and falls asleep again.
					m_PreviousSleepState = true;
					
				} else {
					m_PreviousSleepState = false;
				}
			}
			
		} else if(!m_PreviousSleepState){
			
			//Find correct position
			Vector3[] correctPositions = new Vector3[m_RayCastPositions.Length];
			
			// This path has no rigidbody. It runs each frame until one placement completes without
			// returning early.
			for(int i=0; i<m_RayCastPositions.Length; i++)
			{
				float height = 0.0f;
				if(m_Player == null){
					return;
				}
				
				Vector3 dir = (m_RayCastPositions[i].position - m_Player.position).normalized;
				
				float distToGround = (height - m_Player.position.y) / dir.y;
				
				correctPositions[i] = m_Player.position + (dir * distToGround);
				
				//Push cover out of objects
				correctPositions[i] = collider.ClosestPointOnBounds(correctPositions[i]);
				
				//Add a bit of dist from player between position and closest object bound
				Vector3 plaDir = correctPositions[i] - m_Player.position;
				plaDir = new Vector3(plaDir.x, 0.0f, plaDir.z);
				plaDir.Normalize();
				
				correctPositions[i] += plaDir * 2.0f;
				
			}
			
			//Set the position for all covers
			for(int i=0; i<correctPositions.Length; i++){
				if(correctPositions != null){
					m_AssociatedCovers[i].transform.position = correctPositions[i];
					m_AssociatedCovers[i].gameObject.SetActiveRecursively(true);
					m_CoversAwake = true;
					m_AssociatedCovers[i].RedefinePositions(collider);
				}
			}
			
			// Setting this flag stops the static placement from running again.
			m_PreviousSleepState = true;
		}
	}
}
