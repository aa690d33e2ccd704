using UnityEngine;

/// <summary>
/// Neutral unit. It never targets, approaches or attacks.
/// </summary>
[AddComponentMenu("AI System 3/Entities/Drone")]
public class ai_Drone : ai_BehaviourCollection 
{	
	/// <summary>
	/// Initialise this instance.
	/// </summary>
	public override void Initialise ()
	{
		base.Initialise ();
	}
	
	/// <summary>
	/// Decides upon a new goal for the AI, whether the current goal has completed, or a new goal has become available.
	/// </summary>
	public override bool DecideOnGoal ()
	{
		return false;
	}
	
	/// <summary>
	/// Determines how the AI should approach its goal, be it direct movement, around specific locations or
	/// through utilising specific behaviours. (switch action)
	/// </summary>
	public override bool RedesignApproach ()
	{
		// Returns true without moving. ShouldReApproach is false, so this is never called from the
		// decision loop.
		return true;
	}
	
	/// <summary>
	/// Always CANNOT_ATTACK, so PursueGoal calls Move(false), which does nothing here.
	/// </summary>
	public override CanAttackReturn CanAttack ()
	{
		return CanAttackReturn.CANNOT_ATTACK;
	}
	
	
	
	public override bool ShouldReTarget()
	{
		return false;
	}
	
	public override bool ShouldReApproach()
	{
		return false;
	}

	public override bool CanAttackTemp()
	{
		return false;
	}
	
	public override void Attack(bool a_IsAttackingTemp)
	{

	}
	
	public override void Move(bool a_CancelAttack)
	{
	}



	public override void Die ()
	{
	}

	public override void Duck()
	{
	}
	
	public override void GetAttacked (GameObject a_Attacker, bool a_WasDropship = false)
	{

	}
}
