/*
 * Tracks an object's health against an ordered list of damage stages, each entered once health
 * falls to its threshold fraction of the starting health. TakeHit subtracts damage and advances
 * through every crossed stage, playing effects and sounds and swapping materials. Each stage then
 * either starts a transition animation, which Update finishes, or changes stage at once and may
 * explode, hurting and pushing nearby objects. At zero health the object goes back to a pool
 * manager on its parent, or else is deactivated or loses its cover, collider and rigidbody, and
 * the kill is recorded in stats. Start must run before any hit, since it captures the starting
 * health and the first stage.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(scrHitFX))]
public class DestructibleObject : MonoBehaviour
{
	public enum Type
	{
		Building = 0,
		Window = 1,
		Indestructible = 2,
		Pickup = 3,
		Train = 4,
		Other = 5,
		Teleporter = 6,
		TeleporterShield = 7,
		Barrel = 8
	}

	public bool isImmovable;

	/// <summary>
	/// Order matters: thresholds are read in array order, so they are expected to fall from stage
	/// to stage.
	/// </summary>
	public DestructibleStage[] stages;

    public int health = 100;
	public Type m_Type = Type.Building;																				// Challenges use this

	public MonorailBehaviour m_TrainDriver;																			// Challenges use this

	// Protected

	protected int startHealth;
	protected int currStageIndex;

	protected DestructibleStage currStage;

	protected bool waitingForAnim;

	private DestructibleStage animStage;

	// Private

	private GameObjectPoolManager manager;

	virtual public void TakeHit(GameObject shooter, int damage, WeaponTypes weaponType)
	{																												// Used by Barrels, cars, cannisters
		if(m_Type == Type.Train && m_TrainDriver != null)															// if train being destroyed 
		{
			m_TrainDriver.StopTrain();																				// stop the train
		}

		health -= damage;

		// Once every stage has been passed, currStage is null and later hits on a staged object
		// skip everything, so destruction is handled only once; objects with no stages go through
		// the death check on every hit.
		if(currStage != null || stages.Length == 0)
		{
			if((currStage != null) && (currStage.soundFx != null) && (currStage.hitSfx >= 0) && (weaponType != WeaponTypes.Assault) &&
				(weaponType != WeaponTypes.EngineBlast))
				currStage.soundFx.PlaySFX (currStage.hitSfx);

			// A loop rather than an if, so one large hit can pass several stages. With startHealth
			// 100 and thresholds 0.5 then 0.0, a hit of 60 leaves 40 and fires only stage 0; a
			// later hit of 40 leaves 0 and fires stage 1.
			while(currStage != null && (health <= (startHealth * currStage.damageThreshold)))
			{
				if(currStage.deathFX != null)
				{
					scrParticleEffect effect = currStage.deathFX.GetFreeEffect();
					
					if (effect != null)
					{
						StartCoroutine(DelayedEffectTrigger(1, base.transform.position, base.transform.rotation, effect, this.gameObject));
					}
				}

				if(currStage.soundFx != null && (currStage.deathSfx >= 0))
					currStage.soundFx.PlaySFX(currStage.deathSfx);

				foreach(MaterialSwap mat in currStage.materialSwaps)
				{
					mat.Swap();
				}

				if(currStage.transition != null)
				{
					currStage.transition.Play();
					// Update calls ChangeStage on this stage once its transition stops playing;
					// only one pending stage is held at a time.
					animStage = currStage;
					waitingForAnim = true;
				}
				else
				{
					currStage.ChangeStage(base.transform);

					if(currStage.explodable)
						DoDelayedExplosion(base.transform, currStage);
				}


				currStageIndex++;

				if(currStageIndex < stages.Length)
				{
					currStage = stages[currStageIndex];
				}
				else
				{
					currStage = null;
					// An index of -1 marks that no stages remain.
					currStageIndex = -1;
				}
			}

			if(health <= 0)// actually destroyed!!
			{
				if(manager != null)
				{
					manager.FreeObject(this.gameObject);
				}
				else
				{
					if(stages.Length == 0)
						gameObject.SetActiveRecursively(false);
					else																								// No more stages = no more cover 
					{
						cvr_DynamicCoverObject dynCover = this.GetComponent<cvr_DynamicCoverObject>();

						if(dynCover != null)
						{
							foreach(cvr_Cover cover in dynCover.m_AssociatedCovers)
							{
								cvr_CoverManager.m_CoverManager.RemoveCover(cover);
							}

							Destroy (dynCover);
						}

						if(this.collider != null)
							Destroy (this.collider);											// remove the collider and rigidbody too, so that it doesn't float around forever

						if(this.rigidbody != null)
							Destroy(this.rigidbody);
					}
				}																											

				if(StatsManager.Instance) // if you destroy something
				{
					StatsManager sm = StatsManager.Instance;

					switch (m_Type)
					{
						case Type.Building: 
							sm.IncreaseNumOfBuildingsDestroyed();
							break;
						case Type.Window:
							sm.IncreaseNumOfWindowsBroken();
							break;
						case Type.Teleporter:
							LevelManager.m_LevelManager.OnUnitKilled(Util.UnitType.ChemicalWeapon, gameObject, null, weaponType);		// using UnitType.ChemicalWeapon so that it doesn't need to count towards the ShootEmUp
							break;
					}
				}
			}
		}
	}

	private IEnumerator DelayedEffectTrigger(int a_NumFrames, Vector3 a_Position, Quaternion a_Rotation, scrParticleEffect a_Effect, GameObject a_Target)
	{
		for(int i = 0; i < a_NumFrames; ++i)
			yield return null;

		a_Effect.gameObject.SetActiveRecursively(true);

		yield return null;

		a_Effect.transform.position = transform.position;
		a_Effect.targetPos = transform.position;
		a_Effect.transform.rotation = transform.rotation;
		a_Effect.TriggerEffect(a_Target);
	}

	private void DoExplosion(Transform myTransform, DestructibleStage stage)
	{
		// code to push other objects away from the destructible
		bool colliderWasEnabled = collider != null && collider.enabled;
		if(colliderWasEnabled)
			collider.enabled = false; // so we dont' detect ourselves

		Collider[] colliders = Physics.OverlapSphere (myTransform.position, stage.blastRadius);

		for(int i = 0; i < colliders.Length; i++)
		{
			if(colliders[i].rigidbody != rigidbody)
			{
				scrHitFX script = colliders[i].GetComponent<scrHitFX>();

				if(script != null)
					if(script.canTakeDamage)
					{
						// Explosions from anything but a barrel report NotBought as the weapon
						// type.
						WeaponTypes weaponType = WeaponTypes.NotBought;

						if (m_Type == Type.Barrel)
							weaponType = WeaponTypes.Barrel;

						script.TakeHit (this.gameObject, stage.damageInflicted, weaponType);
					}

				if(stage.forceApplied > 0)
				{
					if(colliders[i].rigidbody != null)
					{
						// Damage can still be applied above, but immovable targets and projectiles
						// get no push.
						if(script == null || !script.isImmovable)
						{
							if(colliders[i].GetComponent<Projectile>() == null)
							{
								// The impulse points away from the blast centre with magnitude
								// forceApplied; a target at (3,0,4) from the centre with
								// forceApplied 10 gets (6,0,8).
								Vector3 force = colliders[i].transform.position - myTransform.position;

								force.Normalize();
								force = force * stage.forceApplied;

								colliders[i].rigidbody.AddForce(force, ForceMode.Impulse);
							}
						}
					}
				}
			}
		}

		if(colliderWasEnabled && collider != null)
			collider.enabled = true;
	}

	private void DoDelayedExplosion(Transform myTransform, DestructibleStage stage)
	{
		// A zero or negative delay explodes in the same frame as the stage change.
		if(stage.explosionDelay > 0.0f)
		{
			StartCoroutine(_DoDelayedExplosion(myTransform, stage, stage.explosionDelay));
		}
		else
		{
			DoExplosion(myTransform, stage);
		}
	}

	private IEnumerator _DoDelayedExplosion(Transform myTransform, DestructibleStage stage, float delay)
	{
		Transform trans = myTransform;
		yield return new WaitForSeconds(delay);
		DoExplosion(trans, stage);
	}

	// Use this for initialization
	void Start ()
	{
		// Pooled instances are children of their GameObjectPoolManager, so the pool is found
		// through the parent.
		if(transform.parent != null)
		{
			manager = transform.parent.gameObject.GetComponent<GameObjectPoolManager>();
		}

		// The health set in the inspector becomes the base for every stage threshold.
		startHealth = health;
		currStageIndex = -1;
		waitingForAnim = false;

		if(stages.Length > 0)
		{
			currStage = stages[0];
			currStageIndex = 0;

			foreach(DestructibleStage stage in stages)
			{
				stage.Init();
			}
		}
	}

	private void Update()
	{
		if(waitingForAnim)
		{
			// Polled every frame, so the stage change happens on the first frame the transition
			// has stopped.
			if(!animStage.transition.isPlaying)
			{
				animStage.ChangeStage(base.transform);
				waitingForAnim = false;
			}
		}
	}
}
