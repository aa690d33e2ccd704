/*
 * Steers a unit that always targets the dropship, claims the nearest free cover on its roof, and
 * alternates between shooting from that cover and crouching behind it. The base MakeDecisions runs
 * each cycle. UpdateTimers turns the unit and advances the shot timer, and UpdateBehaviour fires
 * and later applies damage. RedesignApproach claims a cover and walks there, and PursueGoal picks
 * Attack or Move from CanAttack. A crouched unit needs two Attack passes: the first only stands it
 * up, and the next starts the shot. A claimed cover is flagged m_BeingUsed and released on
 * re-approach, cover loss or death.
 */
using UnityEngine;

[AddComponentMenu("AI System 3/Entities/Alien Sniper")]
public class ai_Alien_Sniper : ai_BehaviourCollection 
{
	public enum State
	{
		MOVING,
		IDLE,
		ATTACKING,
		ENTER_CROUCH,
		CROUCH,
		LEAVE_CROUCH
	}

	public SniperManager m_SniperManager;
	public Transform m_RayCastPoint;
	
	/// <summary>
	/// ATTACKING keeps CanAttack from starting another shot until Duck sets ENTER_CROUCH or
	/// Attack's stand-up path sets IDLE.
	/// </summary>
	public State m_State = State.IDLE;

	/// <summary>
	/// Limits the cover search to one roof and is reported to m_SniperManager on death; Die then
	/// sets it to -1.
	/// </summary>
	public int m_RoofIndex;
	
	/// <summary>
	/// m_Ducking holds from idle_to_crouch until Attack stands the unit up; m_Uncrouching then
	/// blocks Duck until the next shot starts.
	/// </summary>
	bool m_Ducking;
	bool m_Uncrouching;

	public float m_ShootDelay;
	public float m_ProjectileSpeed;
	
	/// <summary>
	/// Two timed stages share m_ShotFiredTimer: firing waits m_ShootDelay after the shoot animation
	/// starts, then damage waits the projectile's travel time.
	/// </summary>
	bool m_TryingToFireShot;
	bool m_WaitingToDealDamage;
	float m_ShotFiredTimer;

	public Weapon m_Weapon;
	
	private void Awake()
	{
	}
	
	public override void Initialise ()
	{
		base.Initialise ();

		// Starting at 10 means the first shot is not held back by any cooldown up to 10 seconds;
		// Die restores the same value.
		m_AttackTimer = 10;
	}

	/// <summary>
	/// Returns true only when the goal actually changes, and resets the approach to NONE so
	/// ShouldReApproach calls RedesignApproach in the same pass.
	/// </summary>
	public override bool DecideOnGoal ()
	{
		m_FTarTimer = 0;
		
		if(m_LogActions)
			Debug.Log ("Deciding on Goal!");
		
		m_Attacking = false;
		GameObject tempMainGoal = m_MainGoal;
		
		m_MainGoal = m_Dropship;
		m_TargetType = Target_Type.DROPSHIP;

		if(tempMainGoal != m_MainGoal)
		{
			if(m_LogActions)
				Debug.Log ("Target Changed!");
			m_CurrentApproach = Approach_Type.NONE;

			return true;
		}
		else
			return false;
	}

	public override bool RedesignApproach ()
	{
		m_FAppTimer = 0;
		m_Ducking = false;

		m_CurrentApproach = Approach_Type.NONE;
		m_BehindCover = false;
		m_TempGoalCompleted = false;

		// Frees the previously claimed cover first, so it counts as free again in the search
		// below.
		if(m_TemporaryTarget != null)
		{
			cvr_Cover CoverTemp = m_TemporaryTarget.GetComponent<cvr_Cover>();
			
			if(CoverTemp != null)
				CoverTemp.m_BeingUsed = false;

			m_TemporaryTarget = null;
		}

		cvr_Cover tempCover = null;
		
		tempCover = cvr_CoverManager.m_CoverManager.GetNearestCover (transform.position, 100, true, m_RoofIndex);

		// With no cover returned the approach stays NONE, so the search repeats on every decision
		// pass.
		if(tempCover == null)
		{
			Debug.LogWarning("Roof [" + m_RoofIndex + "] has no more free covers!");
			return false;
		}

		m_TempGoal = true;
		
		m_TempTargetType = Target_Type.COVER;
		m_CurrentApproach = Approach_Type.COVER;
		
		m_TemporaryTarget = tempCover.gameObject;
		// The approach is COVER rather than DIRECT, so the base RedesignApproach sends the unit to
		// this position.
		m_CurrentMoveTarget = tempCover.m_BestPosition;
		
		tempCover.m_BeingUsed = true;
		
		if(m_LogActions)
			Debug.Log ("Redesigned Approach! " + m_CurrentApproach.ToString("f"));
		
		base.RedesignApproach ();

		return true;
	}

	public override CanAttackReturn CanAttack ()
	{
		if(m_TempGoal)
		{
			if(m_TempTargetType == Target_Type.HUMAN)
			{
				if(m_TemporaryTarget == null || m_TemporaryTarget.active == false)
				{
					return CanAttackReturn.CANCEL_ATTACK;
				}
			}
		}
		// CanAttackTemp always returns false here, so a ready shot can only be MAIN_TARGET.
		if(!m_TempGoal)
		{
			if(m_MainGoal == null || m_MainGoal.active == false)
			{
				m_FTarTimer = 999;
				return CanAttackReturn.CANCEL_ATTACK;
			}
		}

		// A shot also needs the shoot animation finished, unless the renderer is off screen, in
		// which case the animation is not checked.
		if (m_AttackTimer >= m_AttackCooldown && m_State != State.ATTACKING)
		{
			if(m_UnitLogic.m_Renderer.isVisible == false || m_UnitLogic.m_Animation.IsPlaying("shoot") == false)
			{
				if(CanAttackTemp() == true)
				{
					return CanAttackReturn.TEMP_TARGET;
				}
				else if(m_CanAttackMain == true)
				{
					return CanAttackReturn.MAIN_TARGET;
				}
			}
		}

		return CanAttackReturn.CANNOT_ATTACK;
	}

	public override bool ShouldReTarget ()
	{
		if(m_MainGoal == null || m_MainGoal.active == false)
		{
			return true;
		}

		return false;
	}

	public override bool ShouldReApproach ()
	{
		return m_CurrentApproach == Approach_Type.NONE;
	}

	public override bool CanAttackTemp()
	{
		return false;
	}

	/// <summary>
	/// Range is measured to the nearest point on the collider bounds when the target is the
	/// dropship; line of sight is always required.
	/// </summary>
	public override bool CanAttackMain ()
	{
		if(m_MainGoal != null)
		{
			if(m_TempGoal == false || m_TempGoalCompleted == true)
			{
				if(IsInAttackRange(m_MainGoal, m_TargetType == Target_Type.DROPSHIP) == true)
				{
					if(RequiresLineOfSight() == false || TargetIsInLoS(m_MainGoal) == true)
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	public override void UpdateTimers ()
	{
		base.UpdateTimers ();

		if(m_WaitingToDealDamage == true || m_TryingToFireShot == true)
		{
			m_ShotFiredTimer += m_TK.f_deltaTime;
		}

		// Turns in the horizontal plane only. A turn speed of 5 at 0.02 s per frame gives a Lerp
		// factor of 0.1, moving the facing 10% of the way each frame; the next line then strips
		// any vertical component.
		if(m_LookingAtTarget == true)
		{
			if(m_MainGoal != null)
			{
				transform.forward = Vector3.Lerp (transform.forward, new Vector3(m_MainGoal.transform.position.x - transform.position.x, 0, m_MainGoal.transform.position.z - transform.position.z), m_SteeringAgent.m_TurnSpeed * m_TK.f_deltaTime);
				transform.forward = new Vector3(transform.forward.x, 0, transform.forward.z);
			}
		}
	}

	public override void UpdateBehaviour ()
	{
		if(m_WaitingToDealDamage == true || m_TryingToFireShot == true)
		{
			if(m_WaitingToDealDamage == true)
			{
				if(m_MainGoal == null)
				{
					m_WaitingToDealDamage = false;
				}
				else if(m_ShotFiredTimer > (m_MainGoal.transform.position - transform.position).magnitude / m_ProjectileSpeed)
				{
					GameObject target = m_MainGoal;
					
					// Lets the target's AI react and applies m_Damage through its enemy component;
					// either component may be absent.
					ai_BehaviourCollection tempAI = target.GetComponent<ai_BehaviourCollection>();
					
					if(tempAI != null)
						tempAI.GetAttacked(gameObject, false);
					
					enemy tempEC = target.GetComponent<enemy>();
					
					if(tempEC != null)
						tempEC.TakeHit(gameObject, m_Damage, WeaponTypes.AlienWaveWeapon);
					
					m_WaitingToDealDamage = false;
					m_ShotFiredTimer = 0;
					
				}
			}
			else if(m_TryingToFireShot == true && m_ShotFiredTimer > m_ShootDelay && m_MainGoal != null)
			{
				m_Weapon.FireWeapon1Individual (UIButton.CONTROL_STATE.DOWN, GetDir());
				
				m_TryingToFireShot = false;
				m_WaitingToDealDamage = true;
				m_ShotFiredTimer = 0;
		   }
		}

		//Cover Checks
		if(m_TempGoal == true)
			if(m_TempTargetType == Target_Type.COVER)
				if(m_TemporaryTarget == null || m_TemporaryTarget.active == false)
				{
					// A destroyed or inactive cover is released if the object still exists, and
					// the unit leaves cover.
					if(m_TemporaryTarget != null)
					{
						cvr_Cover CoverTemp = m_TemporaryTarget.GetComponent<cvr_Cover>();
						
						if(CoverTemp != null)
							CoverTemp.m_BeingUsed = false;
					}
					
					m_BehindCover = false;
					m_FAppTimer = 999;
				}
	}

	public override void Attack(bool a_AttackingTemp)
	{
		// A crouched unit first plays crouch_to_idle and returns without firing. Because the state
		// is now IDLE, the next cycle where CanAttack passes starts the shot.
		if(m_Ducking == true && m_State != State.ATTACKING)
		{
			if(m_UnitLogic.m_Renderer.isVisible == false || m_UnitLogic.m_Animation.IsPlaying("shoot") == false)
			{
				m_SteeringAgent.PlayArbitraryAnimation("crouch_to_idle", true, false, "idle", 0.00001f);
				
				m_State = State.IDLE;
				
				m_Ducking = false;
				
				m_Uncrouching = true;
				
				return;
			}
		}
		
		// Starting a shot resets the cooldown, faces the target, stops navigation and arms the
		// delayed fire handled in UpdateBehaviour.
		if(m_State == State.IDLE || (m_UnitLogic.m_Renderer.isVisible == true && m_UnitLogic.m_Animation.IsPlaying("idle") == true))
		{
			m_Uncrouching = false;
			m_Ducking = false;

			m_AttackTimer = 0;
		
			GameObject target;
			
			if(a_AttackingTemp == true)
			{
				transform.LookAt(m_TemporaryTarget.transform);
				target = m_TemporaryTarget;
			}
			else
			{
				transform.LookAt(m_MainGoal.transform);
				target = m_MainGoal;
			}
		
			if(m_LogActions)
				Debug.Log ("Playing Shoot Anim!");
			
			m_SteeringAgent.PlayArbitraryAnimation("shoot", true, false, string.Empty, 0.2f);
			
			m_State = State.ATTACKING;
			
			m_UnitLogic.CancelNavigation();
			
			m_TryingToFireShot = true;
			m_Attacking = true;
		}
	}

	public override void Move(bool a_CancelAttack)
	{
		if(a_CancelAttack == true)
			m_Attacking = false;
	
		if(m_Attacking == false)
		{
	 		// Arriving while not attacking makes the unit idle and, at a live cover, sets
	 		// m_BehindCover, which Duck requires.
	 		if(m_UnitLogic.CurrentMoveCompleted())
			{
				m_State = State.IDLE;
				
				if(m_TempGoal == true)
				{
					m_TempGoalCompleted = true;
					
					if(m_TempTargetType == Target_Type.COVER)
						if(m_TemporaryTarget != null && m_TemporaryTarget.active == true)
							m_BehindCover = true;
				}
			}
		}
		else
		{
			if(m_TempGoal == true && m_TempGoalCompleted == false && CanAttackTemp() == true)
			{
				m_LookingAtTarget = true;
				
				Duck();
			}
			else
			{
				m_LookingAtTarget = true;
				
				Duck();
			}
		}
	}

	public override void Die ()
	{
		// Reports the roof index before it is cleared below, then frees the claimed cover.
		m_SniperManager.ReportSniperDeath(m_RoofIndex);
		
		if(m_TemporaryTarget != null && m_TempTargetType == Target_Type.COVER)
		{
			m_TemporaryTarget.GetComponent<cvr_Cover>().m_BeingUsed = false;
		}
		
		m_BehindCover = false;

		m_TempGoalCompleted = false;
		m_State = State.IDLE;
		m_FAppTimer = 100;
		m_FTarTimer = 100;
		m_RoofIndex = -1;
		m_Attacking = false;
		m_TempGoal = false;
		m_CurrentApproach = Approach_Type.NONE;
		m_TemporaryTarget = null;
		m_MainGoal = null;
		m_LookingAtTarget = false;
		m_AttackTimer = 10;
	}

	public override void Duck()
	{
		// Crouching needs a reached cover and no crouch or stand-up in progress; the animation
		// flag differs while a shot is still under way.
		if(m_BehindCover == true)
		{
			if(m_Ducking == false && m_Uncrouching == false)
			{
				if(m_LogActions)
					Debug.Log ("Crouch");
			
				if(m_State == State.ATTACKING || (m_UnitLogic.m_Renderer.isVisible == true && m_UnitLogic.m_Animation.IsPlaying("shoot") == true))
				{
					m_SteeringAgent.PlayArbitraryAnimation("idle_to_crouch", false, false, "crouch", 0.2f);
				}
				else
				{
					m_SteeringAgent.PlayArbitraryAnimation("idle_to_crouch", true, false, "crouch", 0.2f);
				}
				
				m_State = State.ENTER_CROUCH;
				
				m_Ducking = true;
			}
		}
	}

	public override void GetAttacked (GameObject a_Attacker, bool a_WasDropship = false)
	{

	}

	/// <summary>
	/// Unnormalised, so its length is the distance to the bounds point; m_MainGoal needs a
	/// collider.
	/// </summary>
	public Vector3 GetDir()
	{
		return m_MainGoal.collider.ClosestPointOnBounds(m_RayCastPoint.position) - m_RayCastPoint.position;
	}

	private bool RequiresLineOfSight()
	{
		return true;
	}

	private bool TargetIsInLoS(GameObject a_Target)
	{
		if(a_Target == null)
			return false;
		
		Vector3 closestPlayerPointHit = a_Target.collider.ClosestPointOnBounds(m_RayCastPoint.position);
		Vector3 dir = closestPlayerPointHit - m_RayCastPoint.position;
		
		Ray shootRay = new Ray(m_RayCastPoint.position, dir.normalized);
		
		if(m_LogActions)
		{
			Debug.DrawLine(m_RayCastPoint.position, closestPlayerPointHit, Color.red);
			Debug.DrawLine(m_RayCastPoint.position, m_RayCastPoint.position + dir * (m_RayCastPoint.position - closestPlayerPointHit).magnitude, Color.blue);
		}
		
		RaycastHit hit = new RaycastHit();

		// The mask is inverted so every layer except these four can be hit. The target counts as
		// visible only when the first hit within twice the attack range is tagged friendlyUnit, so
		// any other collider in between blocks it.
		int layermask = 1 << LayerMask.NameToLayer ("enemyUnits")
						| 1 << LayerMask.NameToLayer ("ground")
						| 1 << LayerMask.NameToLayer ("Ignore Raycast") 
						| 1 << LayerMask.NameToLayer ("footprints");
		layermask = ~layermask;
		
		if(Physics.Raycast(shootRay, out hit, m_AttackRange * 2, layermask) == true)
		{
			if(m_LogActions)
				Debug.Log ("Hit " + hit.collider.name + "!", hit.collider.gameObject);
			
			if(hit.collider.tag == "friendlyUnit")
				return true;
		}
		
		if(m_LogActions)
			Debug.Log ("Target not in LOS!");
		
		return false;
	}
}
