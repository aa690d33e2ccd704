/*
 * Drives a pooled projectile that moves by physics, by a homing engine, by a camera-steered
 * straight flight or by its own gravity simulation, and turns hits into effects, damage and
 * impulses. Init supplies the time source, owner and birth time; Update and FixedUpdate then run
 * lifetime, engine engagement, splitting, trail fading and hit detection. Every hit path (physics
 * callbacks, raycasts, lifetime expiry, range overrun and Explode) goes through DoCollision, which
 * applies the results and sets a flag so the next Update calls DisableProjectile.
 * DisableProjectile either deactivates the object or, when the trail is kept, hides the mesh and
 * deactivates the object after a grace period. When a MouseNTouchControl child exists, the main
 * camera is parented onto the projectile while it flies and restored when it is disabled.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	public enum CollisionType{
		Explode,
		Bounce,
		Stick,
	}
	
	public GameObject owner; //< the gameObject we were fired from, does not have to be the same gameObject as the level manager
	public float maxLifetime = 10.0f;
	public int impactSoundIndex = -1;
	public string projectileName; //< name for the projectile used when listening for notificiations
	public WeaponTypes m_FiringWeapon;
	public int m_AmmoType;
	
	public scrParticleEffectManager particleEffectImpact;
	
	public GameObjectPoolManager impactGOmgr; // used to create GO on impact for things like detonators etc.
	
	public scrParticleEffect localParticleEffect = null;
	
	public int damageInflicted = 2;
	
	public LayerMask layerMaskNoCollide; // entities with these ange layers will not collide with projectiles at all 
	/// <summary>
	/// Inverse of layerMaskNoCollide, built in Awake and used as the continuous-collision raycast
	/// mask so the listed layers are skipped.
	/// </summary>
	private int allLayersExceptIgnoredOnes;
	
	protected scrTimeKeeper sTK = null;
	private scrAudioMute audioManagerScript = null;
	
	/// <summary>
	/// Time from sTK when Init ran. Lifetime, engine engagement, splitting and trail fading are all
	/// measured from it, and a Stick hit rewinds it to shorten the remaining life.
	/// </summary>
	private float birthTime = -1.0f;
	public bool bAreaEffect = false;
	public float forceApplied = 0.0f;
	public float blastRadius = 0.0f;
	
	public bool bUseRayCastContinuousCollision = false;
	
	public LineRenderer [] trailFX;
	public float [] trailFadeTime;
	// fade out these trail fX by time
	public Color [] trailColoursStart;
	public Color [] trailColoursEnd;
	
	
	// Homing Variables
	private Vector3 targetLoc = new Vector3();
	
	private bool bEngineEngaged = false;
	public float timeTillEngage = 0.0f; // how long before homing engines engage
	public GameObject RocketFlare = null; // the flare you drop before you engage your engine to cloak
	public GameObject RocketTrail = null; // your particle trails when flying
	public GameObject RocketMesh = null; // the mesh of the rocket
	public float maxTurnRate = 0.0f; // in degrees per second, how fast you can turn
	public float enginePower = 0.0f;
	public bool bKeepRocketTrailActive = false; // after we have exploded like shrapnel etc.
	private bool bExploded = false; 
	private float explodedTime;
	/// <summary>
	/// After DisableProjectile on a projectile with bKeepRocketTrailActive, Update keeps the object
	/// active for this many seconds past explodedTime.
	/// </summary>
	private float rocketTrailActiveExtendedTime = 3.0f;
	
	// Split Rocket Variables
	public int numSplitRockets = 0;
	private bool bRocketSplit = false;
	private float splitSeparation = 1.0f; // how far to spread them apart
	/// <summary>
	/// Used as the Slerp fraction in SplitRocket, not as an angle: 22.5 degrees is about 0.393
	/// radians, so each child turns about 39% of the way from the parent heading toward its outward
	/// offset.
	/// </summary>
	private float splitAngle = 22.5f * Mathf.Deg2Rad; // how far to spread them apart
	public GameObjectPoolManager splitRocketProjectilePool = null;
	/// <summary>
	/// The split fires once the time since birth passes timeTillEngage + timeTillSplit. With engage
	/// 0.5 and split -1 the threshold is -0.5, so the split happens on the first Update.
	/// </summary>
	public float timeTillSplit = -1.0f; // time till the rocket spawns sub rockets
	
	// Redemeer version Dagger
	// because its really at higher velocities we need to cast ray to see if we hit something..
	
	MouseNTouchControl onboardControls = null;
	MouseNTouchControl mainCameraControlScript = null;
	public bool bRedeemerFlyStraight = false;
	private Quaternion oldPitchRot;
	private Quaternion oldYawRot;
	private Transform oldPitchTransform;
	private Transform oldYawTransform;
	private Vector3 oldPitchPos;
	private Vector3 oldYawPos;
	private Transform oldCameraParent;
	private Vector3 oldCameraOffset;
	/// <summary>
	/// Set at the end of DoCollision and consumed by the next Update. While it is set, DoCollision
	/// ignores further hits.
	/// </summary>
	private bool bDisableProjectileNextUpdate = false;
	public Camera GuiCamera = null;
	private int oldGuiCullingMask;
	public LayerMask redeemerLayerMask;
	public LayerMask [] redeemerLayerMaskIgnore;
	private NoiseEffect noiseScript;
	public float maxRedeemerRange;
	
	// bullet logic
	private float m_gravity = -9.8f;
	
	public CollisionType howToCollide = CollisionType.Explode;
	
	public bool bRemoteDet;
	
	// gravity stick logic
	
	private Vector3 simVelocity;
	private Transform originalParent;
	private bool bStuck;
	
	// graphical aids for seeing where we are pointed
	private LineRenderer thisAimLR = null;
	private GameObjectPoolManager aimLRGameObjectMgr = null;
	private GameObject thisTargetGO = null;
	private GameObjectPoolManager aimTargetGameObjectMgr = null;
	
	// shakey shake variables
	public bool shakeOnExplosion = false;
	public float shakeMag = 0.0f;
	public float shakeTime = 0.0f;
	public float shakeDelay = 0.0f;
	
	/// <summary>
	/// Must run after a pooled projectile is fetched: FixedUpdate does nothing without sTK, and
	/// Update treats a null sTK as expired. It resets the explode flags, the collider and the
	/// kinematic state, takes over the camera when onboard controls exist, and clears the aim-guide
	/// references, so SetAimGuide has to be called after it.
	/// </summary>
	public void Init(scrAudioMute newAudioManager, scrTimeKeeper newSTK, GameObject a_Owner){
		audioManagerScript = newAudioManager;
		sTK = newSTK;
		
		birthTime = sTK.f_time;
		bExploded = false;
		bDisableProjectileNextUpdate = false;
		
		owner = a_Owner; //<- set the owner;
		
		if(gameObject.collider != null)
			gameObject.collider.enabled = true;
		
		  // enable it if we have it
		  if(gameObject.rigidbody != null){
			// Straight-flying projectiles are moved through their transform in FlyRocket, so their
			// body is kept kinematic.
			if(bRedeemerFlyStraight){
				gameObject.rigidbody.isKinematic = true;
			}
			else
				gameObject.rigidbody.isKinematic = false;
		}
		
		
		
		
		enableOnboardCamera(true);
		if(onboardControls != null)
			onboardControls.SetOrientation(transform.rotation);
		
		thisAimLR = null;
		thisTargetGO = null;
	}
	
	/// <summary>
	/// Looks up the main camera's controls and its NoiseEffect only when this projectile carries
	/// its own MouseNTouchControl, so plain projectiles never touch the camera.
	/// </summary>
	protected virtual void Awake(){
		onboardControls = (MouseNTouchControl)GetComponentInChildren(typeof(MouseNTouchControl));
		if(onboardControls != null){
			mainCameraControlScript = (MouseNTouchControl)scrTimeKeeper.Instance.cameraToShake.GetComponent(typeof(MouseNTouchControl));
			
			if(mainCameraControlScript != null){
				noiseScript = ((MouseNTouchControl)mainCameraControlScript.gameObject.GetComponent(typeof(MouseNTouchControl))).gameObject.GetComponent<NoiseEffect>();
			}
		}
		
		
		allLayersExceptIgnoredOnes = (int)layerMaskNoCollide;
		// Example: a no-collide mask holding only layer 8 (256) becomes every bit except 256.
		allLayersExceptIgnoredOnes = ~allLayersExceptIgnoredOnes;
	}
	
	private void Start(){
		if(gameObject.rigidbody != null){
			if(bRedeemerFlyStraight){
				gameObject.rigidbody.isKinematic = true;
			}
			else
				gameObject.rigidbody.isKinematic = false;
		}
	}
	
	/// <summary>
	/// Spawns numSplitRockets pooled projectiles in a ring around this one, steers each outward and
	/// toward an offset target, then disables this projectile.
	/// </summary>
	public void SplitRocket(){
		GameObject newRocket = null;
		Vector3 newPos;
		
		Vector3 offsetVec = new Vector3(0.0f, splitSeparation, 0.0f);
		Vector3 newOffsetVec = offsetVec;
		
		bRocketSplit = true;
		
		float tempAngle = 0.0f;
		Vector3 newVelocity;
		
		for(int i = 0; i < numSplitRockets; ++i){
			newRocket = splitRocketProjectilePool.GetFreeGameObject();
			
			// When the pool is exhausted, only this child is skipped; the loop still tries the
			// rest.
			if(newRocket == null){
				Debug.LogWarning("Ran out of projectiles " + splitRocketProjectilePool.name.ToString());
				continue;
			}
			
			// The children are spaced evenly around the flight axis; with 4 rockets the angles are
			// 0, 90, 180 and 270 degrees.
			tempAngle = i * (360.0f/numSplitRockets);
			
			Quaternion offsetRotAdd = Quaternion.AngleAxis(tempAngle, Vector3.forward);
			
			// (0, splitSeparation, 0) is rotated about local Z and then into world space, so the
			// ring lies in the plane across the direction of flight.
			newOffsetVec = offsetRotAdd * offsetVec;
			
			// now that we have our offset, we want to rotate it towards our facing;
			newOffsetVec = transform.rotation * newOffsetVec;
			
			newPos = transform.position + newOffsetVec ;
			
			// now set that as our new pos and orientation
			newRocket.transform.position = newPos;
			
			Quaternion targetRot = Quaternion.LookRotation(newOffsetVec);
			
			targetRot = Quaternion.Slerp (transform.rotation, targetRot, splitAngle);
			
			newRocket.transform.rotation = targetRot;
	
			Rigidbody rb = GetComponent<Rigidbody>();
			Rigidbody newRB = newRocket.GetComponent<Rigidbody>();
			
			// Each child inherits the parent's velocity plus 5 units per second along its own
			// forward.
			newVelocity = rb.velocity + (newRocket.transform.forward * 5.0f);
			
			// get the velocity and apply it to the new one
			newRB.velocity = newVelocity;
			newRB.angularVelocity = Vector3.zero;
			
			Projectile newProj = newRocket.GetComponent<Projectile>();
			
			if(newProj != null){
				// Init runs after the pose and velocity are set. The target is shifted by the same
				// ring offset so the children spread out, and bRocketSplit stops them from
				// splitting again.
				newProj.Init(audioManagerScript, sTK, owner);
				newProj.SetTarget(targetLoc + newOffsetVec);
				
				newProj.EngageEngine(true);
				newProj.ActivateRocketTrail(true);
				newProj.bRocketSplit = true;
			}
		}
		
		DisableProjectile();
	}
	
	public void ActivateRocketTrail(bool bActivateRocketTrail){
		if(RocketTrail != null){
			RocketTrail.SetActiveRecursively(bActivateRocketTrail);
		}
	}
	
	/// <summary>
	/// The flare follows the flag, but the emitters under RocketTrail are set to emit whatever the
	/// argument is. DisableProjectile turns them off separately.
	/// </summary>
	public void EngageEngine(bool bNewEngineEngage){
		bEngineEngaged = bNewEngineEngage;
		
		if(RocketFlare != null){
			RocketFlare.SetActiveRecursively(bEngineEngaged);
		}
		
		if(RocketTrail != null){
			EnableEmittersRecursively(RocketTrail.transform, true);
		}
	}
	
	// on enable to handle bullet objects being recycled
	public void OnEnable(){
		// Resets a recycled projectile. The engine and trail stay off until timeTillEngage elapses
		// in Update or a caller engages them.
		bExploded = false;
		EngageEngine(false);
		ActivateRocketTrail(false);
		bRocketSplit = false;
		
		if(gameObject.collider != null)
			gameObject.collider.enabled = true;
		
		// enable it if we have it
		if(gameObject.rigidbody != null){
			if(bRedeemerFlyStraight){
				gameObject.rigidbody.isKinematic = true;
			}
			else
				gameObject.rigidbody.isKinematic = false;
		}
	}
	
	// simple hack to swap in and out the weapons' guidance system screen
	private void enableOnboardCamera(bool bNewEnable){
		// Does something only when both the onboard and main camera controls exist. Enabling saves
		// the camera rig's transforms, poses and parent, hands the rig to this projectile and
		// swaps the culling masks. Disabling restores them and turns the camera toward where the
		// projectile ended.
		if(onboardControls != null && mainCameraControlScript != null){
			if(bNewEnable){
				LevelManager.m_LevelManager.m_IsFlyingRedeemer = true;
				mainCameraControlScript.camera.fov = 45.0f;
				
				Rect newRect = new Rect(mainCameraControlScript.camera.rect);
				newRect.height = 1.0f;
				newRect.y = 0.0f;
				mainCameraControlScript.camera.rect = newRect;
				
				// save the old pitch and orientation
				
				oldPitchRot = mainCameraControlScript.m_pitchXForm.rotation;
				oldPitchPos = mainCameraControlScript.m_pitchXForm.position;
				oldYawRot = mainCameraControlScript.m_yawXForm.rotation;
				oldYawPos = mainCameraControlScript.m_yawXForm.position;
				
				oldPitchTransform = mainCameraControlScript.m_pitchXForm;
				oldYawTransform = mainCameraControlScript.m_yawXForm;
				
				mainCameraControlScript.m_pitchXForm = transform;
				mainCameraControlScript.m_yawXForm = transform;
				
				rigidbody.transform.position = transform.position;
				rigidbody.transform.rotation = transform.rotation;
				
				
				oldCameraParent = mainCameraControlScript.transform.parent;
				oldCameraOffset = mainCameraControlScript.transform.localPosition;
				
				mainCameraControlScript.transform.parent = transform;
				mainCameraControlScript.transform.position = transform.position;
				mainCameraControlScript.transform.rotation = transform.rotation;
				
				NoiseEffect cameraNoise = mainCameraControlScript.gameObject.GetComponent<NoiseEffect>();
				if(cameraNoise != null)
					cameraNoise.enabled = true;
				
				
				
				if(GuiCamera != null){
					oldGuiCullingMask = GuiCamera.cullingMask;
					GuiCamera.cullingMask = (int)redeemerLayerMask;
				}
				
				// Each ignored layer value is subtracted here and added back in the restore
				// branch, so the two loops must stay paired.
				foreach(LayerMask a_layer in redeemerLayerMaskIgnore){
					mainCameraControlScript.camera.cullingMask -= (int)a_layer;
				}
				
				
			}
			else{
				if(onboardControls.enabled && LevelManager.m_LevelManager != null){
					LevelManager.m_LevelManager.m_IsFlyingRedeemer = false;
					mainCameraControlScript.camera.fov = 40.0f;
					
					Rect oldRect = new Rect(mainCameraControlScript.camera.rect);
					// Restores a viewport that leaves out the bottom 15% of the screen, where the
					// flying mode used the full height.
					oldRect.height = 0.85f;
					oldRect.y = 0.15f;
					mainCameraControlScript.camera.rect = oldRect;
					
					if(oldCameraParent != null){
						mainCameraControlScript.m_pitchXForm = oldPitchTransform;
						mainCameraControlScript.m_yawXForm = oldYawTransform;
						
						mainCameraControlScript.transform.parent = oldCameraParent;
						mainCameraControlScript.transform.localPosition = oldCameraOffset;
						
						// Turns the restored camera to look from its saved pitch position toward
						// the projectile's last position, with roll zeroed so the view stays
						// level.
						Vector3 whereToLookVec = transform.position - oldPitchPos;
						whereToLookVec.Normalize();
						
						Quaternion lastPos = Quaternion.LookRotation(whereToLookVec, Vector3.up);
						Vector3 tempEulers = lastPos.eulerAngles; 
						tempEulers.z = 0.0f;
						
						lastPos = Quaternion.Euler(tempEulers);
						
						mainCameraControlScript.SetOrientation(lastPos);
						
						NoiseEffect cameraNoise = mainCameraControlScript.gameObject.GetComponent<NoiseEffect>();
						if(cameraNoise != null)
							cameraNoise.enabled = false;
						
						if(GuiCamera != null){
							GuiCamera.cullingMask = oldGuiCullingMask;
						}
					}
					
					foreach(LayerMask a_layer in redeemerLayerMaskIgnore){
						mainCameraControlScript.camera.cullingMask += (int)a_layer;
					}
					
				}
				
			}
			
			// Only one of the two controllers is active at a time: the projectile's while flying,
			// the main camera's otherwise.
			mainCameraControlScript.enabled = !bNewEnable;
			onboardControls.enabled = bNewEnable;
		}
	}
	
	
	/// <summary>
	/// Also covers pool or scene deactivation, so the camera is handed back even without a hit.
	/// </summary>
	public void OnDisable(){
		EngageEngine(false);
		bRocketSplit = false;
		
		enableOnboardCamera(false);
	}
	
	/// <summary>
	/// Walks the whole subtree depth-first and sets the legacy particleEmitter emit flag on every
	/// node that has one.
	/// </summary>
	void EnableEmittersRecursively(Transform currXform, bool bEmit){
		if( currXform.gameObject.particleEmitter != null){
			currXform.gameObject.particleEmitter.emit = bEmit;
		}
		
		for(int i = 0; i < currXform.childCount; ++i){
				EnableEmittersRecursively(currXform.GetChild(i), bEmit);
		}
		
	}
	
	/// <summary>
	/// Includes child colliders, so a stuck projectile stops reporting contacts with the object it
	/// is attached to.
	/// </summary>
	void DisableCollision() {
		Collider[] activeColliders = gameObject.GetComponentsInChildren<Collider>();
		
		for(int i = 0; i < activeColliders.Length; ++i){
			activeColliders[i].enabled = false;
		}
		
	}
	
	/// <summary>
	/// Undoes DisableCollision when a stuck projectile finally detonates, so the pooled object
	/// comes back with working colliders.
	/// </summary>
	void EnableCollision() {
		
		Collider[] activeColliders = gameObject.GetComponentsInChildren<Collider>();
		
		for(int i = 0; i < activeColliders.Length; ++i){
			activeColliders[i].enabled = true;
		}
		
	}
	
	/// <summary>
	/// Returns a stuck projectile to its original parent, then marks it exploded. With a kept trail
	/// it hides the mesh, stops the collider, physics and emitters, and lets particles already
	/// emitted play out until Update deactivates it. RocketMesh must be assigned for that branch.
	/// </summary>
	protected virtual void DisableProjectile(){
		if(howToCollide == CollisionType.Stick){
			transform.parent = originalParent;
		}
		
		// We cannot just disable the G.O. because we will not finish our particle effects 
		// if we were trailing a smoke or fire trail etc... effectManager or bullet manager will delete G.O.
		
		if(localParticleEffect != null)
			localParticleEffect.gameObject.SetActiveRecursively(false);
		
		bExploded = true;
		explodedTime = sTK.f_time;
		
		if(bKeepRocketTrailActive){
			EngageEngine(false);
			
			RocketMesh.SetActiveRecursively(false);
	
			if(gameObject.collider != null)
				gameObject.collider.enabled = false;
			
			Rigidbody rBody = gameObject.GetComponent<Rigidbody>();
			
			if(rBody != null)
				rBody.isKinematic = true;
			
			if(RocketTrail != null){
				EnableEmittersRecursively(RocketTrail.transform, false);
			}
		}
		else{
			// Deactivate the entire G.O. - Boom
			gameObject.SetActiveRecursively(false);
		}
		
		enableOnboardCamera(false);
	}
	
	/// <summary>
	/// Detonates with no hit object, so only the effects, sound, shake and area damage apply.
	/// </summary>
	public void Explode(){
		DoCollision(null);
	}
	
	/// <summary>
	/// The line renderer and target marker come from the given pools and go back to them on the
	/// first full collision.
	/// </summary>
	public void SetAimGuide(GameObjectPoolManager lineRenderGOMgr, LineRenderer newAimLR, GameObjectPoolManager targetMgr, GameObject newTargetGO){
		aimLRGameObjectMgr = lineRenderGOMgr;
		thisAimLR = newAimLR;
		aimTargetGameObjectMgr = targetMgr;
		thisTargetGO = newTargetGO;
	}
	
	/// <summary>
	/// Bounce projectiles ignore hits on objects without ai_BehaviourCollection and keep flying. A
	/// null hit from lifetime expiry or Explode still goes on to detonate.
	/// </summary>
	protected virtual void DoCollision(GameObject hitObject){
		// An already exploded projectile, or one whose disable is pending, ignores further hits,
		// so it cannot explode twice.
		if(bExploded || bDisableProjectileNextUpdate)
			return;
			
		if(howToCollide == CollisionType.Bounce){
			if(hitObject != null){
				ai_BehaviourCollection hitObjectTest = (ai_BehaviourCollection)hitObject.GetComponent(typeof(ai_BehaviourCollection));
				
				if(hitObjectTest == null){
					return;
				}
			}
		}
		else if(howToCollide == CollisionType.Stick){
			if(hitObject != null){
				// we stick to something... kill velocity and oreientation
				DisableCollision();
				simVelocity = Vector3.zero;
				originalParent = transform.parent;
				// The projectile is parented to what it hit so it moves with it. The later
				// lifetime expiry calls DoCollision(null), which skips this branch and detonates.
				transform.parent = hitObject.transform;

				// kill it in 3 seconds
				birthTime = sTK.f_time - (maxLifetime -3.0f);
				
				bStuck = true;
				return;
			}
		}
			
		if(particleEffectImpact != null){
			scrParticleEffect tempFX = particleEffectImpact.GetFreeEffect();
			tempFX.gameObject.SetActiveRecursively(true);
			tempFX.transform.position = transform.position;	
			tempFX.targetPos = transform.position;
			
			tempFX.TriggerEffect(hitObject);
		}
		
		// Create an impact particle (GO based such as a detonator)
		if(impactGOmgr != null){
			GameObject newImpactGO = impactGOmgr.GetFreeGameObject();
			
			if(newImpactGO != null){
				newImpactGO.transform.position = transform.position;
				newImpactGO.transform.rotation = Quaternion.identity;
				
				Detonator tempDetonator = newImpactGO.GetComponent<Detonator>();
				
				if(tempDetonator != null){
					tempDetonator.Explode();	
				}
			}
			else{
				Debug.Log("We have run out of impact effects for the projectile: " + name.ToString());
			}
		}
		
		if(impactSoundIndex != -1 && (audioManagerScript != null)){
			audioManagerScript.PlaySFX(impactSoundIndex);
				
		}
		
		if(hitObject != null){
			ai_BehaviourCollection hitObjectTest = (ai_BehaviourCollection)hitObject.GetComponent(typeof(ai_BehaviourCollection));
			
			if(hitObjectTest != null){
				// The second argument is false only for AlienWaveWeapon shots.
				hitObjectTest.GetAttacked(owner, (m_FiringWeapon != WeaponTypes.AlienWaveWeapon));
			}
			
			// Area projectiles skip direct damage here; the overlap sphere below damages the hit
			// object along with everything else in range.
			if(!bAreaEffect){
				scrHitFX tempHitScript = (scrHitFX)hitObject.GetComponent(typeof(scrHitFX));
				
				if(tempHitScript != null){
					if(tempHitScript.canTakeDamage)
						
						tempHitScript.TakeHit(owner, damageInflicted, m_FiringWeapon);
				}
			}
		}
		
		// shake the camera?
		if(shakeOnExplosion){
			sTK.ShakeCamera(shakeMag, shakeTime, shakeDelay);
		}
		
		// check for area effect and do something
		if(bAreaEffect){
			Collider[] Hit;
			Hit = Physics.OverlapSphere (transform.position, blastRadius);
			
			for (int i = 0; i < Hit.Length; i++) {
				scrHitFX tempHitScript = (scrHitFX)Hit[i].GetComponent(typeof(scrHitFX));

				if(tempHitScript != null){
					if(tempHitScript.canTakeDamage)
						tempHitScript.TakeHit(owner , damageInflicted, m_FiringWeapon);
				}
				
				// The impulse is forceApplied in size whatever the distance, pushing away from the
				// blast centre. Example: a body 4 units east with forceApplied 10 gets (10, 0, 0).
				// Immovable targets and other projectiles are not pushed.
				if(forceApplied > 0.0f){
					if(Hit[i].rigidbody != null){
						if( (tempHitScript == null) || (tempHitScript != null && !tempHitScript.isImmovable)){
							if(((Projectile)Hit[i].GetComponent(typeof(Projectile))) == null){
								Vector3 dir = Hit[i].transform.position - transform.position;
								dir.Normalize();
								dir *= forceApplied;
								Hit[i].rigidbody.AddForce(dir, ForceMode.Impulse);
							}
						}
					}
				}
			}
		}
		
		if(howToCollide == CollisionType.Stick){
			EnableCollision();
			bStuck = false;
		}
		
		// turn off our vector guide if necessary
		if(thisAimLR != null){
			aimLRGameObjectMgr.FreeObject(thisAimLR.gameObject);
			thisAimLR = null;
			aimTargetGameObjectMgr.FreeObject(thisTargetGO);
			thisTargetGO = null;
		}
		
		// Disabling is deferred to Update rather than done inside a physics or raycast callback.
		bDisableProjectileNextUpdate = true;
	}
	
	// Homing functions
	public void SetTarget(Vector3 newTargetLoc){
		targetLoc = newTargetLoc;
	}
	
	/// <summary>
	/// Each trail's alpha falls linearly from 1 at birth to 0 at trailFadeTime and is clamped at 0.
	/// Example: with a 2 s fade, a 0.5 s old trail has alpha 0.75. When the array lengths differ,
	/// an error is logged and no trail is faded.
	/// </summary>
	private void UpdateTrailFX(){
		
		if(sTK != null){
			if(trailFX.Length != trailFadeTime.Length){
				Debug.LogError("Mismatch in trail fx length & fadetime length");
			}
			else{
				for(int i = 0; i < trailFX.Length; ++i){
					float tempTimeDiff = (sTK.f_time - birthTime);
					tempTimeDiff /= trailFadeTime[i];
					
					tempTimeDiff = 1.0f - tempTimeDiff;
					
					Color colStart = trailColoursStart[i];
					Color colEnd = trailColoursEnd[i];
					
					if(tempTimeDiff < 0.0f){
						colStart.a = 0.0f;
						colEnd.a = 0.0f;
					}
					else{
						colStart.a = colEnd.a = tempTimeDiff;
					}
					
					trailFX[i].SetColors(colStart, colEnd);
				}
			}
		}
		
	}
	
	private void FlyRocket(){
		
		if(rigidbody == null){
			Debug.LogError("got a rocket with no rigid body");
		}	
		else if( onboardControls == null){
			// Homing steers toward targetLoc only when no onboard controls are present; otherwise
			// the player steers.
			Vector3 targetDir = targetLoc - transform.position;
		
			
			Vector3 normTargetDir = targetDir;
			normTargetDir.Normalize();
		
			Vector3 actualDir = rigidbody.velocity;
			Vector3 normActualDir = actualDir;
			normActualDir.Normalize();
			
			Vector3 diffDir = normTargetDir - normActualDir;
			
			// Adds the error between the target and velocity directions to the target direction,
			// so the nose leads and cancels drift. Example: target (1,0,0) and velocity (0,1,0)
			// give a diff of (1,-1,0) and a heading along (2,-1,0) normalized.
			Vector3 newOrientate = normTargetDir + diffDir;
			newOrientate.Normalize ();
			
			Quaternion superMaxRot = Quaternion.LookRotation(newOrientate);
			
			// Turns at most maxTurnRate degrees each call.
			Quaternion newRot = Quaternion.RotateTowards (transform.rotation, superMaxRot, maxTurnRate);

			rigidbody.transform.rotation = newRot;
		}
		
		if(bRedeemerFlyStraight){
			// Moves the transform directly at enginePower × 0.025 per real second. FixedUpdate
			// uses the same 0.025 factor, so its ray length matches this speed.
			rigidbody.transform.position += rigidbody.transform.forward * enginePower * sTK.f_realDeltaTime * 0.025f;
			
			if(noiseScript != null){
				Vector3 distFromCamVec =  oldCameraParent.transform.position - noiseScript.transform.position;	    
				
				float distMag = distFromCamVec.magnitude;
				
				// The ratio of the camera's distance from its old parent to maxRedeemerRange;
				// above 1 the projectile detonates. Example: range 100 and distance 50 give 0.5,
				// so the grain runs from 1.0 to 1.1.
				float gerpVal = distMag/maxRedeemerRange;
				
				if(gerpVal > 1.0f){
					DoCollision(null);
				}
				else{
					noiseScript.grainIntensityMin =  gerpVal * 2.0f;
					noiseScript.grainIntensityMax = noiseScript.grainIntensityMin + 0.1f;
				}
			}
		}
		else{
			Vector3 newEnginePos = rigidbody.transform.forward;
			// Forward thrust for physics-driven rockets is scaled by the real frame time each
			// Update.
			newEnginePos *= enginePower * sTK.f_realDeltaTime;
			
			rigidbody.AddForce(newEnginePos);
		}
	}
	
	/// <summary>
	/// Stick mode turns the launch force into a per-frame step. Example: a force of (0,0,20000) at
	/// a delta time of 0.02 gives 20000 × 0.00005 × 0.02 = 0.02 units per frame. Other modes clear
	/// the old motion of non-kinematic bodies so a recycled projectile starts fresh.
	/// </summary>
	public void SetForce(Vector3 newForce){
		if(howToCollide == CollisionType.Stick){
			// A sticking projectile uses its own simulated motion. Force is scaled down to a
			// per-frame displacement and multiplied by the current frame time.
			newForce *= 0.00005f;
			simVelocity = newForce * sTK.f_deltaTime;
		}
		else if(rigidbody != null){
			
			if(!rigidbody.isKinematic){
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
			}

			rigidbody.AddForce(newForce);
		}
	}
	
	/// <summary>
	/// Casts ahead along the velocity for the distance covered in one physics step. On a hit it
	/// snaps the projectile to the hit point and collides, so fast shots cannot pass through thin
	/// objects. Example: speed 300 with a fixedDeltaTime of 0.02 gives a 6-unit ray.
	/// </summary>
	private void FixedUpdate(){
        if(sTK == null)
			return;
		
		// handle raycaste continuous collison
		if(bUseRayCastContinuousCollision){
			Vector3 velVector;
			
			if(bRedeemerFlyStraight){
				velVector = rigidbody.transform.forward * enginePower * 0.025f;
			}
			else{
				velVector = rigidbody.velocity;	
			}
			
			Vector3 distToTravelVec = velVector;
			float distToTravel = velVector.magnitude;
 
			distToTravel *= Time.fixedDeltaTime;
			
			distToTravelVec.Normalize();
			RaycastHit hit;
			if (Physics.Raycast (transform.position, distToTravelVec, out hit, distToTravel, allLayersExceptIgnoredOnes )) {
				
				transform.position = hit.point;
				DoCollision(hit.collider.gameObject);
			}		
		}	
	}
	
	
	private void Update(){
		
		// A pending disable runs first, before any lifetime, trail or movement work this frame.
		if(bDisableProjectileNextUpdate){
		    bDisableProjectileNextUpdate = false;
			DisableProjectile();
		}
		
		// A null time source counts as expired. A negative maxLifetime turns off lifetime expiry.
		if(sTK == null || (sTK != null && sTK.f_time - birthTime > maxLifetime && maxLifetime >= 0.0f)){
			DoCollision(null);
		}
		
		UpdateTrailFX();
		
		// An exploded projectile with a kept trail only waits out its grace period; the return
		// skips all movement.
		if(bKeepRocketTrailActive && bExploded){
			float timeDiff = sTK.f_time - explodedTime;

			if(timeDiff > (rocketTrailActiveExtendedTime))
				gameObject.SetActiveRecursively(false);
			
			return;
		}
		// Move this to the stick projectile code
		if(howToCollide == CollisionType.Stick && !bStuck){
			Vector3 accelVector = new Vector3(0.0f, m_gravity, 0.0f);
			accelVector *= sTK.f_deltaTime;
			// Gravity is scaled by delta time twice because simVelocity is a per-frame step.
			// Example: at a delta time of 0.02 it adds -9.8 × 0.0004 = -0.00392 units per frame.
			simVelocity += accelVector * sTK.f_deltaTime;
			
			// be kinematic, move us along the simulated velocity
			transform.position += simVelocity;
			
			Vector3 distToTravelVec = simVelocity;
			float distToTravel = simVelocity.magnitude;
			
			distToTravelVec.Normalize();
			RaycastHit hit;
			// The ray starts from the already moved position and covers one more step of the same
			// length.
			if (Physics.Raycast (transform.position, distToTravelVec, out hit, distToTravel, ~4)) {
				
				transform.position = hit.point;
				DoCollision(hit.collider.gameObject);
			}		
		}
		
		if(!bExploded){
			// Auto-engagement needs a positive timeTillEngage; with 0 the engine starts only
			// through EngageEngine, as SplitRocket does for its children.
			if(!bEngineEngaged && timeTillEngage > 0.0f && sTK != null && (sTK.f_time - birthTime) > timeTillEngage){
				EngageEngine(true);
				ActivateRocketTrail(true);
			}
			
			if(!bRocketSplit && numSplitRockets > 0 && sTK != null && (sTK.f_time - birthTime) > (timeTillEngage + timeTillSplit)){
				SplitRocket();
			}
		}
		
		if(bEngineEngaged){
			FlyRocket();
		}
	}
	
	/// <summary>
	/// Physical contacts and trigger entries both go through DoCollision.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		DoCollision(collision.gameObject);
	}

	void OnTriggerEnter(Collider collider) 
	{
		DoCollision(collider.gameObject);
	}
}
