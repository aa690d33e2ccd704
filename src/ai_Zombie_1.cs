/*
 * Gives a zombie the dropship as its only goal, along with a walk animation picked by weighted
 * random roll in Initialise. Every frame it checks its distance to the dropship; within 6.5 units
 * it removes itself through LevelManager and ends the game. Attack, Die and GetAttacked do nothing
 * here.
 */
using UnityEngine;

[AddComponentMenu("AI System 3/Entities/Zombie 1")]
public class ai_Zombie_1 : ai_BehaviourCollection
{
	public string[] m_WalkAnimStrings;
	public float[] m_WalkAnimPrios;
	private float m_WalkTotal = 0.0f;
	
	private string m_WalkAnim;
	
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
		// The weights are summed over m_WalkAnimStrings.Length, so m_WalkAnimPrios needs at least
		// that many entries. Example: weights [1,3] give a total of 4; a roll of 2.5 goes past 1
		// and stops at 4, picking the second name.
		for (int i = 0; i < m_WalkAnimStrings.Length; ++i)
		{
			m_WalkTotal += m_WalkAnimPrios[i];
		}
		
		m_WalkAnim = string.Empty;
		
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
		
		// The name stays empty if the roll exceeds every running sum, for instance when there are
		// no entries; this is logged, and the empty name is still assigned.
		if (m_WalkAnim == string.Empty)
		{
			Debug.LogWarning("Error when selecting animations.", gameObject);
		}

		m_SteeringAgent.animStringWalk = m_WalkAnim;
	}

	public override bool DecideOnGoal()
	{
		m_MainGoal = m_Dropship;
		m_TargetType = Target_Type.DROPSHIP;
		return true;
	}

	public override bool RedesignApproach()
	{
		m_FAppTimer = 0.0f;
		m_CurrentApproach = Approach_Type.DIRECT;
		return base.RedesignApproach();
	}

	public override bool ShouldReApproach()
	{
		return m_FAppTimer >= m_ForceReApproach;
	}

	public override bool ShouldReTarget()
	{
		// Re-targets only once the dropship object is gone.
		return m_MainGoal == null;
	}

	public override CanAttackReturn CanAttack()
	{
		if(m_AttackTimer >= m_AttackCooldown && IsInAttackRange(m_MainGoal, false))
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
	}		
	
	public override void Die()
	{
	}
	
	public override void GetAttacked(GameObject a_Attacker, bool a_WasDropship = false)
	{
	}
}
