/*
 * Moves a dropped weapon from a point m_DropFromHeight above its target down to the ground. It
 * runs one state machine for the body and one each for the bottom and top fin groups, all stepped
 * in FixedUpdate. BeginDropSequence, or the m_Begin flag, starts the EnteringFromDistance phase,
 * which hands off to Dropping when its countdown runs out. Shared progress values decide when the
 * fins and the ChemicalWeaponShield children are released. Dropping is left through BeginCrashing,
 * which ChemicalWeaponPod calls on hitting ground; the next step lands the weapon and tells the
 * pod. Released fins fly loose, then lose physics, sink and are destroyed on their own countdowns.
 */
using UnityEngine;

public class ChemicalWeaponManager : MonoBehaviour {
	
	/// <summary>
	/// Layer indices shared with ChemicalWeaponPod, ChemicalWeaponProjectile and
	/// ChemicalWeaponShield for collision tests. The pod and shield build their ground raycast
	/// masks from their own m_GroundLayer fields instead, so changing the value here alone leaves
	/// those raycasts on the old layer.
	/// </summary>
	public const int m_GroundLayer = 17;
	public const int m_WeaponLayer = 8;
	public const int m_ChemicalWeaponLayer = 23;
	
	public GameObject m_BottomFinsParent;
	public GameObject m_TopFinsParent;
	
	/// <summary>
	/// Filled in Awake from the direct children of the parent objects, in child order. The arrays
	/// keep their references after fins are unparented on detach.
	/// </summary>
	GameObject[] m_BottomFins;
	GameObject[] m_TopFins;
	
	public GameObject m_ShieldsParent;
	
	ChemicalWeaponShield[] m_Shields;
	
	public float m_DropFromHeight = 50.0f;
	
	public float m_MinFinForce = 1.0f;
	public float m_MaxFinForce = 10.0f;
	
	public float m_ShieldSpreadDistance;
	
	/// <summary>
	/// Fractions of the combined entering plus dropping time at which each part is released. With
	/// the default 5 and 3 seconds, 0.75 means 6 seconds in and 1.0 means the very end.
	/// </summary>
	public float m_PercentageToDetachBottomFins = 0.5f;
	public float m_PercentageToDetachTopFins = 1.0f;
	public float m_PercentageToDetachShields = 0.75f;
		
	bool m_DetachedShields = false;
	
	public GameObject m_ChemicalPod;
	
	public ChemicalWeaponState m_State;
	
	/// <summary>
	/// Share of the path covered while entering; the remaining 1 minus this is covered while
	/// dropping. At 0.25 the weapon travels a quarter of the distance in the 5 entering seconds and
	/// three quarters in the 3 dropping seconds.
	/// </summary>
	public float m_SpeedModifierEnteringFromDistance = 0.25f;
	
	public float m_ShieldYOffset = -0.7f;
	
	public DetachableFinState m_BottomFinsState;
	public DetachableFinState m_TopFinsState;
	
	/// <summary>
	/// Captured in BeginEnteringFromDistance. Each step the position is m_StartingPosition +
	/// m_Direction * progress, so progress 0 is the start and 1 is m_TargetPosition.
	/// </summary>
	Vector3 m_StartingPosition;
	public Vector3 m_TargetPosition;	
	Vector3 m_Direction;
	
	public float m_EnteringFromDistanceTime = 5.0f;
	
	/// <summary>
	/// Countdowns are armed only in Awake and run down from the matching times.
	/// </summary>
	float m_EnteringFromDistanceCountdown;
	
	public float m_DroppingTime = 3.0f;
	
	float m_DroppingCountdown;
	
	public float m_BottomFinsExpiryTime = 7.5f;
	public float m_TopFinsExpiryTime = 7.5f;
	
	float m_BottomFinsExpiryCountdown;
	float m_TopFinsExpiryCountdown;
	
	public float m_BottomFinsSinkTime = 1.5f;
	public float m_TopFinsSinkTime = 1.5f;
	
	float m_BottomFinsSinkCountdown;
	float m_TopFinsSinkCountdown;	
	
	/// <summary>
	/// Each fixed step lowers a sinking fin by this amount divided by the sink time (0.01 / 1.5 ≈
	/// 0.0067). The step is not scaled by Time.deltaTime, so the total sink depends on how many
	/// steps the countdown lasts.
	/// </summary>
	public float m_FinsSinkAmount = 0.01f;
	
	/// <summary>
	/// Polled only in the Ready state. Setting it true starts the sequence from the Awake position
	/// without calling BeginDropSequence.
	/// </summary>
	public bool m_Begin = false;
	
	public enum ChemicalWeaponState {
		Loading,
		Ready,
		EnteringFromDistance,
		Dropping,
		Crashing,
		Landed,
	};
	
	/// <summary>
	/// Order matters: BeginCrashing compares with &lt; Detaching and treats every value declared
	/// before Detaching as not yet released.
	/// </summary>
	public enum DetachableFinState {
		Loading,
		Ready,
		EnteringFromDistance,
		Dropping,
		Detaching,
		Destroying,
		Destroyed,
	};
	
	//--------
	//--------
	public scrParticleEffectManager m_AlienSpawnParticleEffectManager;
	
	//------------------------------
	//------------------------------
	void Awake () {
		// Child lists are captured before anything unparents the fins, so later detach calls still
		// reach every fin.
		m_BottomFins = new GameObject[m_BottomFinsParent.transform.GetChildCount()];
		for (int i=0; i<m_BottomFins.Length; ++i) {			
			m_BottomFins[i] = m_BottomFinsParent.transform.GetChild(i).gameObject;
		}
		
		m_TopFins = new GameObject[m_TopFinsParent.transform.GetChildCount()];
		for (int i=0; i<m_TopFins.Length; ++i) {
			m_TopFins[i] = m_TopFinsParent.transform.GetChild(i).gameObject;
		}
		
		
		m_Shields = new ChemicalWeaponShield[m_ShieldsParent.transform.GetChildCount()];
		for (int i=0; i<m_Shields.Length; ++i) {			
			m_Shields[i] = m_ShieldsParent.transform.GetChild(i).GetComponent<ChemicalWeaponShield>();
		}
		
		// Countdowns start full here. Both progress formulas read both phase countdowns, so the
		// dropping countdown still holds m_DroppingTime throughout entering.
		m_EnteringFromDistanceCountdown = m_EnteringFromDistanceTime;
		m_DroppingCountdown = m_DroppingTime;
		m_BottomFinsExpiryCountdown = m_BottomFinsExpiryTime;
		m_TopFinsExpiryCountdown = m_TopFinsExpiryTime;
		m_BottomFinsSinkCountdown = m_BottomFinsSinkTime;
		m_TopFinsSinkCountdown = m_TopFinsSinkTime;
		
		// Places the weapon above the inspector value of m_TargetPosition. BeginDropSequence
		// repositions it for a target given at runtime.
		transform.position = m_TargetPosition + Vector3.up * m_DropFromHeight;
	}
	
	//------------------------------
	//------------------------------
	void Start () {
		// Moves all three machines from their default Loading value to Ready.
		m_State = ChemicalWeaponState.Ready;
		m_BottomFinsState = DetachableFinState.Ready;
		m_TopFinsState = DetachableFinState.Ready;
	}
	
	//------------------------------
	//------------------------------
	public void BeginDropSequence(Vector3 targetLocation) {
		
		// Public entry point: it retargets, lifts the weapon m_DropFromHeight above the new target
		// and starts entering at once, skipping the m_Begin poll.
		Debug.Log("Beginning drop sequence...");
		
		m_TargetPosition = targetLocation;
		
		transform.position = targetLocation + Vector3.up * m_DropFromHeight;
		
		BeginEnteringFromDistance();
		
	}
	
	//------------------------------
	//------------------------------
	void FixedUpdate () {				
		// The main update runs first, so any fin state it changes is acted on by the fin updates
		// in the same step.
		UpdateMainWeapon();
		UpdateBottomFins();
		UpdateTopFins();			
	}
	
	//------------------------------
	//------------------------------
	void UpdateMainWeapon() {		
		switch (m_State) {
		case ChemicalWeaponState.Loading:
			break;
		case ChemicalWeaponState.Ready:
			
			if (m_Begin) {
				BeginEnteringFromDistance();
			}
			
			break;
		case ChemicalWeaponState.EnteringFromDistance:
			
			m_EnteringFromDistanceCountdown -= Time.deltaTime;					
			// Path progress blends both phases as 1 - (D/Dt)*(1-s) - (E/Et)*s, with half a frame
			// added to each countdown. With defaults (Et 5, Dt 3, s 0.25) and D still full at 3, E
			// falling 5 → 2.5 → 0 gives about 0, 0.125 and 0.25. Entering therefore ends a quarter
			// of the way to the target.
			float enteringProgress = 1.0f - ((m_DroppingCountdown + Time.deltaTime / 2.0f) / m_DroppingTime * (1.0f - m_SpeedModifierEnteringFromDistance) + (m_EnteringFromDistanceCountdown + Time.deltaTime / 2.0f) / m_EnteringFromDistanceTime * m_SpeedModifierEnteringFromDistance);
			// Fraction of the combined 8 seconds that has elapsed. For example, 4 seconds in gives
			// 1 - (3 + 1)/8 = 0.5.
			float overallProgress = 1.0f - (m_DroppingCountdown + m_EnteringFromDistanceCountdown + Time.deltaTime / 2.0f)/(m_DroppingTime + m_EnteringFromDistanceTime);
			
			// Fin states are still EnteringFromDistance in this phase, so these two checks pass
			// only after BeginDropping sets them to Dropping. With defaults the bottom fins
			// therefore go on the first Dropping step, when overall progress is already about 5/8.
			if (m_BottomFinsState == DetachableFinState.Dropping && overallProgress >= m_PercentageToDetachBottomFins) {
				BeginDetachingBottomFins();
			}
			
			if (m_TopFinsState == DetachableFinState.Dropping && overallProgress >= m_PercentageToDetachTopFins) {
				BeginDetachingTopFins();
			}			
			
			// Shields release once, guarded by m_DetachedShields rather than by a state.
			if (!m_DetachedShields && overallProgress >= m_PercentageToDetachShields) {
				BeginDetachingShields();
			}
			
			transform.position = m_StartingPosition + m_Direction * enteringProgress;
			
			// The switch comes after positioning, so the last entering step still places the
			// weapon. E may end slightly below zero and carries that value into the dropping
			// formulas.
			if (m_EnteringFromDistanceCountdown <= 0.0f) {
				BeginDropping();
			}
			
			break;
		case ChemicalWeaponState.Dropping:
			
			// Continuing the example, D falling 3 → 1.5 → 0 with E near 0 gives progress of about
			// 0.25, 0.625 and 1.0. Once D goes negative, progress exceeds 1 and the weapon keeps
			// moving along m_Direction past m_TargetPosition until BeginCrashing changes state.
			m_DroppingCountdown -= Time.deltaTime;					
			float fallenProgress = 1.0f - ((m_DroppingCountdown + Time.deltaTime/2.0f)/m_DroppingTime * (1.0f - m_SpeedModifierEnteringFromDistance) + (m_EnteringFromDistanceCountdown + Time.deltaTime/2.0f)/m_EnteringFromDistanceTime * m_SpeedModifierEnteringFromDistance);
			float overallProgress2 = 1.0f-(m_DroppingCountdown + m_EnteringFromDistanceCountdown + Time.deltaTime/2.0f)/(m_DroppingTime + m_EnteringFromDistanceTime);
			
			
			if (m_BottomFinsState == DetachableFinState.Dropping && overallProgress2 >= m_PercentageToDetachBottomFins) {
				BeginDetachingBottomFins();
			}
			
			// With m_PercentageToDetachTopFins at 1.0, the top fins wait until D + E + half a
			// frame reaches zero, at or just after the dropping countdown runs out.
			if (m_TopFinsState == DetachableFinState.Dropping && overallProgress2 >= m_PercentageToDetachTopFins) {
				BeginDetachingTopFins();
			}			
			
			if (!m_DetachedShields && overallProgress2 >= m_PercentageToDetachShields) {
				BeginDetachingShields();
			}
			
			transform.position = m_StartingPosition + m_Direction * fallenProgress;							
			
			break;
		case ChemicalWeaponState.Crashing:
			
			// Crashing lasts one fixed step: BeginCrashing sets it from a collision, and the next
			// step moves straight to Landed.
			BeginLanded();
			
			break;
		case ChemicalWeaponState.Landed:
			
			break;
		}
	}	
	
	//------------------------------
	//------------------------------
	void UpdateBottomFins() {
		switch (m_BottomFinsState) {
		case DetachableFinState.Loading:
			break;
		case DetachableFinState.Ready:
			break;
		case DetachableFinState.EnteringFromDistance:
			break;
		case DetachableFinState.Dropping:
			break;
		case DetachableFinState.Detaching:				
			
			// Each step, every listed fin gets a 5% chance to be released without force. DetachFin
			// ignores fins already released, so on average a fin lets go after about 20 steps.
			foreach (GameObject fin in m_BottomFins) {
				if (Random.value <= 0.05f) {
					Rigidbody finBody = fin.GetComponent<Rigidbody>();
					DetachFin(finBody);
				}
			}
			
			// The expiry clock starts when detaching begins, whatever number of fins have fallen
			// by then.
			m_BottomFinsExpiryCountdown -= Time.deltaTime;
			
			if (m_BottomFinsExpiryCountdown <= 0.0f) {
				BeginDestroyingBottomFins();
			}
			
			break;
		case DetachableFinState.Destroying:
			
			m_BottomFinsSinkCountdown -= Time.deltaTime;
			
			foreach (GameObject fin in m_BottomFins) {
				// Unity's overloaded null check also treats fins already destroyed as null, so
				// those entries are skipped.
				if (fin != null && fin.transform != null) {
					float droppingAmount = m_FinsSinkAmount / m_BottomFinsSinkTime;
					fin.transform.position = new Vector3(fin.transform.position.x, fin.transform.position.y - droppingAmount, fin.transform.position.z);
				}
			}
			
			if (m_BottomFinsSinkCountdown <= 0.0f) {
				DestroyBottomFins();
			}
			
			break;
		case DetachableFinState.Destroyed:
			break;			
		}
	}
	
	//------------------------------
	//------------------------------
	void UpdateTopFins() {
		switch (m_TopFinsState) {
		case DetachableFinState.Loading:
			break;
		case DetachableFinState.Ready:
			break;
		case DetachableFinState.EnteringFromDistance:
			break;
		case DetachableFinState.Dropping:
			break;
		case DetachableFinState.Detaching:							
			
			// The top fins were all released with force in BeginDetachingTopFins, so this phase
			// only counts down.
			m_TopFinsExpiryCountdown -= Time.deltaTime;
			
			if (m_TopFinsExpiryCountdown <= 0.0f) {
				BeginDestroyingTopFins();
			}
			
			break;
		case DetachableFinState.Destroying:
			
			m_TopFinsSinkCountdown -= Time.deltaTime;
			
			foreach (GameObject fin in m_TopFins) {
				float droppingAmount = m_FinsSinkAmount / m_TopFinsSinkTime;
				fin.transform.position = new Vector3(fin.transform.position.x, fin.transform.position.y - droppingAmount, fin.transform.position.z);				
			}
			
			if (m_TopFinsSinkCountdown <= 0.0f) {
				DestroyTopFins();
			}
			
			break;
		case DetachableFinState.Destroyed:
			break;			
		}		
	}
	
	//------------------------------
	//------------------------------
	void DetachFin(Rigidbody finRigidBody) {
		DetachFin(finRigidBody, false);
	}
	/// <summary>
	/// Only a kinematic, still-attached body is changed, so repeated calls on the same fin do
	/// nothing. Unparenting stops the fin from following the weapon. The optional explosion force
	/// has a random strength between m_MinFinForce and m_MaxFinForce, centred on the weapon with a
	/// radius of 5.
	/// </summary>
	void DetachFin(Rigidbody finRigidBody, bool addForce) {
		if (finRigidBody.isKinematic) {
			finRigidBody.gameObject.transform.parent = null;
			finRigidBody.useGravity = true;
			finRigidBody.isKinematic = false;
			
			if (addForce) {
				finRigidBody.AddExplosionForce(Random.Range(m_MinFinForce, m_MaxFinForce), transform.position, 5.0f);
			}
		}
	}
	
	//------------------------------
	//------------------------------
	public void BeginEnteringFromDistance() {
		m_State = ChemicalWeaponState.EnteringFromDistance;
		m_TopFinsState = DetachableFinState.EnteringFromDistance;
		m_BottomFinsState = DetachableFinState.EnteringFromDistance;
		
		// The direction is the full offset to the target, not normalised, so progress 1 lands
		// exactly on m_TargetPosition.
		m_StartingPosition = transform.position;			
		m_Direction = m_TargetPosition - transform.position;
		
		Debug.Log("Starting position set to " + m_StartingPosition);
	}
	
	//------------------------------
	//------------------------------
	public void BeginDropping() {
		m_State = ChemicalWeaponState.Dropping;
		m_TopFinsState = DetachableFinState.Dropping;
		m_BottomFinsState = DetachableFinState.Dropping;
	}
	
	//------------------------------
	//------------------------------
	public void BeginDetachingBottomFins() {
		// Only switches state; UpdateBottomFins then releases these fins at random, step by step.
		m_BottomFinsState = DetachableFinState.Detaching;		
	}
	
	//------------------------------
	//------------------------------
	public void BeginDetachingTopFins() {
		m_TopFinsState = DetachableFinState.Detaching;
		
		// nuke them
		foreach (GameObject fin in m_TopFins) {
			Rigidbody finBody = fin.GetComponent<Rigidbody>();
			DetachFin(finBody, true);
		}
	}
	
	//------------------------------
	//------------------------------
	public void DetachAllFinsImmediately() {		
		// Used on crashing to throw every still-attached fin of both groups off with force at
		// once.
		foreach (GameObject fin in m_BottomFins) {
			Rigidbody finBody = fin.GetComponent<Rigidbody>();
			DetachFin(finBody, true);
		}
		
		foreach (GameObject fin in m_TopFins) {
			Rigidbody finBody = fin.GetComponent<Rigidbody>();
			DetachFin(finBody, true);
		}
	}
	
	//------------------------------
	//------------------------------
	public void BeginDetachingShields() {
		
		Debug.Log("Starting to detach the shields!");
		
		// Set before the loop, so the progress checks in either phase call this at most once.
		m_DetachedShields = true;
		
		for (int i=0; i<m_Shields.Length; ++i) {
			m_Shields[i].BeginDetaching();
		}
	}
	
	//------------------------------
	//------------------------------
	public void BeginCrashing() {
		m_State = ChemicalWeaponState.Crashing;
		
		DetachAllFinsImmediately();
		
		// Compares enum order. Groups still at Loading through Dropping jump to Detaching so their
		// expiry and sink countdowns start, while groups already detaching or further along keep
		// their state.
		if (m_BottomFinsState < DetachableFinState.Detaching) {
			m_BottomFinsState = DetachableFinState.Detaching;
		}
		if (m_TopFinsState < DetachableFinState.Detaching) {
			m_TopFinsState = DetachableFinState.Detaching;
		}
	}
	
	//------------------------------
	//------------------------------
	public void BeginLanded() {
		m_State = ChemicalWeaponState.Landed;
		
		// Expects m_ChemicalPod to carry a ChemicalWeaponPod, whose OnLanded adds the pod's
		// footprint to the obstacle grid.
		m_ChemicalPod.GetComponent<ChemicalWeaponPod>().OnLanded();
	}
	
	//------------------------------
	//------------------------------
	public void BeginDestroyingBottomFins() {
		m_BottomFinsState = DetachableFinState.Destroying;
		
		foreach (GameObject fin in m_BottomFins) {			
			// Removing the body and collider stops physics from moving the fins, so the sink step
			// can lower them by hand. Destroy takes effect at the end of the frame.
			Destroy(fin.rigidbody);
			Destroy(fin.collider);
		}
	}
	
	//------------------------------
	//------------------------------
	public void BeginDestroyingTopFins() {
		m_TopFinsState = DetachableFinState.Destroying;
		
		foreach (GameObject fin in m_TopFins) {			
			Destroy(fin.rigidbody);
			Destroy(fin.collider);
		}
	}
	
	//------------------------------
	//------------------------------
	public void DestroyBottomFins() {
		// Destroys the fin objects themselves; the array keeps the now-null references.
		m_BottomFinsState = DetachableFinState.Destroyed;
		
		foreach (GameObject fin in m_BottomFins) {			
			Destroy(fin);
		}
	}
	
	//------------------------------
	//------------------------------
	public void DestroyTopFins() {
		m_TopFinsState = DetachableFinState.Destroyed;
		
		foreach (GameObject fin in m_TopFins) {			
			Destroy(fin);
		}
	}
}
