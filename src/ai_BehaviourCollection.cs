/*
 * Holds the state shared by all unit AIs: a main goal, an optional temporary target, an approach
 * kind, and timers that count up each tick. Derived classes override the decision and action
 * hooks, and MakeDecisions calls them in a fixed order. After timers and behaviour update, the
 * unit may retarget and re-approach, then attacks or moves. SetRelationship must run before
 * Initialise, which reads m_UnitLogic.
 */
using UnityEngine;

/// <summary>
/// Abstract behaviour collection. Derived classes of this define complex behaviours that are used as the action brain
/// of certain AI enemies.
/// </summary>
[RequireComponent(typeof(enemy))]
[RequireComponent(typeof(ai_UnitLogic))]
[AddComponentMenu("AI System 3/Base/Abstract Behaviour")]
public abstract class ai_BehaviourCollection : MonoBehaviour 
{
	public enum Approach_Type
	{
		NONE,
		DIRECT,
		COVER,
		NEAR_POS,
		COMPLEX_APPROACH,
		PEEK
	}
	/// <summary>
	/// The values are chosen so that PursueGoal can split them by sign: a negative value moves,
	/// zero or above attacks.
	/// </summary>
	public enum CanAttackReturn
	{
		CANCEL_ATTACK = -2,
		CANNOT_ATTACK = -1,
		TEMP_TARGET = 0,
		MAIN_TARGET = 1
	}
	public enum Target_Type
	{
		HUMAN,
		ENEMY,
		DROPSHIP,
		COVER,
		POSITION
	}
	
	public GameObject m_Dropship = null;

	protected ai_UnitLogic m_UnitLogic;
	
	protected enemy m_EnemyClass;

	protected GameObject m_MainGoal;
	
	public Target_Type m_TargetType;
	
	protected GameObject m_TemporaryTarget;
	public Target_Type m_TempTargetType;
	
	protected Vector3 m_CurrentMoveTarget;

	public Approach_Type m_CurrentApproach;
	
	public bool m_TempGoal;
	
	protected bool m_TargetChanged;
	protected bool m_ApproachChanged;
	public bool m_TempGoalCompleted;

	public float m_ForceReApproach = 3.0f;
	public float m_ForceReTarget = 3.0f;
	
	protected float m_FAppTimer;
	protected float m_FTarTimer;
	
	public float m_ForwardFavour;
	public float m_SeekNodeDistance;
	
	/// <summary>
	/// Created in Initialise, so they are null before it runs.
	/// </summary>
	protected System.Collections.Generic.List<GameObject> m_SeekTargets;
	protected System.Collections.Generic.List<GameObject> m_AvoidTargets;
	
	public bool m_Attacking;
	protected float m_AttackTimer;
	public float m_AttackCooldown = 1.0f;
	
	public float m_AttackRange;
	
	public bool m_BehindCover;
	
	public int m_Damage;

	public bool m_CanAttackWhileMoving = false;

	public bool m_LogActions;
	
	protected SteeringAgentComponent m_SteeringAgent;

	public bool m_LookingAtTarget;

	protected bool m_CanAttackMain;

	protected scrTimeKeeper m_TK;

	public bool m_UnitPaused;
	
	/// <summary>
	/// Sets up behaviour collection and local components
	/// </summary>
	public void SetRelationship(GameObject a_Unit)
	{
		m_UnitLogic = a_Unit.GetComponent<ai_UnitLogic>();
		m_EnemyClass = a_Unit.GetComponent<enemy>();
	}

	/// <summary>
	/// Initialise this instance.
	/// </summary>
	public virtual void Initialise()
	{
		m_TK = LevelManager.m_LevelManager.m_TimeKeeper;

		m_SteeringAgent = m_UnitLogic.gameObject.GetComponentInChildren<SteeringAgentComponent>();

		m_SeekTargets = new System.Collections.Generic.List<GameObject>();
		m_AvoidTargets = new System.Collections.Generic.List<GameObject>();
	}
	
	public void MakeDecisions()
	{
		// The order matters: m_CanAttackMain is refreshed before CanAttack reads it, and a goal
		// chosen by DecideOnGoal is already set when RedesignApproach uses it in the same pass.
		if(m_UnitPaused == false)
		{
			UpdateTimers();

			UpdateBehaviour ();
			
			m_CanAttackMain = this.CanAttackMain();
			
			// The changed flags stay true only until LateUpdate clears them at the end of the
			// frame.
			if(this.ShouldReTarget() == true)
				m_TargetChanged = this.DecideOnGoal();
			
			if(this.ShouldReApproach() == true)			
				m_ApproachChanged = this.RedesignApproach();
			
			this.PursueGoal();
		}
	}

	public virtual void UpdateBehaviour ()
	{
	}

	public virtual void UpdateTimers()
	{
		m_FAppTimer += m_TK.f_deltaTime;
		m_FTarTimer += m_TK.f_deltaTime;
		m_AttackTimer += m_TK.f_deltaTime;
	}

	protected virtual void LateUpdate()
	{
		m_TargetChanged = false;
		m_ApproachChanged = false;
	}

	/// <summary>
	/// Decides upon a new goal for the AI, whether the current goal has completed, or a new goal has become available.
	/// </summary>
	public virtual bool DecideOnGoal()
	{
		return false;
	}
	
	/// <summary>
	/// Determines how the AI should approach its goal, be it direct movement, around specific locations or
	/// through utilising specific behaviours. (switch action)
	/// </summary>
	public virtual bool RedesignApproach()
	{
		// NONE starts no movement and returns false. DIRECT follows the temporary target or main
		// goal object. Any other approach walks to m_CurrentMoveTarget, which derived classes set
		// before calling this.
		if(m_CurrentApproach != Approach_Type.NONE)
		{
			if(m_CurrentApproach != Approach_Type.DIRECT)
			{
				m_LookingAtTarget = false;
				m_SteeringAgent.AllowMovement();
				
				m_UnitLogic.MoveToPosition(m_CurrentMoveTarget);
			}
			else
			{
				if(m_TempGoal == true)
				{
					m_LookingAtTarget = false;
					m_SteeringAgent.AllowMovement();
					
					m_UnitLogic.MoveToGameObject(m_TemporaryTarget);
				}
				else
				{
					m_LookingAtTarget = false;
					m_SteeringAgent.AllowMovement();
					
					m_UnitLogic.MoveToGameObject(m_MainGoal);
				}
			}

			return true;
		}
		
		return false;
	}

	public void PursueGoal()
	{
		CanAttackReturn attackReturn = CanAttack ();
		
		if(m_LogActions)
			Debug.Log ("[" + m_TK.f_realTime + "] Can Attack Return: " + attackReturn.ToString());

		// TEMP_TARGET (0) and MAIN_TARGET (1) attack, and moving too is allowed only when
		// m_CanAttackWhileMoving is set. CANNOT_ATTACK (-1) just moves, while CANCEL_ATTACK (-2)
		// also clears the attacking flag.
		if(attackReturn >= 0)
		{
			Attack(attackReturn == CanAttackReturn.TEMP_TARGET);

			if(m_CanAttackWhileMoving)
			{
				Move(false);
			}
		}
		else
		{
			Move(attackReturn == CanAttackReturn.CANCEL_ATTACK);
		}
	}

	public virtual bool FindBestMove()
	{
		return false;
	}

	public virtual CanAttackReturn CanAttack()
	{
		return CanAttackReturn.CANNOT_ATTACK;
	}

	public virtual bool ShouldReApproach()
	{
		return false;
	}

	public virtual bool ShouldReTarget()
	{
		return false;
	}

	public virtual bool CanAttackTemp()
	{
		return false;
	}

	public virtual bool CanAttackMain()
	{
		return false;
	}
	
	public bool IsInAttackRange(GameObject a_Object, bool useClosestInBounds = false)
	{
		// Compares squared distances to skip a square root: a range of 30 accepts sqrMagnitude up
		// to 900. A null object is never in range, and the bounds variant needs a collider.
		if(a_Object != null)
		{
			if(useClosestInBounds == true)
				return (transform.position - a_Object.collider.ClosestPointOnBounds(transform.position)).sqrMagnitude <= m_AttackRange * m_AttackRange;
			
			return (transform.position - a_Object.transform.position).sqrMagnitude <= m_AttackRange * m_AttackRange;
		}
		return false;
	}

	public bool IsInAttackRange(Vector3 a_ObjectPos)
	{
		return (transform.position - a_ObjectPos).sqrMagnitude <= m_AttackRange * m_AttackRange;
	}

	#region Action Methods

	/// <summary>
	/// Move towards the goal. Can be overriden.
	/// </summary>
	public virtual void Move(bool a_CancelAttack)
	{
		return;
	}
	
	/// <summary>
	/// Attack the goal. Can be overriden.
	/// </summary>
	public virtual void Attack(bool a_AttackingTemp)
	{
		return;
	}

	public virtual void Duck()
	{
		return;
	}

	public virtual void Die()
	{
		return;
	}
	#endregion

	public virtual void GetAttacked(GameObject a_Attacker, bool a_WasDropship = false)
	{
		return;
	}
}
