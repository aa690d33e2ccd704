using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("AI System 3/Entities/Alien 1")]
public class ai_Alien_1 : ai_BehaviourCollection 
{
	public enum State
	{
		IDLE,
		WALKING,
		ATTACKING,
		ENTER_DUCK,
		DUCKING,
		LEAVE_DUCK,
		ENTER_PEEK,
		SHOOT_PEEK,
		LEAVE_PEEK
	}
	
	public ai_Alien_1.State m_State = ai_Alien_1.State.IDLE;
	
	//Main Goal Details
	public float m_HumanSeekRange = 0;
	
	public Transform m_RayCastPoint;
	
	private Queue<cvr_Cover> m_CoverPath;
	private bool m_UsingCoverPath = false;
	private cvr_Cover m_CoverRef = null;
	public float m_ForceCoverHealth = 50.0f;
	public float m_DashDistance = 5.0f;
	public float m_CoverFavouring = 1.3f;
	public float m_StrafeDistance = 1.5f;
	
	private bool m_Ducking = false;
	
	[HideInInspector]
	public bool m_HasAttackedFromPeek = false;
	public float m_PeekWaitAfterAttack = 2.0f;
	private float m_PeekWaitTimer = 0;
	
	public string m_SprintAnimation = "";
	
	public float m_SprintSpeedMult = 1.5f;
	public float m_SprintAnimMult = 1;
	private float m_BaseSpeed = 0;
	private float m_BaseAnimSpeed = 0;
	private string m_WalkAnim = "";
	private float m_WalkArrive = 0;
	
	public float m_PeekCoolDown = 6;
	private float m_PeekTimer = 0;
	public float m_PeekFireDelay = 2;
	private float m_PeekFireTimer = 0;
	private bool m_ReturningAfterPeek = false;
	
	//Gun specific crap.
	public float m_ShootDelay = 0;
	public float m_ProjectileSpeed = 0;
	private bool m_TryingToFireShot = false;
	private bool m_WaitingToDealDamage = false;
	private float m_ShotFiredTimer = 0;
	public Weapon m_Weapon = null;
	private bool m_AttackingTemp = false;
	
	//Idle stuff
	private float m_IdleTimer = 0;
	public float m_MaxIdle = 4;
	
	public override void Initialise()
	{
		base.Initialise ();
		
		m_CoverPath = new Queue<cvr_Cover>();
		
		m_BaseSpeed = m_SteeringAgent.m_maxSpeed;
		m_BaseAnimSpeed = m_SteeringAgent.m_walkAnimSpeedModifier;
		m_WalkAnim = m_SteeringAgent.animStringWalk;
		m_WalkArrive = m_SteeringAgent.m_arrivalDistance;
	}
	
	public override bool DecideOnGoal ()
	{
		m_FTarTimer = 0;
		if (m_LogActions) Debug.Log ("Deciding on Goal!");
		m_Attacking = false;
		
		GameObject old = m_MainGoal;
		
		GameObject closestHuman = FindClosestHuman();
		if(closestHuman != null && closestHuman.active)
		{
		// The lookup goes through a child named "Human"; FindChild returns null when that child is
		// absent, and reading .gameObject from it then throws before the null check on the next
		// line is reached.
		closestHuman = closestHuman.transform.FindChild("Human").gameObject;
		if (closestHuman != null)
		{
			//If the dropship is nearby, count it as a "target" so long as there is a human that is closer. If there are no humans closer than
			//the Dropship, then it should attack the ship.
			if(m_TargetType == Target_Type.DROPSHIP && IsInAttackRange(m_Dropship, true))
			{
				// All three distances are squared, so they compare against each other directly.
				// The human is chosen only when it is nearer to this alien than the dropship's
				// closest bound point is, and also nearer to that bound point than the alien is.
				float humanDist = (closestHuman.transform.position - transform.position).sqrMagnitude;
				float shipPointDist = (m_Dropship.collider.ClosestPointOnBounds(transform.position) - transform.position).sqrMagnitude;
				//Check if the target is closer to the alien than it is to the dropship.
				float humanShipDist = (closestHuman.transform.position - m_Dropship.collider.ClosestPointOnBounds(transform.position)).sqrMagnitude;
				
				// Worked example: human at squared distance 16, ship point at 25, human to ship
				// point at 9. Both 16 < 25 and 9 < 25 hold, so the human is targeted. With the
				// human to ship point at 30, the dropship is kept.
				if(humanDist < shipPointDist && humanShipDist < shipPointDist)
				{
					m_MainGoal = closestHuman;
					m_TargetType = Target_Type.HUMAN;
					// Every branch that picks a human calls RegisterBeingTargetted. A new target
					// branch must do the same, or the civilian is never told it is being targeted.
					closestHuman.GetComponent<ai_Civilian>().RegisterBeingTargetted();
				}
				else
				{
					//No humans are nearby, and there's a Dropship available, go for that.
					m_MainGoal = m_Dropship;
					m_TargetType = Target_Type.DROPSHIP;
				}
			}
			else
			{
				m_MainGoal = closestHuman;
				m_TargetType = Target_Type.HUMAN;
				closestHuman.GetComponent<ai_Civilian>().RegisterBeingTargetted();
			}
		}
		else
		{
			//Go for dropship.
			m_MainGoal = m_Dropship;
			m_TargetType = Target_Type.DROPSHIP;
		}
		
		}
		else
		{
			m_MainGoal = m_Dropship;
			m_TargetType = Target_Type.DROPSHIP;
		}
		
		if(m_MainGoal == null)
		{
			//It should never get here.
			m_MainGoal = m_Dropship;
			m_TargetType = Target_Type.DROPSHIP;
		}
		// Both paths return true. The only effect of a target change is resetting the approach to
		// NONE, which makes RedesignApproach rebuild the approach from scratch.
		if(old != m_MainGoal)
		{
			if (m_LogActions) Debug.Log ("Target Changed! " + m_MainGoal.name, old);
			m_CurrentApproach = Approach_Type.NONE;
			return true;
		}
		return true;
	}
	
	public override bool RedesignApproach()
	{
		m_FAppTimer = 0;
		
		//Here, we check if we can peek. If the approach is already set to peek, we have targeted someone, but couldn't hit them
		//The FIRST time this function gets called, we want to attack them, and then we want to run back to the cover we were using.
		if(m_CurrentApproach == Approach_Type.PEEK && !m_ReturningAfterPeek)
		{
			if(m_LogActions) Debug.Log ("[" + m_TK.f_realTime + "] Starting Peek behaviour");
			m_PeekFireTimer = 0;
			m_LookingAtTarget = false;
			m_SteeringAgent.AllowMovement();
			m_UnitLogic.MoveToGameObject(m_MainGoal);
			m_State = State.ENTER_PEEK;
			return true;
		}
		// The full redesign runs for NONE or DIRECT, or when the main target cannot be hit and no
		// peek is running or returning. Every other approach is kept as is.
		if(m_CurrentApproach == Approach_Type.NONE || m_CurrentApproach == Approach_Type.DIRECT || 
			(!m_CanAttackMain && m_CurrentApproach != Approach_Type.PEEK && !m_ReturningAfterPeek))
		{
			if(m_LogActions) Debug.Log ("[" + m_TK.f_realTime + "] State = Walking due to Re-app");
			
			m_State = State.WALKING;
			m_CurrentApproach = Approach_Type.NONE;
			m_Ducking = false;
			m_UsingCoverPath = false;
			
			m_BehindCover = false;
			m_TempGoalCompleted = false;
			
			//Clear Queue.
			while(m_CoverPath.Count > 0)
			{
				m_CoverPath.Peek().m_BeingUsed = false;
				m_CoverPath.Dequeue();
			}
			
			if(m_TemporaryTarget != null) 
			{
				cvr_Cover tcover = m_TemporaryTarget.GetComponent<cvr_Cover>();
				if(tcover != null)
				{
					tcover.m_BeingUsed = false;
				}
				m_TemporaryTarget = null;
			}
			
			// Only enemies whose maximum health is below m_ForceCoverHealth try a chain of covers.
			// Tougher ones skip straight to choosing between a single cover and an open position.
			if(m_EnemyClass.m_MaxHealth < m_ForceCoverHealth)
			{
				//Find Line of cover.
				cvr_Cover[] lineOfCover;
				if(m_TargetType == Target_Type.DROPSHIP)
				{
					lineOfCover = cvr_CoverManager.m_CoverManager.ReturnCoverChain(transform.position,
						m_Dropship.collider.ClosestPointOnBounds(transform.position),
							m_DashDistance, m_AttackRange);
				}
				else
				{
					lineOfCover = cvr_CoverManager.m_CoverManager.ReturnCoverChain(transform.position,
					m_MainGoal.transform.position, m_DashDistance, m_AttackRange);
				}
				if(lineOfCover != null)
				{
					// A chain of one cover is released straight away. Every cover is marked used
					// before it is queued, so both branches must leave m_BeingUsed consistent.
					if(lineOfCover.Length > 1) //If length is 1, there is no point using cover.
					{
						//Enqueue it all, we'll worry about redesigning it later.
						for(int i = 0; i < lineOfCover.Length; i ++)
						{
							lineOfCover[i].m_BeingUsed = true;
							m_CoverPath.Enqueue(lineOfCover[i]);
						}
						for(int i = 1; i < lineOfCover.Length; i++)
						{
							if(m_LogActions) Debug.DrawLine(lineOfCover[i - 1].transform.position, lineOfCover[i].transform.position, 
								Color.green, 3);
						}
						
						//Use the first cover in the queue.
						cvr_Cover current = m_CoverPath.Dequeue();
						
						m_TemporaryTarget = current.gameObject;
						m_TempGoal = true;
						m_TempTargetType = Target_Type.COVER;
						
						m_CurrentMoveTarget = current.m_BestPosition;
						m_CurrentApproach = Approach_Type.COVER;
						m_UsingCoverPath = true;
						
						// Squared distance below 0.5 means within about 0.71 units. The unit is
						// treated as already standing at this cover, so the leg is marked complete
						// at once.
						if((m_CurrentMoveTarget - transform.position).sqrMagnitude < 0.5f)
						{
							m_TempGoalCompleted = true;
						}
					}
					else
					{
						for(int i = 0; i < lineOfCover.Length; i ++)
						{
							lineOfCover[i].m_BeingUsed = false;
						}
					}
				}
			}
			if(!m_UsingCoverPath)
			{
				//If it gets here, it didn't use the cover chain. So find an aggressive position.
				//Check if there is cover to hide behind instead.
				
				//Find Close to my attack range.
				cvr_Cover nearestCoverInRange = null;
				if(m_TargetType == Target_Type.DROPSHIP)
				{
					nearestCoverInRange = cvr_CoverManager.m_CoverManager.GetNearestCoverInRange(transform.position,
						m_Dropship.collider.ClosestPointOnBounds(transform.position), m_AttackRange);
				}
				else
				{
					nearestCoverInRange = cvr_CoverManager.m_CoverManager.GetNearestCoverInRange(transform.position,
					m_MainGoal.transform.position, m_AttackRange);
				}
				
				Vector3 pos = Vector3.zero;
				bool foundPos = false;
				if(m_TargetType == Target_Type.DROPSHIP)
				{
					foundPos = FindPositionNear(m_Dropship.collider.ClosestPointOnBounds(transform.position), ref pos);
				}
				else
				{
					foundPos = FindPositionNear(m_MainGoal.transform.position, ref pos);
				}
				
				// The choice is -1 for cover, 1 for an open position, and 0 when neither was
				// found.
				int choice = 0;
				if(foundPos)
				{
					if(nearestCoverInRange == null)
						choice = 1;
					else if(((pos - transform.position).sqrMagnitude * m_CoverFavouring > 
						(nearestCoverInRange.transform.position - transform.position).sqrMagnitude))
					{
						choice = -1;
					}
					else
						choice = 1;
				}
				else if(nearestCoverInRange != null)
				{
					choice = -1;
				}
				if(choice == 1)
				{
					m_TempGoal = true;
					m_TempTargetType = Target_Type.POSITION;
					m_CurrentApproach = Approach_Type.NEAR_POS;
					m_CurrentMoveTarget = pos;
					m_TemporaryTarget = null;
				}
				else if(choice == -1)
				{
					m_TempGoal = true;
					m_TempTargetType = Target_Type.COVER;
					m_CurrentApproach = Approach_Type.COVER;
					m_TemporaryTarget = nearestCoverInRange.gameObject;
					m_CurrentMoveTarget = nearestCoverInRange.m_BestPosition;
					nearestCoverInRange.m_BeingUsed = true;
					
					if((m_CurrentMoveTarget - transform.position).sqrMagnitude < 0.5f)
					{
						m_BehindCover = true;
						m_TempGoalCompleted = true;
					}
				}
				else if(!m_TempGoalCompleted)
				{
					if(m_CurrentApproach != Approach_Type.NEAR_POS && m_CurrentApproach != Approach_Type.PEEK 
						&& m_CurrentApproach != Approach_Type.COVER)	
					{
						//Find the nearest Cover of the distance of an average shot.
						cvr_Cover nearestCover = cvr_CoverManager.m_CoverManager.GetNearestCover(transform.position,3,false,0);
						if(nearestCover != null)
						{
							m_TempGoal = true;
							m_TempTargetType = Target_Type.COVER;
							m_CurrentApproach = Approach_Type.COVER;
							m_TemporaryTarget = nearestCover.gameObject;
							m_CurrentMoveTarget = nearestCover.m_BestPosition;
							nearestCover.m_BeingUsed = true;
							
							if((m_CurrentMoveTarget - transform.position).sqrMagnitude < 0.5f)
							{
								m_BehindCover = true;
								m_TempGoalCompleted = true;
							}
						}
						else
						{
							if(m_LogActions) Debug.Log ("I have nothing to do!!");
							m_TempGoal = false;
							m_TemporaryTarget = null;
						}
					}
				}
				else
				{
					m_CurrentApproach = Approach_Type.DIRECT;
				}
			}
			
			if(m_LogActions) Debug.Log ("Redesigned Approach! " + m_CurrentApproach);
		}
		else
		{
			if(m_LogActions) Debug.Log ("Continued with approach: " + m_CurrentApproach);
		}
		
		base.RedesignApproach();
		return true;
	}
	
	public override CanAttackReturn CanAttack()
	{
		if(m_TempGoal && m_TempTargetType == Target_Type.HUMAN)
		{
			if(m_TemporaryTarget == null || !m_TemporaryTarget.active)
			{
				return CanAttackReturn.CANCEL_ATTACK;
			}
		}
		
		if(!m_TempGoal)
		{
			if(m_MainGoal == null || !m_MainGoal.active)
			{
				// Setting 999 pushes the timer past any sensible m_ForceReTarget, so
				// ShouldReTarget asks for a new target on the next check.
				m_FTarTimer = 999;
				return CanAttackReturn.CANCEL_ATTACK;
			}
		}
		
		if(m_LogActions) Debug.Log ("Params: " + (m_AttackTimer >= m_AttackCooldown) + ", " + 
			(!(m_ReturningAfterPeek)) + "," + 
			(!(m_State == State.ATTACKING)) + ", " + 
			(!m_UnitLogic.m_Animation.IsPlaying("shoot")));
		
		// An attack is allowed only when the cooldown has elapsed, the unit is not running back
		// from a peek or already attacking, and no shoot animation is playing. The animation test
		// is skipped while the renderer is off screen, so hidden units are not blocked by it.
		// During a peek, m_PeekFireDelay must also have passed since the peek began.
		if(
			m_AttackTimer >= m_AttackCooldown &&
			!m_ReturningAfterPeek &&
			m_State != State.ATTACKING &&
			(!m_UnitLogic.m_Renderer.isVisible || !m_UnitLogic.m_Animation.IsPlaying("shoot")) &&
			( m_CurrentApproach != Approach_Type.PEEK || m_PeekFireTimer >= m_PeekFireDelay)) //Make sure I'm not currently shooting!
		{
			// A temporary human target takes priority over the main goal.
			if (CanAttackTemp()) {
				return CanAttackReturn.TEMP_TARGET;
			}
			if (m_CanAttackMain) {
				return CanAttackReturn.MAIN_TARGET;
			}
		}
		return CanAttackReturn.CANNOT_ATTACK;
	}
	
	public override bool ShouldReTarget ()
	{
		// The same idle timeout also appears in ShouldReApproach, and both clear the peek flags.
		// Whichever check runs first resets them.
		if(m_State == State.IDLE && m_IdleTimer >= m_MaxIdle)
		{
			m_ReturningAfterPeek = false;
			m_HasAttackedFromPeek = false;
			return true;
		}
		if(m_Attacking) //Keep watching and waiting.
		{
			if(!IsInAttackRange(m_MainGoal, m_TargetType == Target_Type.DROPSHIP)) //If we're attacking, check if we still can.
				return true;
		}
		
		if(m_FTarTimer >= m_ForceReTarget)
		{
			return true;
		}
		
		if(m_TempGoal && m_CurrentApproach != Approach_Type.NEAR_POS)
		{
			if(m_TemporaryTarget == null || !m_TemporaryTarget.active)
				return true;
		}
		
		if(m_MainGoal == null || !m_MainGoal.active)
			return true;
		
		return false;
	}
	public override bool ShouldReApproach()
	{
		if(m_State == State.IDLE && m_IdleTimer >= m_MaxIdle)
		{
			m_ReturningAfterPeek = false;
			m_HasAttackedFromPeek = false;
			return true;
		}
		
		//Don't redesign if we're attacking. Will just cause weirdness.
		if(m_State == State.ATTACKING || (m_UnitLogic.m_Renderer.isVisible && m_UnitLogic.m_Animation.IsPlaying("shoot"))) 
			return false;
		
		//Redesign based on mode.
		//If we're just walking directly to the target, always redesign.
		if(m_CurrentApproach == Approach_Type.DIRECT)
			return true;
		
		//If the target's changed, redesign. ALWAYS, period.
		if(m_TargetChanged) 
		{
			if(m_LogActions) Debug.Log ("Target Changed");
			return true;
		}
		
		//If there's a peek, the Re-app Timer will redesign as normal. If '!m_CanAttack' is false, it redesigns
		//this will force it to as soon as it can't attack its selected target.
		//but we need to make sure it has finished peeking.
		if(m_CurrentApproach == Approach_Type.PEEK && m_FAppTimer >= m_ForceReApproach)
		{
			if(m_LogActions) Debug.Log ("[" + m_TK.f_realTime + "] Peeking, and Re-app Timer.");
			return true;
		}
		
		if(m_Attacking) 
		{
			if(m_MainGoal != null && m_MainGoal.active)
				return false;
		}
		
		if(m_TempGoal)
		{
			//As long as it hasn't finished reaching its target
			if(!m_TempGoalCompleted)
				return false;
			
			//If it's waiting behind cover, it should only redesign if it cant attack, or the re app timer
			//has gone off.
			if(m_BehindCover && m_CanAttackMain)
				return false;
		}
		
		if(m_FAppTimer >= m_ForceReApproach)
		{
			if(m_LogActions) Debug.Log ("Re-app Timer.");
			return true;
		}
		
		
		return false;
	}
	
	public override bool CanAttackTemp ()
	{
		// Only a human temporary target still being approached counts here. Cover or position
		// targets never make this true.
		if(m_TemporaryTarget != null && m_TempTargetType == Target_Type.HUMAN && m_TempGoal && !m_TempGoalCompleted && IsInAttackRange(m_TemporaryTarget, m_TempTargetType == Target_Type.DROPSHIP))
		{
			//Now check for LoS if required.
			if(!RequiresLineOfSight() || TargetIsInLoS(m_TemporaryTarget))
			{
				return true;
			}
		}
		return false;
	}
	public override bool CanAttackMain ()
	{
		// The main goal is considered only once no temporary goal is pending, or while peeking,
		// when the unit deliberately leaves its cover goal unfinished.
		if(m_MainGoal != null && (!m_TempGoal || m_TempGoalCompleted || m_CurrentApproach == Approach_Type.PEEK) && IsInAttackRange(m_MainGoal, m_TargetType == Target_Type.DROPSHIP))
		{
			//Now check for LoS if required.
			if(!RequiresLineOfSight() || TargetIsInLoS(m_MainGoal))
			{
				return true;
			}
		}
		return false;
	}
	
	public override void UpdateTimers ()
	{
		base.UpdateTimers ();
		
		m_PeekTimer += m_TK.f_deltaTime;
		// This timer is zeroed when a peek starts in RedesignApproach, so it measures time since
		// the peek began. CanAttack compares it against m_PeekFireDelay.
		m_PeekFireTimer += m_TK.f_deltaTime;
		
		if(m_State == State.IDLE)
			m_IdleTimer += m_TK.f_deltaTime;
		else
			m_IdleTimer = 0;
		
		if(m_HasAttackedFromPeek)
		{
			m_PeekWaitTimer += m_TK.f_deltaTime;
		}
		
		if(m_WaitingToDealDamage || m_TryingToFireShot)
		{
			m_ShotFiredTimer += m_TK.f_deltaTime;
		}
		
		if(m_LookingAtTarget)
		{
			if(m_MainGoal == null)
			{
				Debug.LogError("Main goal is null!", gameObject);
				return;
			}
			if(m_SteeringAgent == null)
			{
				Debug.LogError("Steering agent is null!", gameObject);
				return;
			}
			// Turning is flattened to the XZ plane and eased by turn speed times delta time.
			// Values of 1 or more snap the facing in a single frame.
			transform.forward = Vector3.Lerp(transform.forward, new Vector3((m_MainGoal.transform.position).x - transform.position.x, 0,
				((m_MainGoal.transform.position).z - transform.position.z)), m_SteeringAgent.m_TurnSpeed * m_TK.f_deltaTime);
		}
	}
	
	public override void UpdateBehaviour ()
	{
		if(m_CurrentApproach == Approach_Type.PEEK && m_State == State.ENTER_PEEK && !m_ReturningAfterPeek)
		{
			// During a peek, the unit fires at once whenever the dropship is within 15 units and
			// the cooldown is ready, without waiting for the usual decision cycle.
			if ((m_Dropship.transform.position - transform.position).magnitude <= 15 && m_AttackTimer >= m_AttackCooldown)
			{
				Debug.Log("DERPTACULAR GOOD CHUM!");
				Attack(false);
			}	
		}
		
		//Waiting to deal damage to enemy if they are moving etc.
		if(m_WaitingToDealDamage || m_TryingToFireShot)
		{
			// Shooting happens in two phases: wait m_ShootDelay for the aim, then fire. After
			// that, wait the projectile's travel time before damage is applied.
			if(m_TryingToFireShot)
			{
				//Waiting for aim.
				if(m_ShotFiredTimer >= m_ShootDelay && m_MainGoal != null)
				{
					m_Weapon.FireWeapon1Individual(UIButton.CONTROL_STATE.DIR_FORWARD, GetDir());
					if(m_CurrentApproach == Approach_Type.PEEK)
					{
						m_HasAttackedFromPeek = true;
					}
					m_TryingToFireShot = false;
					m_WaitingToDealDamage = true;
					m_ShotFiredTimer = 0;
				}
			}
			else if(m_WaitingToDealDamage)
			{
				//Waiting for damage.
				if(m_MainGoal == null)
				{
					m_WaitingToDealDamage = false;
				}
				else if(m_ShotFiredTimer >= (m_MainGoal.transform.position - transform.position).magnitude/m_ProjectileSpeed)
				{
					//Find target.
					GameObject target;
					if(m_AttackingTemp)
						target = m_TemporaryTarget;
					else
						target = m_MainGoal;
					
					//Deal damage to the object.
					ai_BehaviourCollection execute = target.GetComponent<ai_BehaviourCollection>();
					
					if(execute != null)
					{
						execute.GetAttacked(gameObject, false);
					}
					
					enemy ene = target.GetComponent<enemy>();
					if(ene != null)
					{
						ene.TakeHit(gameObject, m_Damage, WeaponTypes.AlienWaveWeapon);
					}
					
					//Restart Idle Cycle
					m_State = State.IDLE;
					
					m_WaitingToDealDamage = false;
					m_ShotFiredTimer = 0;
				}
			}
		}
		
		if(m_TempGoal && m_TempTargetType == Target_Type.COVER)
		{
			if(m_TemporaryTarget == null || !m_TemporaryTarget.active)
			{
				// If the cover has moved while the unit returned from a peek, it is released here.
				// Either way the redesign is forced by setting the timer to 999.
				if(m_TemporaryTarget != null) //For some reason, we are walking around a still-existing cover target, which is buggy right now.
				{
					cvr_Cover cc = m_TemporaryTarget.GetComponent<cvr_Cover>();
					
					if(cc != null && m_ReturningAfterPeek && cc.m_BestPosition != m_CurrentMoveTarget)
					{
						if (m_LogActions) Debug.Log ("Cover has shifted. " + m_CurrentApproach + ", " + m_ReturningAfterPeek);
						cc.m_BeingUsed = false;
					}
				}
				
				m_BehindCover = false;
				m_ReturningAfterPeek = false;
				m_FAppTimer = 999; //Force a Re-app.
			}
		}
	}
	
	public override void Attack(bool a_AttackingTemp)
	{
		// Attacks start only from IDLE, WALKING or ENTER_PEEK. A repeated call while ATTACKING or
		// SHOOT_PEEK does nothing.
		if(m_State == State.IDLE || m_State == State.WALKING || m_State == State.ENTER_PEEK)
		{
			m_AttackTimer = 0;
			m_Ducking = false;
			m_AttackingTemp = a_AttackingTemp;
			
			GameObject target;

			if(a_AttackingTemp)
			{
				transform.LookAt(m_TemporaryTarget.transform);
				target = m_TemporaryTarget;
			}
			else
			{
				transform.LookAt(m_MainGoal.transform);
				target = m_MainGoal;
			}
			
			//Attack Enemy.
			if(m_LogActions) Debug.Log ("[" + m_TK.f_realTime + "] Playing Shoot Anim!");
			
			m_SteeringAgent.PlayArbitraryAnimation("shoot", true, true, "idle", 0.1f);
			m_TryingToFireShot = true;
			m_UnitLogic.CancelNavigation();
			if(m_CurrentApproach == Approach_Type.PEEK)
			{
				m_State = State.SHOOT_PEEK;
			}
			else
			{
				m_State = State.ATTACKING;
			}
			
			m_Attacking = true;
		}
	}
	public override void Move(bool a_CancelAttack)
	{
		if(a_CancelAttack)
		{
			m_Attacking = false;
			m_State = State.WALKING;
			Debug.Log ("[" + m_TK.f_realTime + "] Cancelling Attack!");
		}

		if(!m_Attacking)
		{
			// After a peek shot, the unit waits m_PeekWaitAfterAttack and then runs back to the
			// stored cover position, setting the approach back to COVER.
			if(m_CurrentApproach == Approach_Type.PEEK && m_HasAttackedFromPeek && m_State != State.ATTACKING &&
				(!m_UnitLogic.m_Renderer.isVisible || !m_UnitLogic.m_Animation.IsPlaying("shoot")))
			{
				if(m_PeekWaitAfterAttack <= m_PeekWaitTimer)
				{
					if(m_LogActions) Debug.Log ("[" + m_TK.f_realTime + "] Had my fun, now I'm going back to cover");
					
					//Waited a bit, now it should run back to cover.
					m_ReturningAfterPeek = true;
					m_SteeringAgent.AllowMovement();
					
					m_UnitLogic.MoveToPosition(m_CurrentMoveTarget);
					
					m_CurrentApproach = Approach_Type.COVER;
					
					m_Attacking = false;
					m_HasAttackedFromPeek = false;
					m_State = State.LEAVE_PEEK;
					m_PeekWaitTimer = 0;
					m_TempGoal = true;
				}
			}
		
			//Not Attacking
			if(m_UnitLogic.CurrentMoveCompleted())
			{
				//We've finished the move - go shoot.
				m_State = State.IDLE;
				if(m_LogActions) Debug.Log ("[" + m_TK.f_realTime + "] Setting state back to IDLE.");
				
				if(m_TempGoal)
				{
					if(m_UsingCoverPath)
					{
						// Moving to the next cover releases the one just reached. The last cover
						// in the chain stays claimed and becomes the cover the unit holds.
						if(m_CoverPath.Count > 0)
						{
							m_TemporaryTarget.GetComponent<cvr_Cover>().m_BeingUsed = false;
							//Path still exists
							cvr_Cover current = m_CoverPath.Dequeue();
							
							m_TemporaryTarget = current.gameObject;
							
							m_CurrentMoveTarget = current.m_BestPosition;
						}
						else
						{
							m_TempGoalCompleted = true;
							m_BehindCover = true;
							m_UsingCoverPath = false;
						}
					}
					else
					{
						//We're not heading to our main goal (but are instead moving to a cover/position), and have reached our
						//destination. Now should be the time to attack.
						//Try to Duck... Or Peek
						//If true, we've arrived back to our cover! DUCK.
						if(m_ReturningAfterPeek)
						{
							m_BehindCover = true;
							m_ReturningAfterPeek = false;
							if(m_LogActions) Debug.Log ("[" + m_TK.f_realTime + "] Returned after peek - should duck.");
							
							// The sprint settings applied by TargetIsInLoS are undone only when
							// the sprint animation is still active, so the saved walk settings are
							// restored only once.
							if(m_SteeringAgent.animStringWalk == m_SprintAnimation)
							{
								m_SteeringAgent.m_maxSpeed = m_BaseSpeed;
								m_SteeringAgent.m_walkAnimSpeedModifier = m_BaseAnimSpeed;
								m_SteeringAgent.animStringWalk = m_WalkAnim;
								m_SteeringAgent.m_arrivalDistance = m_WalkArrive;
							}
							
							//This means the target has moved.
							if(m_TempGoal && !m_TempGoalCompleted && CanAttackTemp())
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
						
						m_TempGoalCompleted = true;
						if(m_TempTargetType == Target_Type.COVER && m_TemporaryTarget != null && m_TemporaryTarget.active)
						{
							m_BehindCover = true;
						}
					}
				}
				else
				{
					//It's stopped at the main target, so at this point it might not even be in range of it, but LoS is guarenteed.
					//In this case, if it CANT attack it should retreat.
					if(!m_CanAttackMain)
					{
						//Should force enter Idle phase and require a Re-target.
						m_FAppTimer = 99;
						m_FTarTimer = 99;
					}
				}
			}
		}
		else if(m_CurrentApproach == Approach_Type.PEEK && m_State == State.SHOOT_PEEK)
		{
			//Attacking
			if(m_HasAttackedFromPeek && m_State != State.ATTACKING && 
				(!m_UnitLogic.m_Renderer.isVisible || !m_UnitLogic.m_Animation.IsPlaying("shoot")))
			{
				
				if(m_LogActions) Debug.Log ("[" + m_TK.f_realTime + "] Had my fun, now I'm going back to cover");
				
				//We've attacked - return to cover.
				m_ReturningAfterPeek = true;
				m_SteeringAgent.AllowMovement();
				
				m_UnitLogic.MoveToPosition(m_CurrentMoveTarget);
				
				m_CurrentApproach = Approach_Type.COVER;
				
				m_Attacking = false;
				m_HasAttackedFromPeek = false;
				m_TempGoal = true;
			}
		}
		else //If we're going to attack
		{
			//We've arrived at where we were headed - do a last line of sight check (cause it's cheap!)
			//And if that's still good, attack.
			if(m_TempGoal && !m_TempGoalCompleted && CanAttackTemp())
			{
				m_LookingAtTarget = true;
				Duck();
			}
			else
			{
				//OTHERWISE, attack the target.
				m_LookingAtTarget = true;
				Duck();
			}
		}
	}
	public override void Die ()
	{
		if(m_TemporaryTarget != null && m_TempTargetType == Target_Type.COVER)
		{
			m_TemporaryTarget.GetComponent<cvr_Cover>().m_BeingUsed = false;
		}
		ClearCoverPath();
		
		// The base movement values captured in Initialise are restored unconditionally, in case
		// the unit dies while sprinting during a peek.
		m_SteeringAgent.m_maxSpeed = m_BaseSpeed;
		m_SteeringAgent.m_walkAnimSpeedModifier = m_BaseAnimSpeed;
		m_SteeringAgent.animStringWalk = m_WalkAnim;
		m_SteeringAgent.m_arrivalDistance = m_WalkArrive;
		
		m_State = State.IDLE;
	}
	public override void Duck()
	{
		if(m_BehindCover)
		{
			m_State = State.IDLE;
			if(m_LogActions) Debug.Log ("Ducking");
			
			m_Ducking = true;
		}
	}
	
	public override void GetAttacked (GameObject a_Attacker, bool a_WasDropship = false)
	{
		//Do nothing - this thing doesn't need cover shields/etc.
	}
	
	#region Projectile Code
	
	//Copied out cause I couldn't work out how to make nice inheritance here and there!
	
	public Vector3 GetDir()
	{
		return m_MainGoal.collider.ClosestPointOnBounds(m_RayCastPoint.position) - m_RayCastPoint.position;
	}
	
	#endregion
	
	#region Enemy Specific Stuff - Borrowed from Original Alien.
	
	private bool RequiresLineOfSight()
	{
		return true;
	}
	private bool TargetIsInLoS(GameObject a_Target)
	{
		//Cast a ray of length attackrange + some Tolerance to see if the person actually got hit or not.
		//We assume the target is not null, and that it is in range!
		if(a_Target == null) 
		{
			return false;
		}
		
		//Determine Direction.
		Vector3 targetPos = a_Target.collider.ClosestPointOnBounds(m_RayCastPoint.position);
		Vector3 dir = targetPos - m_RayCastPoint.position;
		
		Ray ray = new Ray(m_RayCastPoint.position, dir.normalized);
		
		if (m_LogActions){
			Debug.DrawLine(m_RayCastPoint.position, targetPos, Color.red);
			// This line is debug drawing only. dir is not normalised here, so its drawn length is
			// the squared distance.
			Debug.DrawLine(m_RayCastPoint.position, m_RayCastPoint.position + dir*(m_RayCastPoint.position - targetPos).magnitude, Color.blue);
		}
		
		RaycastHit info = new RaycastHit();
		
		//Use a layermask weird like this just to make sure it can hit everything except for these objects.
		int layerMask = 1 << LayerMask.NameToLayer("dropship") | 
			1 << LayerMask.NameToLayer("enemyUnits") | 
			1 << LayerMask.NameToLayer("ground") |
			1 << LayerMask.NameToLayer("Ignore Raycast")
			| 1 << LayerMask.NameToLayer("footprints");
		layerMask = ~layerMask;
		
		// The ray reaches twice m_AttackRange, so targets just past range can still register as
		// visible.
		if(Physics.Raycast(ray, out info, m_AttackRange * 2, layerMask) && 
			info.collider.tag == "friendlyUnit")
		{
			return true;
		}
		else
		{
			//Cannot see the target - check if we are behind cover. If so, peek.
			if(m_BehindCover)
			{
				//Check if I can peek, yet?
				if(m_PeekTimer >= m_PeekCoolDown)
				{
					if(m_LogActions) Debug.Log ("Need to Peek!");
					
					m_PeekTimer = 0;
					m_CurrentApproach = Approach_Type.PEEK;
					
					m_SteeringAgent.m_maxSpeed = m_BaseSpeed * m_SprintSpeedMult;
					m_SteeringAgent.m_walkAnimSpeedModifier = m_BaseAnimSpeed * m_SprintAnimMult;
					m_SteeringAgent.animStringWalk = m_SprintAnimation;
					// The arrival distance grows with the sprint multiplier so that faster
					// movement does not overshoot the stop point.
					m_SteeringAgent.m_arrivalDistance = m_WalkArrive * m_SprintSpeedMult;
					
					m_Ducking = false;
					m_FAppTimer = 999; //Force a Re-app.
				}
			}
			else
			{
				//Should check to see if there is a nearby cover?
				//Handled in Redesign.
			}
		}
		return false;
	}

	#endregion
	
	#region Pathfinding Code - Borrowed From Original Alien
	
	private GameObject FindClosestHuman()
	{
		GameObject closestHuman = null;

		float closestSqrDist = float.MaxValue;
		
		List<GameObject> humans = LevelManager.m_LevelManager.GetAllSpawnedHumans();
			
		//Iterate through the spawned humans to find their parent object.
		foreach(GameObject go in humans)
		{
			Vector3 calc = go.transform.position - transform.position;
			//Get rid of any height.
			calc = new Vector3(calc.x, 0, calc.z);
			
			float sqDist = calc.sqrMagnitude;
			
			// Humans are searched in a flat radius of m_HumanSeekRange. With the default of 0,
			// only a human at exactly the same spot qualifies.
			if(sqDist <= m_HumanSeekRange * m_HumanSeekRange)
			{
				Vector3 forward = new Vector3(transform.forward.x, 0, transform.forward.z);
				// The view cone spans less than 100 degrees either side of facing, 200 degrees in
				// total, measured on the XZ plane.
				if(Vector3.Angle(forward,calc) < 100)
				{
					if(sqDist < closestSqrDist)
					{
						closestHuman = go;
						closestSqrDist = sqDist;
					}
				}
			}
		}
		return closestHuman;
	}
	
	private bool FindPositionNear(Vector3 a_Position, ref Vector3 a_NewPosition)
	{
		//Find if we are close enough to the object.
		Vector3 calc = (transform.position - a_Position);
		
		// No scatter position is produced when the unit is already within attack range. The caller
		// then falls back to cover or idles.
		if(calc.sqrMagnitude > m_AttackRange * m_AttackRange)
		{
			//We're too far away! So we want to get closer.
			//The new pathing needs to scatter the unit around, so let's start doing it!
			Vector3[] scatters = CreateScatterChecks(a_Position);
			if(scatters.Length == 0)
			{
				return false;
			}
			a_NewPosition = scatters[UnityEngine.Random.Range(0, scatters.Length)];
			return true;
		}
		else
		{
			//DOes not need to path - within range!
			return false;
		}
	}
	
	private Vector3[] CreateScatterChecks(Vector3 a_Position)
	{
		//Create some random scattered checks. Durr, check to see if we actually need to path. Should be done
		//elsewhere.
		List<Vector3> points = new List<Vector3>();
		
		//Using basic sine wave. Odd lengths only because I'm cheap and lazy - and the even lengths would just repeat weird
		//shit anyway.
		//FIND DIRECTION TO GO
		Vector3 direction = (transform.position - a_Position).normalized;
		
		// The perpendicular of the direction in XZ is used for sideways offsets. If the unit
		// stands exactly on the target, the direction is zero and every point collapses onto the
		// target.
		Vector3 sideVector = new Vector3(-direction.z, 0, direction.x).normalized;
		
		//First row - pushed to centre.
		points.Add(a_Position + direction * (m_AttackRange * 0.75f));
		
		points.Add(points[0] + (sideVector * m_AttackRange * 0.3f));
		points.Add(points[0] - (sideVector * m_AttackRange * 0.3f));
		
		
		//Second - middle.
		points.Add(a_Position + direction * (m_AttackRange * 0.85f));
		points.Add(points[3] + (sideVector * m_AttackRange * 0.15f));
		points.Add(points[3] - (sideVector * m_AttackRange * 0.15f));
		
		//Third - furthest out.
		points.Add(a_Position + direction * (m_AttackRange * 0.65f));
		points.Add(points[6] + (sideVector * m_AttackRange * 0.45f));
		points.Add(points[6] - (sideVector * m_AttackRange * 0.45f));
		
		//Last one - to be 10, so pathfinding doesn't crash.
		points.Add(a_Position + direction * (m_AttackRange * 0.95f));
		
		List<int> removeList = new List<int>();
		
		//Check for blockages.
		for(int i = 0; i < points.Count; i ++)
		{
			if(m_UnitLogic.IsPositionBlocked(points[i]))
			{
				//We're going to remove this one from the list because it is blocked - since we've generated the specific points ourselves,
				//we're not going to get any weird intersecting issues that might occur with a massive grid - so things are much simpler here.
				removeList.Add(i);
			}
			else
			{
				//For debug purposes, for now. Diaplay debug lines meaning it could connect to those positions.
				Debug.DrawLine(points[i], a_Position, Color.red, 2.0f);
			}
		}
		//Simplest way is to just remove them in reverse order, so the index doesn't become meaningless.
		for(int i = removeList.Count - 1; i > -1 ; i --)
		{
			points.RemoveAt(removeList[i]);
		}
		
		return points.ToArray();
	}
	
	private void ClearCoverPath()
	{
		// Every queued cover is released before the queue is emptied, matching the manual release
		// loop in RedesignApproach.
		foreach(cvr_Cover cover in m_CoverPath)
		{
			cover.m_BeingUsed = false;
		}
		
		m_CoverPath.Clear();
	}
	
	#endregion
}
