/*
 * Drives a walker unit through a fixed sequence of states. It waits in Ready until MoveToPosition
 * sends it to a rally point, and it blasts the area ahead every m_ExplosionFrequencyTime seconds
 * while it walks. When the steering agent reports arrival through the callback registered in
 * Initialise, it locks its rigidbody, turns toward the dropship and then shoots whenever the
 * attack cooldown allows. Each shot starts a weapon charge-up, and Update applies the damage to
 * the main goal m_DamageDelay seconds later. Die plays a death clip and deactivates the unit once
 * the clip's length has passed.
 */
using UnityEngine;
using System.Collections;

public class ai_Walker : ai_BehaviourCollection
{
	public enum WalkerState
	{
		Loading,
		Ready,
		WalkingToRallyPoint,
		TurningToDropship,
		PreparingToShoot,
		Shooting,
		Dying,
		Dead
	}
	
	/// <summary>
	/// m_ExplosionFrequencyCountdown counts down to the next blast; at zero, the first explosion
	/// happens on the first walking frame.
	/// </summary>
	public float m_ExplosionFrequencyTime = 0.5f,
	             m_ExplosionFrequencyCountdown;
	public float m_ExplosionDistanceAhead = 10.0f,
		         m_ExplosionRadius = 5.0f,
	             m_ExplosionStrength = 5.0f;
	public float m_TurnSpeedWhileInPosition = 0.005f;
	public float m_DamageDelay = 3.3f;

	public WalkerState m_State;
	public Vector3 m_RallyPointPosition;
	public Weapon m_walkerWeapon;
	public FootprintComponent m_Footprint;
	
	/// <summary>
	/// Time since the last Attack, compared against m_DamageDelay.
	/// </summary>
	private float m_DelayTimer;
	private bool m_WaitingToDamage = false;
	
	public string m_DeathAnimName;
	private float m_DeathTime,m_DeathTimer;

	private void OnEnable()
	{
		// Re-enabling resets the state to Ready and the goal to the dropship, and it re-adds the
		// footprint that OnDisable removed.
		LoadWalker();
		if (ObstacleGridManager.m_ObstacleGridManager != null)
            ObstacleGridManager.m_ObstacleGridManager.AddFootprint(m_Footprint);	
	}
	
	private void OnDisable()
	{
		if (ObstacleGridManager.m_ObstacleGridManager != null)
            ObstacleGridManager.m_ObstacleGridManager.RemoveFootprint(m_Footprint);
	}
	
	public void LoadWalker()
	{
		m_MainGoal = m_Dropship;
		m_State = WalkerState.Ready;
	}

	public void Update()
	{
		// Pending damage is handled before the state switch and independently of it. Example: with
		// m_DamageDelay 3.3 and 0.02 s frames, the hit lands about 165 frames after Attack.
		if(m_WaitingToDamage)
		{
			// If the goal has been destroyed in the meantime, the pending hit is dropped.
			if (m_MainGoal == null)
			{
				m_WaitingToDamage = false;
			}
			else
			{
				m_DelayTimer += m_TK.f_deltaTime;
				
				if(m_DelayTimer >= m_DamageDelay)
				{
                    ai_BehaviourCollection ai = m_MainGoal.GetComponent<ai_BehaviourCollection>();
                    if (ai != null)
					    ai.GetAttacked(gameObject, false);
					
                    enemy enemyComponent = m_MainGoal.GetComponent<enemy>();
					if (enemyComponent != null)
					    enemyComponent.TakeHit(gameObject,m_Damage,WeaponTypes.WalkerDeathRay);

					m_DelayTimer = 0;
					m_WaitingToDamage = false;
				} 
			}
		}

		switch(m_State)
		{
		case WalkerState.Loading:
			LoadWalker();
			break;
		
		case WalkerState.Ready:
			break;
		
		case WalkerState.WalkingToRallyPoint:
			UpdateWalkingToRallyPoint();
			break;
		
		case WalkerState.TurningToDropship:
			UpdateTurningToDropship();
			break;
		
		case WalkerState.PreparingToShoot:
			UpdatePreparingToShoot();
			break;
		
		case WalkerState.Shooting:
			UpdateShooting();
			break;

		case WalkerState.Dying:
			UpdateDying();
			break;
		
		case WalkerState.Dead:
			break;
		}
	}

	private void UpdateWalkingToRallyPoint()
	{
		m_ExplosionFrequencyCountdown -= m_TK.f_deltaTime;
		if(m_ExplosionFrequencyCountdown <= 0.0f)
		{
			m_ExplosionFrequencyCountdown = m_ExplosionFrequencyTime;
			SpawnExplosion();
		}
	}
	
	private void UpdateTurningToDropship()
	{
		// Each frame, blends the facing by a fraction of m_TurnSpeedWhileInPosition × deltaTime
		// toward the flat direction to the goal; with 0.005 and a 0.02 s frame, that fraction is
		// 0.0001.
		this.transform.forward = Vector3.Lerp(this.transform.forward, new Vector3( m_MainGoal.transform.position.x - this.transform.position.x,0.0f, m_MainGoal.transform.position.z - this.transform.position.z),m_TurnSpeedWhileInPosition * m_TK.f_deltaTime);
		
		Vector3 forwardRequired = (m_Dropship.transform.position - this.transform.position);
		forwardRequired.y = 0;
		forwardRequired.Normalize();
		
		Vector3 forwardActual = this.transform.forward;
		forwardActual.Normalize();
		
		
		// Facing counts as reached when every component of the two unit vectors differs by at most
		// 0.02; for example, x values of 0.500 and 0.515 pass.
		if(CloseEnough(forwardRequired.x, forwardActual.x) && CloseEnough(forwardRequired.y, forwardActual.y)  && CloseEnough(forwardRequired.z, forwardActual.z) )
			OnStartPreparingToShoot();
	}	
	
	private bool CloseEnough(float num1,float num2)
	{
		return CloseEnough(num1,num2,0.02f);
	}
	
	private bool CloseEnough(float num1,float num2,float range)
	{
		return (Mathf.Abs(num1-num2) <= range);
	}
	
	/// <summary>
	/// PreparingToShoot lasts a single update before it switches to Shooting.
	/// </summary>
	private void UpdatePreparingToShoot()
	{
		OnStartShooting();
	}
	
	private void UpdateShooting()
	{
		// Compares the enum's numeric value with zero; CanAttack here returns MAIN_TARGET only in
		// Shooting, once m_AttackTimer reaches m_AttackCooldown.
		if(CanAttack() > 0)
			Attack(false);
	}
	
	private void UpdateDying()
	{
		m_DeathTimer += m_TK.f_deltaTime;
		if (m_DeathTimer >= m_DeathTime)
		{
			Debug.Log ("Kill!");
			KillWalker();
		}
	}
	
	private void OnStartWalkingToRallyPoint()
	{
		m_UnitLogic.MoveToPosition(m_RallyPointPosition);
		m_UnitLogic.m_Animation.clip = m_UnitLogic.m_Animation["walk"].clip;
		m_UnitLogic.m_Animation.Play();

		m_State = WalkerState.WalkingToRallyPoint;
	}
		
	private void OnStartTurningToDropship()
	{
		// Freezing every position axis and the X and Z rotations leaves the body free to rotate
		// only about Y while it faces the dropship.
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		m_UnitLogic.m_Animation["turning"].wrapMode = WrapMode.ClampForever;
		m_UnitLogic.m_Animation.Play("turning");
		m_UnitLogic.CancelNavigation();
		m_State = WalkerState.TurningToDropship;
	}

	private void OnStartPreparingToShoot()
	{	
		this.transform.LookAt(m_Dropship.transform.position);
		m_UnitLogic.m_Animation["idle1"].wrapMode = WrapMode.ClampForever;
		m_UnitLogic.m_Animation.Play("idle1");
		m_State = WalkerState.PreparingToShoot;
	}
	
	private void OnStartShooting()
	{
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		
		m_State = WalkerState.Shooting;
	}
	
	private void OnStartDying()
	{
		m_UnitLogic.CancelNavigation();
		m_DeathTimer = 0.0f;
		// Without a clip named m_DeathAnimName the death time is zero, so KillWalker runs on the
		// next Dying update.
		if (m_UnitLogic.m_Animation.GetClip(m_DeathAnimName) != null)
		{
			m_UnitLogic.m_Animation.Play(m_DeathAnimName);
			m_DeathTime = m_UnitLogic.m_Animation[m_DeathAnimName].length;
		}
		else
		{
			m_DeathTime = 0.0f;
		}
		m_State = WalkerState.Dying;
	}
	
	private void OnSteeringRequestSucceeded()
	{
		if(m_State == WalkerState.WalkingToRallyPoint)
			OnStartTurningToDropship();
	}
	
	private void KillWalker()
	{
		m_State = WalkerState.Dead;
		gameObject.SetActiveRecursively(false);
		// Deactivating the object first also triggers OnDisable, which removes the footprint
		// before LevelManager is told.
		LevelManager.m_LevelManager.DisableUnit(Util.UnitType.Walker,gameObject);
	}
	
	private void SpawnExplosion()
	{
		// Example: at the origin, facing +z, with the default values, the blast is centred at
		// (0,0,10) with radius 5.
		Vector3 explosionPoint = transform.position + (transform.forward * m_ExplosionDistanceAhead);
		
		Collider[] colliders = Physics.OverlapSphere(explosionPoint,m_ExplosionRadius);
		foreach(Collider col in colliders)
		{
			// Colliders that have already been destroyed compare equal to null and are skipped;
			// the walker's own collider is skipped as well.
			if(!col)
			{
				continue;
			}
			
			if(col.gameObject == this.gameObject)
			{
				continue;
			}
			
			if(col.rigidbody)
			{
				col.rigidbody.AddExplosionForce(m_ExplosionStrength, explosionPoint, m_ExplosionRadius);
			}
		
			DestructibleObject hitObject = col.GetComponent<DestructibleObject>();
			// int.MaxValue damage goes to any destructible not marked Indestructible and to every
			// enemy found other than the walker itself.
			if(hitObject != null && hitObject.m_Type != DestructibleObject.Type.Indestructible)
				hitObject.TakeHit(this.gameObject,int.MaxValue,WeaponTypes.WalkerDeathRay);
			
			enemy e = col.GetComponent<enemy>();
			if (e != null && e.gameObject != this.gameObject)
				e.TakeHit(this.gameObject, int.MaxValue, WeaponTypes.WalkerDeathRay);
			
			
		}
		
	}

	public override void Initialise()
	{
		base.Initialise();
		
		// This callback is what moves the walker from WalkingToRallyPoint to TurningToDropship; it
		// does nothing in other states.
		m_SteeringAgent.AddToSteeringSuccessCallbacks(OnSteeringRequestSucceeded);
	}
	/// <summary>
	/// These targeting hooks return fixed answers, so the walker keeps the dropship goal set in
	/// LoadWalker and never re-targets or re-approaches.
	/// </summary>
	public override bool DecideOnGoal()
	{
		return true;
	}

	public override bool RedesignApproach()
	{
		return true;
	}
	
	public override bool ShouldReApproach()
	{
		return false;
	}
	
	public override bool ShouldReTarget()
	{
		return false;
	}

	public override CanAttackReturn CanAttack()
	{
		if(m_State == WalkerState.Shooting && m_AttackTimer >= m_AttackCooldown)
			return CanAttackReturn.MAIN_TARGET;
		else
			return CanAttackReturn.CANNOT_ATTACK;
	}
	
	public override void Move(bool a_CancelAttack)
	{
		m_Attacking = false;
	}
	
	public override void Attack(bool a_IsAttackingTemp)
	{

		Debug.LogWarning("WALKER IS ATTACKING!!!");

		// Resetting m_AttackTimer makes the next CanAttack wait out the cooldown. The shoot clip
		// plays once, cross-faded over 0.5 s, with idle1 queued after it.
		m_AttackTimer = 0.0f;
		m_UnitLogic.m_Animation["shootWriteable"].wrapMode = WrapMode.Once;
		m_UnitLogic.m_Animation.CrossFade("shootWriteable",0.5f);
		m_UnitLogic.m_Animation.Play("idle1",AnimationPlayMode.Queue);
		
		// The damage flag is set before the weapon check, so the delayed hit in Update still
		// happens when m_walkerWeapon is null.
		m_WaitingToDamage= true;
		m_Attacking = true;
		
		if(m_walkerWeapon == null)
		{
			Debug.LogError("Walker trying to fire & its weapon = null");
			return;
		}
		m_walkerWeapon.InitiateChargeUp(m_MainGoal);	
	}		
	
	public override void Die()
	{
		OnStartDying();
	}
	
	/// <summary>
	/// Empty: incoming attacks get no reaction here.
	/// </summary>
	public override void GetAttacked(GameObject a_Attacker, bool a_WasDropship = false)
	{
	}
	
	public void MoveToPosition(Vector3 position)
	{
		// Calls made outside Ready are ignored, so a walker that is already walking or shooting
		// keeps its rally point.
		if(m_State == WalkerState.Ready)
		{
			m_RallyPointPosition	= position;
			OnStartWalkingToRallyPoint();
		}
	}
}
