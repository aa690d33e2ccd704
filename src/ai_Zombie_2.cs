/*
 * Controls a zombie that chases the nearest active human within m_HumanSeekRange, or otherwise
 * heads for the dropship, ending the game when it gets within 6.5 units of the dropship. Its speed
 * and animation switch between walk, jog and sprint based on its distance to the goal, and far
 * from the goal it weaves by placing its move target on alternate sides. The walk, jog, sprint and
 * attack animations are each picked by weighted random roll. An attack starts an animation and
 * arms a delay; UpdateTimers advances the delay, and UpdateBehaviour plays the sound and applies
 * the damage when it runs out.
 */
using UnityEngine;

[AddComponentMenu("AI System 3/Entities/Zombie 2")]
public class ai_Zombie_2 : ai_BehaviourCollection
{
	public float m_JogRange;
	public float m_HumanSeekRange;
	public float m_ZigZagRange;
	public float m_ZigZagRatio;
	
	public string[] m_WalkAnimStrings;
	public float[] m_WalkAnimPrios;
	private float m_WalkTotal = 0.0f;
	
	public string[] m_JogAnims;
	public float[] m_JogPrios;
	private float m_JogTotal = 0.0f;
	
	public string[] m_SprintAnims;
	public float[] m_SprintPrios;
	private float m_SprintTotal = 0.0f;
	
	public string[] m_AttackAnims;
	public float[] m_AttackPrios;
	/// <summary>
	/// m_AttackDelays is indexed by the same roll as m_AttackAnims, so both arrays must be in the
	/// same order.
	/// </summary>
	public float[] m_AttackDelays;
	private float m_AttackTotal = 0.0f;

	private bool m_WaitingOnAttack = false;
	private float m_AttackDelayTimer = 0.0f,
				  m_CurrentAttackDelay = 0.0f;

	/// <summary>
	/// Flips between 1 and -1 on each zig-zag step, so successive targets fall on alternate sides.
	/// </summary>
	private int m_Zig = 1;
	
	private string m_WalkAnim,
				   m_JogAnim,
				   m_SprintAnim;
	
	public float m_JogSpeedIncrease,
				 m_JogAnimSpeedInc,
				 m_SprintSpeedIncrease,
				 m_SprintAnimSpeedInc;
	
	/// <summary>
	/// Steering values captured in Initialise; Move multiplies these originals for jogging and
	/// sprinting, so the factors never compound.
	/// </summary>
	private float m_BaseSpeed,
				  m_BaseAnimSpeed,
				  m_BaseArrive;

	public scrAudioMute m_SoundManager; 
	public int m_OnAttackSound;
	
	private enum Movement
	{
		Walking,
		Jogging,
		Sprinting
	}
	
	/// <summary>
	/// Defaults to Walking, so the walk band changes nothing until another style has been set.
	/// </summary>
	private Movement m_CurrentMoveStyle;
	
	void Update()
	{
		float upgradePodRange = 6.5f;
		
		if(Vector3.Distance(this.transform.position, m_Dropship.transform.position) <= upgradePodRange)
		{
			LevelManager.m_LevelManager.DisableUnit(Util.UnitType.Zombie1, gameObject);
			LevelManager.m_LevelManager.EndGame();
		}
	}
	
	public override void Initialise()
	{
		base.Initialise();
		// Each weight array needs at least as many entries as its name array, because the sums
		// loop over the names.
		for (int i = 0; i < m_WalkAnimStrings.Length; ++i)
		{
			m_WalkTotal += m_WalkAnimPrios[i];
		}
		
		for (int i = 0; i < m_JogAnims.Length; ++i)
		{
			m_JogTotal += m_JogPrios[i];
		}
		
		for (int i = 0; i < m_SprintAnims.Length; ++i)
		{
			m_SprintTotal += m_SprintPrios[i];
		}
		
		for (int i = 0; i < m_AttackAnims.Length; ++i)
		{
			m_AttackTotal += m_AttackPrios[i];
		}
		
		m_WalkAnim = string.Empty;
		m_SprintAnim = string.Empty;
		m_JogAnim = string.Empty;
		
		float rand = Random.Range(0.0f,m_WalkTotal);
		float prev = 0.0f;
		for (int i = 0; i < m_WalkAnimPrios.Length; ++i)
		{
			prev += m_WalkAnimPrios[i];
			if (rand <= prev)
			{
				m_WalkAnim = m_WalkAnimStrings[i];
				break;
			}
		}
		
		rand = Random.Range(0.0f,m_JogTotal);
		prev = 0.0f;
		for (int i = 0; i < m_JogPrios.Length; ++i)
		{
			prev += m_JogPrios[i];
			if (rand <= prev)
			{
				m_JogAnim = m_JogAnims[i];
				break;
			}
		}
		
		rand = Random.Range(0.0f,m_SprintTotal);
		prev = 0.0f;
		for (int i = 0; i < m_SprintPrios.Length; ++i)
		{
			prev += m_SprintPrios[i];
			if (rand <= prev)
			{
				m_SprintAnim = m_SprintAnims[i];
				break;
			}
		}
		
		if (m_SprintAnim == string.Empty || m_JogAnim == string.Empty || m_WalkAnim == string.Empty)
		{
			Debug.LogWarning("Error when selecting animations.", gameObject);
		}
		
		// Captured so that Move can restore the original speed, animation speed and arrival
		// distance.
		m_BaseSpeed = m_SteeringAgent.m_maxSpeed;
		m_BaseAnimSpeed = m_SteeringAgent.m_walkAnimSpeedModifier;
		m_BaseArrive = m_SteeringAgent.m_arrivalDistance;
		
		m_SteeringAgent.animStringWalk = m_WalkAnim;
	}

	public override bool DecideOnGoal()
	{
		// Returns true only when the goal object changed, for example when a human comes into
		// range or the chosen one leaves it.
		GameObject oldGoal = m_MainGoal;
		if (!SeekClosestHuman())
		{
			m_MainGoal = m_Dropship;
			m_TargetType = Target_Type.DROPSHIP;
		}
		if (oldGoal != m_MainGoal)
		{
			return true;
		}
		else
		{
			return false;
		}
		
	}

	public override bool RedesignApproach()
	{
		m_FAppTimer = 0.0f;
		
		// If the zig-zag point is blocked or cannot be produced, the approach falls back to
		// direct.
		if(!FindBestMove())
			m_CurrentApproach = Approach_Type.DIRECT;
		
		
		
		return base.RedesignApproach();
	}

	public override bool ShouldReApproach()
	{
		if (!m_Attacking)
		{
			// Never while attacking; otherwise it re-approaches on the force timer, on a target
			// change, or after a completed move.
			return m_FAppTimer >= m_ForceReApproach || m_TargetChanged || m_UnitLogic.CurrentMoveCompleted();
		} 
		else
		{
			return false;
		}
	}

	public override bool ShouldReTarget()
	{
		if (m_MainGoal == null)
		{
			return true;
		}
		// Periodic re-targeting is held off while m_Attacking is set.
		return (m_FTarTimer >= m_ForceReTarget && !m_Attacking);
	}

	public override CanAttackReturn CanAttack()
	{
		if(m_AttackTimer >= m_AttackCooldown && IsInAttackRange(m_MainGoal, false))
			return CanAttackReturn.MAIN_TARGET;
		else
			return CanAttackReturn.CANNOT_ATTACK;
	}
	
	public override bool FindBestMove()
	{
		if(m_MainGoal != null)
		{
			// Zig-zag applies only beyond m_ZigZagRange; closer in, this returns false and the
			// approach is direct.
			if ((transform.position - m_MainGoal.transform.position).sqrMagnitude > m_ZigZagRange * m_ZigZagRange)
			{
				m_CurrentApproach = Approach_Type.COMPLEX_APPROACH;
				// Example: with a ratio of 0.25, the direction is 0.75 toward the target plus 0.25
				// toward the side given by m_Zig, normalised, then blended with the current
				// forward by m_ForwardFavour and placed m_SeekNodeDistance from the current
				// position.
				Vector3 fromTarget = (m_MainGoal.transform.position - this.transform.position).normalized * (1.0f - m_ZigZagRatio);
				Vector3 fromZigZag = this.transform.right * (m_Zig * m_ZigZagRatio);
				
				m_CurrentMoveTarget = (fromTarget + fromZigZag).normalized;
				
				m_CurrentMoveTarget *= (1-m_ForwardFavour);
				m_CurrentMoveTarget += this.transform.forward * m_ForwardFavour;
				
				m_CurrentMoveTarget.Normalize();
				m_CurrentMoveTarget *= m_SeekNodeDistance;
				m_CurrentMoveTarget += this.transform.position;
				
				// The side flips even when the point turns out to be blocked.
				m_Zig *= -1;
				
				if (m_UnitLogic.IsPositionBlocked(m_CurrentMoveTarget))
					return false;
				else
					return true;
			}
		}
		return false;
	}
	
	public override void UpdateTimers()
	{
		base.UpdateTimers();
		// The delay timer advances only while an attack is pending.
		if (m_WaitingOnAttack)
		    m_AttackDelayTimer += m_TK.f_deltaTime;

	}
	
	public override void UpdateBehaviour()
	{
		// Once the delay chosen in Attack has passed, this plays the sound, hits the current main
		// goal and clears the pending attack; a goal that is gone by then takes no damage.
		if (m_WaitingOnAttack && m_AttackDelayTimer >= m_CurrentAttackDelay)
		{
			if (m_SoundManager != null)
				m_SoundManager.PlaySFX(m_OnAttackSound); 
			
			GameObject target = m_MainGoal;
			if (target != null)
			{
				ai_BehaviourCollection ai = target.GetComponent<ai_BehaviourCollection>();
                if (ai != null)
					ai.GetAttacked(gameObject, false);
				
                enemy enemyComponent = target.GetComponent<enemy>();
				if (enemyComponent != null)
					enemyComponent.TakeHit (gameObject, m_Damage, WeaponTypes.AlienWaveWeapon);
			}
			
			m_AttackDelayTimer = 0.0f;
			m_CurrentAttackDelay = 0.0f;
			m_WaitingOnAttack = false;
		}
	}
	
	public override void Move(bool  a_CancelAttack)
	{
		m_Attacking = false;
		if (m_MainGoal != null)
		{
			float distSqr = (m_MainGoal.transform.position - this.transform.position).sqrMagnitude;
			
			// Bands by squared distance: a ZigZagRange of 5 and a JogRange of 15 give 25 and 225,
			// so a goal 10 away (100) falls in the jog band. The sprint test comes first, so it
			// wins when the ranges overlap.
			if (distSqr <= m_ZigZagRange * m_ZigZagRange)
			{
				// Steering settings are written only when the style changes, not on every call.
				if (m_CurrentMoveStyle != Movement.Sprinting)
				{
					m_SteeringAgent.m_maxSpeed = m_BaseSpeed * m_SprintSpeedIncrease;
					m_SteeringAgent.m_walkAnimSpeedModifier = m_BaseAnimSpeed * m_SprintAnimSpeedInc;
					// Arrival distance scales with the speed factor, not the animation factor.
					m_SteeringAgent.m_arrivalDistance = m_BaseArrive * m_SprintSpeedIncrease;
					m_SteeringAgent.animStringWalk = m_SprintAnim;
					m_CurrentMoveStyle = Movement.Sprinting;
				}
			}
			else if (distSqr <= m_JogRange * m_JogRange)
			{
				if (m_CurrentMoveStyle != Movement.Jogging)
				{
					m_SteeringAgent.m_maxSpeed = m_BaseSpeed * m_JogSpeedIncrease;
					m_SteeringAgent.m_walkAnimSpeedModifier = m_BaseAnimSpeed * m_JogAnimSpeedInc;
					m_SteeringAgent.m_arrivalDistance = m_BaseArrive * m_JogSpeedIncrease;
					m_SteeringAgent.animStringWalk = m_JogAnim;
					m_CurrentMoveStyle = Movement.Jogging;
				}
			}
			else
			{
				if (m_CurrentMoveStyle != Movement.Walking)
				{
					m_SteeringAgent.m_maxSpeed = m_BaseSpeed;
					m_SteeringAgent.m_walkAnimSpeedModifier = m_BaseAnimSpeed;
					m_SteeringAgent.m_arrivalDistance = m_BaseArrive;
					m_SteeringAgent.animStringWalk = m_WalkAnim;
					m_CurrentMoveStyle = Movement.Walking;
				}
			}
		}
	}
	
	public override void Attack(bool a_IsAttackingTemp)
	{
		m_AttackTimer = 0.0f;
		GameObject target;
		// The temporary target is used only when the caller asks for it.
		if(a_IsAttackingTemp)
			target = m_TemporaryTarget;
		else
			target = m_MainGoal;
		
		if(target != null)
		{
			this.transform.LookAt(target.transform);
			// Navigation is cancelled so the zombie stops for the attack animation, with idle1
			// passed as the animation that follows.
			m_UnitLogic.CancelNavigation();
			int attackAnim = GetAttackAnim();
			m_CurrentAttackDelay = m_AttackDelays[attackAnim];
			m_WaitingOnAttack = true;
			m_SteeringAgent.PlayArbitraryAnimation(m_AttackAnims[attackAnim],true,true,"idle1");
			
			
			m_Attacking = true;
		}		
	}		
	
	public override void Die()
	{
	}
	
	public override void GetAttacked(GameObject a_Attacker, bool a_WasDropship  = false)
	{

	}
	 
	bool SeekClosestHuman()
	{
		GameObject closestHuman = null;
		float distSqr = float.MaxValue;
		System.Collections.Generic.List<GameObject> allSpawnedHumans = LevelManager.m_LevelManager.GetAllSpawnedHumans();
		foreach(GameObject human in allSpawnedHumans)
		    {
			if (human.gameObject.active)
			{	
				float sqrDist = (human.transform.position - transform.position).sqrMagnitude;
				
				// Compares squared distances, so a range of 20 gives 400; the strict < keeps the
				// first of several equally close humans.
				if (sqrDist <= m_HumanSeekRange * m_HumanSeekRange && sqrDist < distSqr)
				{
				    closestHuman = human;
				    distSqr = sqrDist;
				}
			}
		}
		
		if (closestHuman != null)
		{
			// The goal is the child named Human, while the move target is the parent's position;
			// the child's ai_Civilian is told it is being targeted.
			m_MainGoal = closestHuman.transform.FindChild("Human").gameObject;
			m_MainGoal.GetComponent<ai_Civilian>().RegisterBeingTargetted();
			m_CurrentMoveTarget = closestHuman.transform.position;
			m_TargetType = Target_Type.HUMAN;
			
			return true;
		}
		return false;
	}

	private int GetAttackAnim()
	{
		// Same weighted roll as in Initialise, but it returns an index instead of a name, and -1
		// when no running sum reaches the roll.
		float rand = Random.Range(0.0f,m_AttackTotal);
		float prev = 0.0f;
		for (int i = 0; i < m_AttackPrios.Length; ++i)
		{
			prev += m_AttackPrios[i];
			if (rand <= prev)
			{
				return i;
			}
		}
		return -1;
	}

}
