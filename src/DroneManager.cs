/*
 * Runs a drone through a fixed cycle: move to a random scout point, spin there for m_ScoutTime,
 * move to a random final point, wait, show a summoning effect while counting down, ask
 * LevelManager for a walker, wait, then retreat to a spawn point and deactivate. Timed states
 * advance in Update. Movement states advance only when the SteeringAgentComponent reports success
 * through OnSteeringRequestSucceeded, registered in Start. OnEnable rearms every countdown, so a
 * drone re-enabled after deactivation restarts at Ready.
 */
using UnityEngine;

public class DroneManager : MonoBehaviour {
	
	public enum DroneState {
		Loading,
		Ready,
		MovingToScoutingArea,
		ScoutingArea,
		MovingToTarget,
		Waiting,
		SpawningWalker,
		WaitingForWalker,
		Retreating,
		Dead,
	};
		
	/// <summary>
	/// Set to Dead when a spawn fails, on arrival after retreating and in OnDisable; Update does
	/// nothing in Dead.
	/// </summary>
	public DroneState m_State;
	
	/// <summary>
	/// Durations in seconds. The setters copy them into the private countdowns, which the Update
	/// steps run down.
	/// </summary>
	public float m_ScoutTime;
	
	public float m_WaitBeforeSpawnTime;
		
	public float m_SpawnTime;
	
	public float m_WaitingForWalkerTime;
	
	public Vector3 m_TargetScoutAreaPosition;
		
	public Vector3 m_TargetPosition;
	
	public ai_UnitLogic m_UnitLogic;
	
	float m_ScoutCountdown;
	
	float m_WaitBeforeSpawnCountdown;
	
	float m_SpawnCountdown;
	
	float m_WaitingForWalkerCountdown;
	
	GameObject m_SpawnedWalker;
	
	public GameObject m_WalkerSummonParticleEffectParent;
	
	[HideInInspector]
	public SpawnPoint.DroneSpawnData m_DroneSpawnData;
	
	//------------------------------
	//------------------------------
	public void SetScoutTime(float scoutTime) {
		// Setting a time also rearms its countdown, so calling a setter mid-phase restarts that
		// phase's timer.
		m_ScoutTime = scoutTime;
		m_ScoutCountdown = m_ScoutTime;
	}
	
	//------------------------------
	//------------------------------
	public void SetWaitBeforeSpawnTime(float waitBeforeSpawnTime) {
		m_WaitBeforeSpawnTime = waitBeforeSpawnTime;
		m_WaitBeforeSpawnCountdown = m_WaitBeforeSpawnTime;
	}
	
	//------------------------------
	//------------------------------
	public void SetSpawnTime(float spawnTime) {
		m_SpawnTime = spawnTime;
		m_SpawnCountdown = m_SpawnTime;
	}
	
	//------------------------------
	//------------------------------
	public void SetWaitingForWalkerTime(float waitingTime) {
		m_WaitingForWalkerTime = waitingTime;
		m_WaitingForWalkerCountdown = m_WaitingForWalkerTime;
	}	
	
	//------------------------------
	//------------------------------
	void Start() {
		// Start runs once per component, so this registration is not repeated on re-enable.
		gameObject.GetComponent<SteeringAgentComponent>().AddToSteeringSuccessCallbacks(OnSteeringRequestSucceeded);
	}
	
	//------------------------------
	//------------------------------
	void OnEnable() {				
		m_State = DroneState.Loading;
		
		// Kept hidden until OnStartSpawningWalker shows it.
		m_WalkerSummonParticleEffectParent.SetActiveRecursively(false);
		
		// Passing the current times back through the setters refills each countdown to its full
		// duration.
		SetScoutTime(m_ScoutTime);
		SetWaitBeforeSpawnTime(m_WaitBeforeSpawnTime);
		SetSpawnTime(m_SpawnTime);
		SetWaitingForWalkerTime(m_WaitingForWalkerTime);		
		
		if (m_UnitLogic == null) {
			m_UnitLogic = gameObject.GetComponent<ai_UnitLogic>();
		}
		
		m_State = DroneState.Ready;		
	}
	
	//------------------------------
	//------------------------------
	void OnDisable() {
		m_State = DroneState.Dead;
	}
	
	//------------------------------
	//------------------------------
	void Update () {
		switch (m_State) {
		case DroneState.Loading:
			break;
		case DroneState.Ready:
			
			// Ready lasts one frame: the first Update after OnEnable sends the drone to scout.
			OnStartMovingToScoutingArea();
			
			break;
		case DroneState.MovingToScoutingArea:			
			break;
		case DroneState.ScoutingArea:
			
			UpdateScoutingArea();
			
			break;
		case DroneState.MovingToTarget:			
			break;
		case DroneState.Waiting:
			
			UpdateWaitBeforeSpawn();
			
			break;
		case DroneState.SpawningWalker:
			
			UpdateSpawningWalker();
			
			break;
		case DroneState.WaitingForWalker:
			
			UpdateWaitingForWalker();
			
			break;
		case DroneState.Retreating:
			break;
		case DroneState.Dead:
			break;
		}	
	}
	
	//------------------------------
	//------------------------------
	void UpdateScoutingArea() {
		m_ScoutCountdown -= Time.deltaTime;
		
		// The strict < means a countdown at exactly zero spins for one more frame. The spin is 150
		// degrees per second about Y.
		if (m_ScoutCountdown < 0.0f) {
			OnStartMovingToTarget();
		} else {
			transform.Rotate(new Vector3(0, Time.deltaTime * 150.0f, 0));			
		}
	}
	
	//------------------------------
	//------------------------------
	void UpdateWaitBeforeSpawn() {
		m_WaitBeforeSpawnCountdown -= Time.deltaTime;
		
		if (m_WaitBeforeSpawnCountdown < 0.0f) {
			OnStartSpawningWalker();
		} else {
			
		}
	}
	
	//------------------------------
	//------------------------------
	void UpdateSpawningWalker() {
		m_SpawnCountdown -= Time.deltaTime;
		
		if (m_SpawnCountdown < 0.0f) {
			SpawnWalker();
			
			transform.localScale = Vector3.one;
		} else {
			
		}
	}
	
	//------------------------------
	//------------------------------
	void UpdateWaitingForWalker() {
		m_WaitingForWalkerCountdown -= Time.deltaTime;
		
		if (m_WaitingForWalkerCountdown <= 0.0f) {
			OnStartRetreating();
		}
	}
	
	//------------------------------
	//------------------------------
	void OnSteeringRequestSucceeded() {
		// Navigation is cancelled on every arrival before the state decides the next step;
		// arrivals in any other state only cancel it.
		if (m_UnitLogic != null) {
			m_UnitLogic.CancelNavigation();
		}
		
		if (m_State == DroneState.MovingToScoutingArea) {
			m_State = DroneState.ScoutingArea;			
		} else if (m_State == DroneState.MovingToTarget) {
			OnStartWaitingToSpawn();
		} else if (m_State == DroneState.Retreating) {
			m_State = DroneState.Dead;
			// Deactivation runs OnDisable, which sets Dead again.
			gameObject.SetActiveRecursively(false);
		}
	}
	
	//------------------------------
	//------------------------------
	void OnStartMovingToScoutingArea() {
		m_State = DroneState.MovingToScoutingArea;
		
		if (m_UnitLogic != null) {
			// Each trip picks a new random point from m_DroneSpawnData, which is hidden from the
			// inspector and set from code.
			m_TargetScoutAreaPosition = m_DroneSpawnData.RandomDroneScoutPosition;
			m_UnitLogic.MoveToPosition(m_TargetScoutAreaPosition);
		} else {
			Debug.Log("AI Unit Logic is null!");
		}
	}
	
	//------------------------------
	//------------------------------
	void OnStartMovingToTarget() {
		m_State = DroneState.MovingToTarget;
		
		if (m_UnitLogic != null) {
			m_TargetPosition = m_DroneSpawnData.RandomDroneFinalPosition;
			m_UnitLogic.MoveToPosition(m_TargetPosition);
		} else {
			Debug.Log("AI Unity Logic is null!");
		}
	}
	
	//------------------------------
	//------------------------------
	void OnStartWaitingToSpawn() {
		m_State = DroneState.Waiting;		
	}
	
	//------------------------------
	//------------------------------
	public void OnStartSpawningWalker() {
		m_State = DroneState.SpawningWalker;
		
		m_WalkerSummonParticleEffectParent.SetActiveRecursively(true);
	}
	
	//------------------------------
	//------------------------------
	void OnStartRetreating() {
		m_State = DroneState.Retreating;
		
		if (m_UnitLogic != null) {
			m_UnitLogic.MoveToPosition(m_DroneSpawnData.m_SpawnPoint.RandomSpawnPosition());
		} else {
			Debug.Log("AI Unit Logic is null!");
		}
	}
	
	//------------------------------
	//------------------------------	
	void SpawnWalker() {
		
		Debug.Log("Spawning a new walker now...");
		
		// The state moves on before the request, so a failed spawn can override it with Dead. That
		// leaves the drone active but idle.
		m_State = DroneState.WaitingForWalker;
		
		m_WalkerSummonParticleEffectParent.SetActiveRecursively(false);
		
		m_SpawnedWalker = LevelManager.m_LevelManager.SpawnWalker(m_DroneSpawnData);
		
		if (m_SpawnedWalker == null) {
			Debug.LogWarning("No free walkers to spawn!!!");
			m_State = DroneState.Dead;
		}
		
	}
	
}
