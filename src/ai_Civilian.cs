/*
 * Moves a civilian toward the dropship and reports it saved once it comes close. Every
 * m_ForceReApproach seconds, or when the current move ends, it picks a step that blends fleeing
 * from enemies ahead with heading to the goal. Close to the dropship, or when that step is
 * blocked, it runs there directly. An attacker within cower distance halts it, and re-approach is
 * suspended until m_FreedomTime passes.
 */
using UnityEngine;

[AddComponentMenu("AI System 3/Entities/Civilian")]
public class ai_Civilian : ai_BehaviourCollection 
{
	public float m_FleeRatio;

	public float m_FreedomTime = 3.0f;
	
	public float m_AvoidDistance;
	public float m_CowerDistance;

	public float m_Anticipation;
	
	public float m_TargettedRepeatDelay = 5.0f;
	public scrAudioMute m_TargettedSound;
	public int[] m_TargettedSoundIndex;
	private float m_TargettedSoundTimer;
	
	public bool m_IsBeingAttacked;

	float m_Timer;
	
	public float m_RunDirectlyRange;

	protected bool m_HasBeenSaved;

	protected float minDistanceToDropshipSquared;
	protected float m_AvoidDistanceSquared;
	protected float m_CowerDistanceSquared;
	protected float m_RunDirectlyRangeSquared;

	private void Update()
	{
		if(m_HasBeenSaved == false)
		{
			// Reports the rescue once; m_HasBeenSaved is reset only in OnEnable, so a re-enabled
			// civilian can be saved again.
			if((transform.position - m_Dropship.transform.position).sqrMagnitude <= minDistanceToDropshipSquared)
			{
				m_HasBeenSaved = true;
				LevelManager.m_LevelManager.OnHumanSaved (this.gameObject);
			}
		}
	}

	/// Use this for initialization
	public override void Initialise ()
	{
		base.Initialise ();

		// A 6.5-unit rescue radius, compared squared as 42.25.
		float distance = 6.5f;
		minDistanceToDropshipSquared = distance * distance;

		m_AvoidDistanceSquared = m_AvoidDistance * m_AvoidDistance;
		m_CowerDistanceSquared = m_CowerDistance * m_CowerDistance;
		m_RunDirectlyRangeSquared = m_RunDirectlyRange * m_RunDirectlyRange; 
	}

	private void OnEnable()
	{
		m_HasBeenSaved = false;
	}

	/// <summary>
	/// Decides upon a new goal for the AI, whether the current goal has completed, or a new goal has become available.
	/// </summary>
	public override bool DecideOnGoal ()
	{
		m_MainGoal = m_Dropship;
		m_TargetType = Target_Type.DROPSHIP;
		
		return true;
	}

	/// <summary>
	/// Determines how the AI should approach its goal, be it direct movement, around specific locations or
	/// through utilising specific behaviours. (switch action)
	/// </summary>
	public override bool RedesignApproach ()
	{
		m_FAppTimer = 0;
		
		// FindBestMove returns false inside m_RunDirectlyRange or when its step is blocked, and
		// the civilian then runs directly at the dropship.
		if(FindBestMove() == false)
		{
			m_CurrentApproach = Approach_Type.DIRECT;
		}
		
		base.RedesignApproach();

		return true;
	}

	public override bool FindBestMove()
	{
		if(m_Dropship != null)
		{
			if((transform.position - m_Dropship.transform.position).sqrMagnitude <= m_RunDirectlyRangeSquared)
				return false;
			
			// First samples the direction here, weighted by 1 - m_Anticipation. It then samples
			// the direction at a point one step ahead, weighted by m_Anticipation, so nearby
			// threats further along also bend the path.
			Vector3 seekDir = AnticipateBestDirectionForPosition(transform.position) * (1 - m_Anticipation);

			if(m_LogActions)
				Debug.DrawRay(transform.position + new Vector3(0, 1, 0), seekDir.normalized, Color.blue, m_ForceReApproach);
			
			Vector3 aDir = AnticipateBestDirectionForPosition(transform.position + seekDir * m_SeekNodeDistance) * m_Anticipation;
			
			if(m_LogActions)
				Debug.DrawRay(transform.position + new Vector3(0, 1, 0), seekDir.normalized, Color.green, m_ForceReApproach);
			
			seekDir += aDir;
			// Blends with the current facing by m_ForwardFavour, then rescales to exactly
			// m_SeekNodeDistance.
			seekDir *= (1 - m_ForwardFavour);
			seekDir += transform.forward * m_ForwardFavour;
			seekDir.Normalize();
			seekDir *= m_SeekNodeDistance;
			
			if(m_LogActions)
				Debug.DrawRay(transform.position + new Vector3(0, 1, 0), seekDir.normalized, Color.red, m_ForceReApproach);

			Vector3 potentialMove = transform.position + seekDir;

			if(m_UnitLogic.IsPositionBlocked (potentialMove) == false)
			{
				m_CurrentMoveTarget = potentialMove;
				
				m_CurrentApproach = Approach_Type.COMPLEX_APPROACH;

				return true;
			}
		}

		return false;
	}

	public override bool ShouldReApproach()
	{
		// While halted by an attacker the civilian never re-plans; it resumes once UpdateTimers
		// clears the flag.
		if(m_IsBeingAttacked == true)
			return false;


		return m_FAppTimer >= m_ForceReApproach || m_UnitLogic.CurrentMoveCompleted() == true;
	}



	public override bool ShouldReTarget()
	{
		if(m_MainGoal == null)
		{
			return true;
		}
		
		return false;
	}

	public override void UpdateTimers ()
	{
		base.UpdateTimers ();

		m_TargettedSoundTimer += m_TK.f_deltaTime;
		
		if(m_IsBeingAttacked == true)
		{
			m_Timer += m_TK.f_deltaTime;
		}
		
		// m_Timer counts only while attacked and is zeroed on each new attack, so the civilian
		// frees after m_FreedomTime without a fresh close attack.
		if(CheckIfFree() == true)
		{
			m_IsBeingAttacked = false;
		}
	}

	public override void Move(bool a_CancelAttack)
	{

	}



	public override void Die ()
	{
	}

	public override void GetAttacked (GameObject a_Attacker, bool a_WasDropship = false)
	{
		// Attackers beyond m_CowerDistance are ignored.
		if((transform.position - a_Attacker.transform.position).sqrMagnitude <= m_CowerDistanceSquared)
		{
			Debug.Log ("Just attacked by: " + a_Attacker.name, gameObject);
			
			m_IsBeingAttacked = true;
			
			
			m_Timer = 0;
			
			

			m_UnitLogic.CancelNavigation();
		}
	}
	
	private bool CheckIfFree()
	{
		return m_Timer >= m_FreedomTime;
	}
	
	#region Calculation

	private Vector3 AnticipateBestDirectionForPosition(Vector3 a_Pos)
	{
		Vector3 retDir = Vector3.zero;

		System.Collections.Generic.List<GameObject> enemies = LevelManager.m_LevelManager.GetAllSpawnedEnemies();

		foreach(GameObject g in enemies)
		{
			Vector3 dir = a_Pos - g.transform.position;
			dir = new Vector3(dir.x, 0, dir.z);

			// Only enemies within m_AvoidDistance and less than 70 degrees from the civilian's
			// facing count. Each adds a unit vector pointing away from it on the ground plane.
			if(dir.sqrMagnitude <= m_AvoidDistanceSquared)
			{
				Vector3 forwrd = new Vector3(transform.forward.x, 0, transform.forward.z);
				if(Vector3.Angle (forwrd, -dir) < 70)
				{
					retDir += dir.normalized;
				}

			}
		}

		// With m_FleeRatio 0.6 the result weights fleeing 0.6 and the goal 0.4 before normalising.
		// With no threats, normalising leaves zero, so only the goal direction remains.
		retDir.Normalize();
		retDir *= m_FleeRatio;

		if(m_MainGoal != null)
		{
			retDir += (m_MainGoal.transform.position - a_Pos).normalized * (1 - m_FleeRatio);
		}
		retDir.Normalize();

		return retDir;
	}

	#endregion

	public void RegisterBeingTargetted()
	{
		if(m_TargettedSound != null)
		{
			// Plays one randomly chosen sound index at most once per m_TargettedRepeatDelay; the
			// timer starts at zero, so the first sound waits the full delay.
			if(m_TargettedSoundTimer >= m_TargettedRepeatDelay)
			{
				m_TargettedSoundTimer = 0;

				m_TargettedSound.PlaySFX(m_TargettedSoundIndex[Random.Range(0, m_TargettedSoundIndex.Length)]);
			}
		}
	}
}
