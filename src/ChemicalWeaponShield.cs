/*
 * Each shield is pushed outward from the weapon by BeginDetaching, then settles where it first
 * meets ground. There it freezes, moves to the ground height plus the manager's m_ShieldYOffset,
 * and registers as cover and as an obstacle footprint. Hitting anything other than ground or a
 * weapon layer first stops it from ever landing. Its cover is removed when the shield is disabled.
 */
using UnityEngine;

public class ChemicalWeaponShield : MonoBehaviour {
	
	public ChemicalWeaponManager m_ChemicalWeaponManager;
	
	public Rigidbody m_RigidBody;
	
	public int m_GroundLayer = 17;
	
	/// <summary>
	/// Cleared for good by a non-ground hit; together with m_LandedInGround it allows landing at
	/// most once.
	/// </summary>
	bool m_OKToLand = true;
	bool m_LandedInGround;
	bool m_CoverAdded;
	
	public cvr_Cover m_Cover;
	
	float m_YPosition;
	
	//------------------------------
	//------------------------------
	void Start() {
		if (m_RigidBody == null) {
			m_RigidBody = gameObject.GetComponent<Rigidbody>();
		}
	}
	
	//------------------------------
	//------------------------------
	void Update () {
		
		if (m_LandedInGround) {
			transform.position = new Vector3(transform.position.x, m_YPosition, transform.position.z);			
		}
		
	}
	
	//------------------------------
	//------------------------------
	void OnCollisionEnter(Collision collision) {
		if (m_OKToLand && !m_LandedInGround) {
			if (collision.gameObject.layer == ChemicalWeaponManager.m_GroundLayer) {
				
				m_RigidBody.velocity = Vector3.zero;
				m_RigidBody.isKinematic = true;								
				m_RigidBody.useGravity = false;
				m_RigidBody.constraints = RigidbodyConstraints.FreezeAll;					
				
				Vector3 heightRayOrigin = transform.position;
				heightRayOrigin.y++;
				
				Ray ray = new Ray(new Vector3(0, 0, 0), new Vector3(0, -1, 0));			
				ray.origin = heightRayOrigin;
				
				int layerMask = 0;
				layerMask |= 1 << (m_GroundLayer & 31);
			    
			    RaycastHit hit;
			    if (Physics.Raycast(ray, out hit, 100, layerMask)) {
			        m_YPosition = hit.point.y;
			    } else {
			    	m_YPosition = gameObject.transform.position.y;
			    }
				
				// With the default offset of -0.7, the shield ends 0.7 units below the ground hit
				// point.
				m_YPosition += m_ChemicalWeaponManager.m_ShieldYOffset;
			    
			    transform.position = new Vector3(transform.position.x, m_YPosition, transform.position.z);
				
				ChemicalWeaponProjectile projectile = gameObject.GetComponent<ChemicalWeaponProjectile>();
				if (projectile != null) {
					Destroy(projectile);
				}
				
				OnLanded();
				
				m_LandedInGround = true;
			} else if (collision.gameObject.layer != ChemicalWeaponManager.m_WeaponLayer && collision.gameObject.layer != ChemicalWeaponManager.m_ChemicalWeaponLayer) {
				// Hits on the two weapon layers are ignored here. Any other hit before landing
				// leaves the shield loose under full physics.
				m_RigidBody.isKinematic = false;
				m_RigidBody.useGravity = true;
				m_OKToLand = false;
				m_RigidBody.constraints = RigidbodyConstraints.None;
			}
		}
	}
	
	//------------------------------
	//------------------------------
	void OnDisable() {
		// m_CoverAdded prevents removing cover that was never added, and the manager check skips
		// removal when no cover manager exists.
		if (m_CoverAdded && cvr_CoverManager.m_CoverManager != null) {
			m_CoverAdded = false;
			
			cvr_CoverManager.m_CoverManager.RemoveCover(m_Cover);			
		}
	}
	
	//------------------------------
	//------------------------------
	public void BeginDetaching() {
		
		m_RigidBody.isKinematic = false;
		m_RigidBody.useGravity = true;
		m_RigidBody.constraints = RigidbodyConstraints.FreezeRotation;
		
		// The push points away from the weapon centre with force magnitude m_ShieldSpreadDistance.
		// A shield sitting at the centre gets a zero direction after Normalize and no push.
		Vector3 randomVelocity = transform.position - m_ChemicalWeaponManager.transform.position;
		randomVelocity.Normalize();		
		
		m_RigidBody.AddForce(randomVelocity * m_ChemicalWeaponManager.m_ShieldSpreadDistance);
	}
	
	//------------------------------
	//------------------------------
	public void OnLanded() {
		cvr_CoverManager.m_CoverManager.AddCover(m_Cover);
		m_CoverAdded = true;
		
		FootprintComponent footprint = GetComponent<FootprintComponent>();
		if (footprint != null) {
			ObstacleGridManager.m_ObstacleGridManager.AddFootprint(footprint, true);
		}
	}
}
