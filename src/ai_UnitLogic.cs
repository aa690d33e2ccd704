using UnityEngine;

/// <summary>
/// Movement and presentation layer of an AI unit. It ties the unit's behaviour collection to its
/// enemy component, starts the behaviour once the level is there, runs its decisions every frame
/// while the unit is alive, and carries the behaviour's move orders to the path-finding steering
/// agent (MoveToPosition / MoveToGameObject / CancelNavigation / CurrentMoveCompleted).
/// </summary>
[AddComponentMenu("AI System 3/Base/Unit Logic")]
public class ai_UnitLogic : MonoBehaviour
{
	public Animation m_Animation;
	public Renderer m_Renderer;

	/// <summary>
	/// Grid the unit's paths are planned on. Left empty, the level's ground grid is used (the
	/// LevelManager gives snipers the roof grid).
	/// </summary>
	public PathManagerComponent m_PathManager;

	protected ai_BehaviourCollection m_Behaviour;
	protected SteeringAgentComponent m_SteeringAgent;
	protected enemy m_Enemy;

	protected bool m_Initialised = false;
	protected bool m_MoveCompleted = false;

	void Awake()
	{
		m_Behaviour = GetComponent<ai_BehaviourCollection>();
		m_Enemy = GetComponent<enemy>();
		m_SteeringAgent = GetComponentInChildren<SteeringAgentComponent>();

		if(m_Animation == null)
			m_Animation = GetComponentInChildren<Animation>();
		if(m_Renderer == null)
			m_Renderer = GetComponentInChildren<Renderer>();

		if(m_Behaviour != null)
			m_Behaviour.SetRelationship(gameObject);

		if(m_SteeringAgent != null)
			m_SteeringAgent.AddToSteeringSuccessCallbacks(OnMoveCompleted);
	}

	void Start()
	{
		TryInitialise();
	}

	void OnEnable()
	{
		m_MoveCompleted = false;
	}

	/// <summary>
	/// The behaviour's Initialise reads the LevelManager's time keeper, so it waits until the
	/// LevelManager exists.
	/// </summary>
	protected void TryInitialise()
	{
		if(m_Initialised || LevelManager.m_LevelManager == null)
			return;

		if(m_SteeringAgent != null)
		{
			if(m_PathManager == null)
				m_PathManager = LevelAssetHookup.m_AssetHookupScript.m_GroundPathManager;
			m_SteeringAgent.m_pathManager = m_PathManager;
		}

		m_Initialised = true;

		if(m_Behaviour != null)
			m_Behaviour.Initialise();
	}

	void Update()
	{
		if(!m_Initialised)
		{
			TryInitialise();
			if(!m_Initialised)
				return;
		}

		// Keep to the animation of the model that is shown (the Tegra model switcher swaps it).
		if(m_SteeringAgent != null && m_SteeringAgent.Anim != null)
			m_Animation = m_SteeringAgent.Anim;

		if(m_Enemy != null && !m_Enemy.m_ImAlive)
			return;

		if(m_Behaviour != null)
			m_Behaviour.MakeDecisions();
	}

	public void MoveToPosition(Vector3 a_Position)
	{
		m_MoveCompleted = false;
		if(m_SteeringAgent != null)
			m_SteeringAgent.SteerToPosition(a_Position);
	}

	/// <summary>
	/// Follows the object as it moves.
	/// </summary>
	public void MoveToGameObject(GameObject a_Target)
	{
		if(a_Target == null)
			return;

		m_MoveCompleted = false;
		if(m_SteeringAgent != null)
			m_SteeringAgent.SteerToTarget(a_Target.transform);
	}

	/// <summary>
	/// Stops the current move where the unit stands; the move does not count as completed.
	/// </summary>
	public void CancelNavigation()
	{
		if(m_SteeringAgent != null)
			m_SteeringAgent.StopSteering();
	}

	/// <summary>
	/// True once the last move order has arrived, until the next order is given.
	/// </summary>
	public bool CurrentMoveCompleted()
	{
		return m_MoveCompleted;
	}

	private void OnMoveCompleted()
	{
		m_MoveCompleted = true;
	}

	/// <summary>
	/// Whether the unit could not stand at a_Position: blocked by an obstacle on its path grid, or
	/// off the grid.
	/// </summary>
	public bool IsPositionBlocked(Vector3 a_Position)
	{
		return m_PathManager.IsBlocked(a_Position);
	}
}
