/*
 * Keeps a landed pod fixed on the ground and spawns alien units around it on a timer. On contact
 * with the ground layer it snaps to ground height, tells the ChemicalWeaponManager to crash and
 * removes its projectile behaviour. From then on, Update pins its height and spawns a unit at each
 * interval, each with a pooled particle effect when one is free.
 */
using UnityEngine;

public class ChemicalWeaponPod : MonoBehaviour {
	
	public float m_SpawnFrequency = 7.5f;
	
	float m_SpawnTimer;
	
	public float m_SpawnRadius = 2.0f;
	
	public int m_GroundLayer = 17;
	
	bool m_LandedInGround;
	
	public ChemicalWeaponManager m_ChemicalWeaponManager;
	
	public Rigidbody m_RigidBody;
	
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
			
			// Subtracting the period keeps the overshoot: with a period of 7.5, a timer of 7.52
			// leaves 0.02. At most one unit spawns per frame.
			m_SpawnTimer += Time.deltaTime;
			
			if (m_SpawnTimer > m_SpawnFrequency) {
				m_SpawnTimer -= m_SpawnFrequency;
				TeleportInGrunt();
			}
		}		
	}
	
	//------------------------------
	//------------------------------
	void TeleportInGrunt() {
		Vector3 gruntSpawnLocation = RandomSpawnPosition();
		
		LevelManager.m_LevelManager.SpawnUnit(Util.UnitType.Alien, gruntSpawnLocation);
		
		if (m_ChemicalWeaponManager.m_AlienSpawnParticleEffectManager != null) {
			scrParticleEffect availableEffect = m_ChemicalWeaponManager.m_AlienSpawnParticleEffectManager.GetFreeEffect();
				
			if (availableEffect != null) {
				availableEffect.transform.position = gruntSpawnLocation;
				availableEffect.targetPos = gruntSpawnLocation;
				availableEffect.transform.rotation = transform.rotation;
				availableEffect.TriggerEffect(null);
			}
		}
	}
	
	//------------------------------
	//------------------------------
	void OnCollisionEnter(Collision collision) {
		
		// The collision test uses the manager's layer constant, while the raycast mask below uses
		// this object's m_GroundLayer field.
		if (collision.gameObject.layer == ChemicalWeaponManager.m_GroundLayer) {
			m_RigidBody.isKinematic = true;
			
			// The ray starts one unit above the pod and looks down up to 100 units for ground;
			// with no hit, the current height is kept.
			Vector3 heightRayOrigin = transform.position;
			heightRayOrigin.y++;
			
			Ray ray = new Ray(new Vector3(0,0,0), new Vector3(0, -1, 0));			
			ray.origin = heightRayOrigin;
			
			int layerMask = 0;
			// The & 31 keeps the shift within 0 to 31; for layer 17 the mask is 1 << 17 = 131072.
			layerMask |= 1 << (m_GroundLayer & 31);
		    
		    RaycastHit hit;
		    if (Physics.Raycast(ray, out hit, 100, layerMask)) {
		        m_YPosition = hit.point.y;
		    } else {
		    	m_YPosition = gameObject.transform.position.y;
		    }
		    
		    transform.position = new Vector3(transform.position.x, m_YPosition, transform.position.z);
			
			m_ChemicalWeaponManager.BeginCrashing();
			
			ChemicalWeaponProjectile projectile = gameObject.GetComponent<ChemicalWeaponProjectile>();
			if (projectile != null) {
				Destroy(projectile);
			}
			
			m_LandedInGround = true;
		}
		
	}
	
	//------------------------------
	//------------------------------
	public Vector3 RandomSpawnPosition() {
		
		// Picks a uniform point in a disc of m_SpawnRadius on the XZ plane at the pod's height.
		// For example, circle point (0.5, -0.2) times 2 shifts x by 1 and z by -0.4.
		Vector2 randomCircle = Random.insideUnitCircle * m_SpawnRadius;			
		Vector3 randomPosition = transform.position + new Vector3(randomCircle.x, 0, randomCircle.y);
		return randomPosition;
	}
	
	//------------------------------
	//------------------------------
	public void OnLanded() {
		// Called from ChemicalWeaponManager.BeginLanded one step after the crash. Pods without a
		// FootprintComponent are not added to the grid.
		FootprintComponent footprint = GetComponent<FootprintComponent>();
		if (footprint != null) {
			ObstacleGridManager.m_ObstacleGridManager.AddFootprint(footprint, true);
		}
	}
	
}
