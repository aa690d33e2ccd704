using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In-level director. Sets its static reference and builds its lists in Awake (LevelAssetHookup
/// and the spawn points register into them), fades the level in, then runs the level's enemy and
/// human waves (LevelBehaviour.m_EnemyWaves / m_HumanWaves), taking units from the unit spawn
/// pools and placing them at the spawn points that can spawn them. It keeps the level's counts
/// (kills per unit type and per weapon, humans saved) that the kills text, the rescue counter and
/// the statistics read, and ends the level (evacuation) when the dropship is overrun.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public static LevelManager m_LevelManager = null;

	// Filled by LevelAssetHookup.Start.
	public List<UnitSpawnPoolManager> m_SpawnPools;
	public List<GameObjectPoolManager> m_GOPools;

	public LevelBehaviour m_LevelBehaviour;
	public scrTimeKeeper m_TimeKeeper;
	public Warnings m_Warnings;
	public LivesLeftText m_LivesLeftText;

	// True from the end of the fade-in until the level ends.
	public bool gameStarted = false;
	// True while the level fades in, before the first wave.
	public bool m_FadingIn = true;
	// Set by the Redeemer missile while the player steers it.
	public bool m_IsFlyingRedeemer = false;

	public float m_FadeInTime = 2.0f;
	// A wave that has spawned all its units gives way to the next after this long, or as soon as
	// none of its enemies is left.
	public float m_TimeBetweenWaves = 10.0f;
	// Starting a wave at least this difficult calls the level's OnSpawnDifficultOpponents.
	public float m_DifficultOpponentsThreshold = 1.0f;
	// After the last wave the waves run again from the first, which counts as difficult.
	public bool m_RepeatWaves = true;

	private List<SpawnPoint> m_SpawnPoints;
	private List<GameObject> m_SpawnedEnemies;
	private List<GameObject> m_SpawnedHumans;

	private Dictionary<Util.UnitType, int> m_UnitKills;
	private Dictionary<WeaponTypes, int> m_WeaponKills;

	private bool m_PreStarted = false;
	private bool m_GameEnded = false;
	private float m_FadeInTimer;

	private Util.EnemyWave m_CurrentEnemyWave = null;
	private int m_EnemyWaveIndex = -1;
	private int m_EnemyWaveLoops = 0;
	private float m_EnemySpawnTimer = 0.0f;
	private float m_EnemyWaveGapTimer = 0.0f;

	private Util.HumanWave m_CurrentHumanWave = null;
	private int m_HumanWaveIndex = -1;
	private int m_HumansSpawnedInWave = 0;
	private float m_HumanSpawnTimer = 0.0f;
	private float m_HumanWaveGapTimer = 0.0f;

	void Awake()
	{
		m_LevelManager = this;

		m_SpawnPools = new List<UnitSpawnPoolManager>();
		m_GOPools = new List<GameObjectPoolManager>();
		m_SpawnPoints = new List<SpawnPoint>();
		m_SpawnedEnemies = new List<GameObject>();
		m_SpawnedHumans = new List<GameObject>();
		m_UnitKills = new Dictionary<Util.UnitType, int>();
		m_WeaponKills = new Dictionary<WeaponTypes, int>();

		gameStarted = false;
		m_FadingIn = true;
		m_IsFlyingRedeemer = false;
		m_FadeInTimer = m_FadeInTime;
	}

	void Start()
	{
		// Spawn points enabled before this Awake could not register themselves.
		Object[] spawnPoints = FindObjectsOfType(typeof(SpawnPoint));
		foreach(Object spawnPoint in spawnPoints)
		{
			AddNewSpawnPoint((SpawnPoint)spawnPoint);
		}
	}

	void Update()
	{
		if(m_GameEnded)
			return;

		if(!gameStarted)
		{
			if(!m_PreStarted)
			{
				m_PreStarted = true;
				if(m_TimeKeeper != null)
					m_TimeKeeper.PreStartGame();
			}

			m_FadeInTimer -= Time.deltaTime;
			if(m_FadeInTimer <= 0.0f)
				BeginLevel();

			return;
		}

		float deltaTime = (m_TimeKeeper != null) ? m_TimeKeeper.f_deltaTime : Time.deltaTime;
		if(deltaTime <= 0.0f)
			return;

		RemoveInactiveUnits();

		UpdateEnemyWaves(deltaTime);
		UpdateHumanWaves(deltaTime);
	}

	/// <summary>
	/// End of the fade-in: the clock starts, the level's begin hook runs and the first waves
	/// start.
	/// </summary>
	private void BeginLevel()
	{
		m_FadingIn = false;
		gameStarted = true;

		if(m_TimeKeeper != null)
			m_TimeKeeper.StartGame();

		if(m_LevelBehaviour != null)
			m_LevelBehaviour.OnLevelBegin();

		m_EnemyWaveIndex = -1;
		m_HumanWaveIndex = -1;
		StartNextEnemyWave();
		StartNextHumanWave();
	}

	#region Waves

	private void StartNextEnemyWave()
	{
		m_CurrentEnemyWave = null;

		if(m_LevelBehaviour == null || m_LevelBehaviour.m_EnemyWaves == null || m_LevelBehaviour.m_EnemyWaves.Length == 0)
			return;

		Util.EnemyWave[] waves = m_LevelBehaviour.m_EnemyWaves;

		m_EnemyWaveIndex++;
		if(m_EnemyWaveIndex >= waves.Length)
		{
			if(!m_RepeatWaves || TotalEnemyUnits(waves) == 0)
				return;

			m_EnemyWaveIndex = 0;
			m_EnemyWaveLoops++;
		}

		m_CurrentEnemyWave = waves[m_EnemyWaveIndex];
		m_CurrentEnemyWave.ResetWave();

		// The first unit comes at once, the rest every UnitSpawnInterval.
		m_EnemySpawnTimer = m_CurrentEnemyWave.UnitSpawnInterval;
		m_EnemyWaveGapTimer = 0.0f;

		if(m_LevelBehaviour != null && (m_CurrentEnemyWave.m_Difficulty >= m_DifficultOpponentsThreshold || m_EnemyWaveLoops > 0))
			m_LevelBehaviour.OnSpawnDifficultOpponents();
	}

	private int TotalEnemyUnits(Util.EnemyWave[] a_Waves)
	{
		int total = 0;
		foreach(Util.EnemyWave wave in a_Waves)
		{
			total += wave.TotalWaveUnitCount;
		}
		return total;
	}

	private void UpdateEnemyWaves(float a_DeltaTime)
	{
		if(m_CurrentEnemyWave == null)
			return;

		if(m_CurrentEnemyWave.HasUnitsRemaining)
		{
			m_EnemySpawnTimer += a_DeltaTime;
			float interval = m_CurrentEnemyWave.UnitSpawnInterval;
			if(m_EnemySpawnTimer >= interval)
			{
				m_EnemySpawnTimer = (interval == float.MaxValue) ? 0.0f : m_EnemySpawnTimer - interval;
				SpawnWaveUnit(m_CurrentEnemyWave.GetRandomUnitTypeToSpawn());
			}
		}
		else
		{
			m_EnemyWaveGapTimer += a_DeltaTime;
			if(m_EnemyWaveGapTimer >= m_TimeBetweenWaves || m_SpawnedEnemies.Count == 0)
				StartNextEnemyWave();
		}
	}

	/// <summary>
	/// Teleporters are spawned as UnitType.ChemicalWeapon and scythes as UnitType.Fighter (see
	/// Util.EnemyWave). Drones, teleporters and scythes are the level's special spawns.
	/// </summary>
	private void SpawnWaveUnit(Util.UnitType a_Type)
	{
		switch(a_Type)
		{
			case Util.UnitType.NumEnemies:
				return;
			case Util.UnitType.Drone:
				if(m_LevelBehaviour != null)
					m_LevelBehaviour.OnSpawnLevelSpecial();
				SpawnDrone();
				return;
			case Util.UnitType.ChemicalWeapon:
				if(m_LevelBehaviour != null)
					m_LevelBehaviour.OnSpawnLevelSpecial();
				SpawnTeleporter();
				return;
			case Util.UnitType.Fighter:
				if(m_LevelBehaviour != null)
					m_LevelBehaviour.OnSpawnLevelSpecial();
				break;
			case Util.UnitType.Sniper:
				SpawnSniper();
				return;
		}

		SpawnPoint spawnPoint = GetRandomSpawnPoint(a_Type);
		if(spawnPoint == null)
		{
			Debug.LogWarning("LevelManager: no spawn point can spawn " + a_Type);
			return;
		}

		SpawnUnit(a_Type, spawnPoint.RandomSpawnPosition());
	}

	private void StartNextHumanWave()
	{
		m_CurrentHumanWave = null;

		if(m_LevelBehaviour == null || m_LevelBehaviour.m_HumanWaves == null || m_LevelBehaviour.m_HumanWaves.Length == 0)
			return;

		Util.HumanWave[] waves = m_LevelBehaviour.m_HumanWaves;

		m_HumanWaveIndex++;
		if(m_HumanWaveIndex >= waves.Length)
		{
			int total = 0;
			foreach(Util.HumanWave wave in waves)
			{
				total += wave.m_NumHumans;
			}

			if(!m_RepeatWaves || total == 0)
				return;

			m_HumanWaveIndex = 0;
		}

		m_CurrentHumanWave = waves[m_HumanWaveIndex];
		m_HumansSpawnedInWave = 0;
		m_HumanSpawnTimer = m_CurrentHumanWave.HumanSpawnInterval;
		m_HumanWaveGapTimer = 0.0f;
	}

	private void UpdateHumanWaves(float a_DeltaTime)
	{
		if(m_CurrentHumanWave == null)
			return;

		if(m_HumansSpawnedInWave < m_CurrentHumanWave.m_NumHumans)
		{
			m_HumanSpawnTimer += a_DeltaTime;
			float interval = m_CurrentHumanWave.HumanSpawnInterval;
			if(m_HumanSpawnTimer >= interval)
			{
				m_HumanSpawnTimer = (interval == float.MaxValue) ? 0.0f : m_HumanSpawnTimer - interval;
				m_HumansSpawnedInWave++;

				SpawnPoint spawnPoint = GetRandomSpawnPoint(Util.UnitType.Human);
				if(spawnPoint != null)
					SpawnUnitAt(Util.UnitType.Human, spawnPoint.RandomSpawnPosition());
				else
					Debug.LogWarning("LevelManager: no spawn point can spawn humans");
			}
		}
		else
		{
			m_HumanWaveGapTimer += a_DeltaTime;
			if(m_HumanWaveGapTimer >= m_TimeBetweenWaves || m_SpawnedHumans.Count == 0)
				StartNextHumanWave();
		}
	}

	#endregion

	#region Spawn points

	public void AddNewSpawnPoint(SpawnPoint a_SpawnPoint)
	{
		if(a_SpawnPoint != null && !m_SpawnPoints.Contains(a_SpawnPoint))
			m_SpawnPoints.Add(a_SpawnPoint);
	}

	public void RemoveSpawnPoint(SpawnPoint a_SpawnPoint)
	{
		m_SpawnPoints.Remove(a_SpawnPoint);
	}

	/// <summary>
	/// A random registered spawn point whose m_SpawnableUnits holds a_Type; a_RoofIndex other than
	/// -2 also asks for that roof. Null when there is none.
	/// </summary>
	private SpawnPoint GetRandomSpawnPoint(Util.UnitType a_Type, int a_RoofIndex = -2)
	{
		List<SpawnPoint> candidates = new List<SpawnPoint>();
		foreach(SpawnPoint spawnPoint in m_SpawnPoints)
		{
			if(spawnPoint == null || !spawnPoint.gameObject.active || spawnPoint.m_SpawnableUnits == null)
				continue;

			if(a_RoofIndex != -2 && spawnPoint.m_RoofIndex != a_RoofIndex)
				continue;

			if(System.Array.IndexOf(spawnPoint.m_SpawnableUnits, a_Type) >= 0)
				candidates.Add(spawnPoint);
		}

		if(candidates.Count == 0)
			return null;

		return candidates[Random.Range(0, candidates.Count)];
	}

	#endregion

	#region Spawning

	/// <summary>
	/// Takes a unit of a_Type from its pool and puts it at a_Position (used by the chemical
	/// weapon pod to teleport in aliens). Aliens get the current wave's health multiplier.
	/// </summary>
	public void SpawnUnit(Util.UnitType a_Type, Vector3 a_Position)
	{
		GameObject unit = SpawnUnitAt(a_Type, a_Position);

		if(unit != null && a_Type == Util.UnitType.Alien && m_CurrentEnemyWave != null)
		{
			enemy unitEnemy = unit.GetComponent<enemy>();
			if(unitEnemy != null)
			{
				unitEnemy.m_MaxHealth = unitEnemy.m_BaseMaxHealth * m_CurrentEnemyWave.m_AlienHealthMultiplier;
				unitEnemy.m_CurrentHealth = unitEnemy.m_MaxHealth;
			}
		}
	}

	/// <summary>
	/// A drone from its pool at a drone spawn point, given one of that point's drone routes.
	/// </summary>
	public void SpawnDrone()
	{
		SpawnPoint spawnPoint = GetRandomSpawnPoint(Util.UnitType.Drone);
		if(spawnPoint == null)
		{
			Debug.LogWarning("LevelManager: no spawn point can spawn drones");
			return;
		}

		SpawnPoint.DroneSpawnData droneSpawnData = spawnPoint.RandomDroneSpawnData;
		if(droneSpawnData == null)
			return;

		GameObject drone = SpawnUnitAt(Util.UnitType.Drone, spawnPoint.RandomSpawnPosition());
		if(drone == null)
			return;

		DroneManager droneManager = drone.GetComponent<DroneManager>();
		if(droneManager != null)
			droneManager.m_DroneSpawnData = droneSpawnData;
	}

	/// <summary>
	/// A teleporter (chemical weapon pod) from its pool, dropped onto a teleporter spawn point.
	/// </summary>
	public void SpawnTeleporter()
	{
		SpawnPoint spawnPoint = GetRandomSpawnPoint(Util.UnitType.ChemicalWeapon);
		if(spawnPoint == null)
		{
			Debug.LogWarning("LevelManager: no spawn point can spawn teleporters");
			return;
		}

		Vector3 target = spawnPoint.RandomSpawnPosition();
		GameObject teleporter = SpawnUnitAt(Util.UnitType.ChemicalWeapon, target);
		if(teleporter == null)
			return;

		ChemicalWeaponManager chemicalWeaponManager = teleporter.GetComponentInChildren<ChemicalWeaponManager>();
		if(chemicalWeaponManager != null)
			chemicalWeaponManager.BeginDropSequence(target);
	}

	/// <summary>
	/// A walker summoned by a drone: it appears at one of the route's walker spawn points and
	/// walks to one of its rally points. Null when no walker is free.
	/// </summary>
	public GameObject SpawnWalker(SpawnPoint.DroneSpawnData a_DroneSpawnData)
	{
		SpawnPoint spawnPoint = (a_DroneSpawnData != null) ? a_DroneSpawnData.RandomWalkerSpawnPoint : null;
		if(spawnPoint == null)
			spawnPoint = GetRandomSpawnPoint(Util.UnitType.Walker);
		if(spawnPoint == null)
		{
			Debug.LogWarning("LevelManager: no spawn point can spawn walkers");
			return null;
		}

		GameObject walker = SpawnUnitAt(Util.UnitType.Walker, spawnPoint.RandomSpawnPosition());
		if(walker == null)
			return null;

		ai_Walker walkerAI = walker.GetComponent<ai_Walker>();
		if(walkerAI != null && a_DroneSpawnData != null)
			walkerAI.MoveToPosition(a_DroneSpawnData.RandomWalkerRallyPosition);

		return walker;
	}

	/// <summary>
	/// A sniper goes onto a roof that still has a free sniper spot, at a spawn point of that roof,
	/// and steers on the roof grid.
	/// </summary>
	private void SpawnSniper()
	{
		SniperManager sniperManager = (LevelAssetHookup.m_AssetHookupScript != null) ? LevelAssetHookup.m_AssetHookupScript.m_sniperManager : null;
		if(sniperManager == null)
		{
			Debug.LogWarning("LevelManager: no sniper manager, so no snipers");
			return;
		}

		int roofIndex = sniperManager.GetRandomFreeRoof();
		if(roofIndex < 0)
			return;

		SpawnPoint spawnPoint = GetRandomSpawnPoint(Util.UnitType.Sniper, roofIndex);
		if(spawnPoint == null)
		{
			Debug.LogWarning("LevelManager: no sniper spawn point on roof " + roofIndex);
			return;
		}

		GameObject sniper = SpawnUnitAt(Util.UnitType.Sniper, spawnPoint.RandomSpawnPosition());
		if(sniper == null)
			return;

		ai_Alien_Sniper sniperAI = sniper.GetComponent<ai_Alien_Sniper>();
		if(sniperAI != null)
			sniperAI.m_RoofIndex = roofIndex;
		sniperManager.ReportSniperSpawn(roofIndex);

		PathManagerComponent roofPathManager = LevelAssetHookup.m_AssetHookupScript.m_RoofPathManager;
		if(roofPathManager != null)
		{
			ai_UnitLogic unitLogic = sniper.GetComponent<ai_UnitLogic>();
			if(unitLogic != null)
			{
				unitLogic.m_PathManager = roofPathManager;
			}
			SteeringAgentComponent steeringAgent = sniper.GetComponentInChildren<SteeringAgentComponent>();
			if(steeringAgent != null)
				steeringAgent.m_pathManager = roofPathManager;
		}
	}

	/// <summary>
	/// Hands out a free unit of a_Type from the first unit pool of that type that has one, puts it
	/// at a_Position facing the dropship and records it as spawned. Null when every such pool is
	/// in use (or there is none).
	/// </summary>
	private GameObject SpawnUnitAt(Util.UnitType a_Type, Vector3 a_Position)
	{
		UnitSpawnPoolManager pool = GetPoolWithFreeUnit(a_Type);
		if(pool == null)
		{
			Debug.LogWarning("LevelManager: no free " + a_Type + " in the spawn pools");
			return null;
		}

		WirePoolUnits(pool);

		GameObject unit = pool.GetFreeGameObject();
		if(unit == null)
			return null;

		unit.transform.position = a_Position;

		// A unit whose scripts sit on a child (a human in its container) stands there itself.
		enemy unitEnemy = unit.GetComponentInChildren<enemy>();
		if(unitEnemy != null && unitEnemy.gameObject != unit)
			unitEnemy.transform.position = a_Position;

		if(LevelAssetHookup.m_AssetHookupScript != null && LevelAssetHookup.m_AssetHookupScript.m_Dropship != null)
		{
			Vector3 toDropship = LevelAssetHookup.m_AssetHookupScript.m_Dropship.transform.position - a_Position;
			toDropship.y = 0.0f;
			if(toDropship.sqrMagnitude > 0.01f)
				unit.transform.rotation = Quaternion.LookRotation(toDropship);
		}

		if(a_Type == Util.UnitType.Human)
		{
			if(!m_SpawnedHumans.Contains(unit))
				m_SpawnedHumans.Add(unit);
		}
		else
		{
			if(!m_SpawnedEnemies.Contains(unit))
				m_SpawnedEnemies.Add(unit);
		}

		return unit;
	}

	/// <summary>
	/// Units cloned into a pool before LevelAssetHookup wired the prefabs get the same wiring (the
	/// dropship, and the sniper manager for snipers) before they are switched on, since a unit
	/// takes its goal from it as it is enabled.
	/// </summary>
	private void WirePoolUnits(UnitSpawnPoolManager a_Pool)
	{
		LevelAssetHookup hookup = LevelAssetHookup.m_AssetHookupScript;
		if(hookup == null)
			return;

		foreach(GameObject pooled in a_Pool.m_Pool)
		{
			if(pooled == null || pooled.active)
				continue;

			ai_BehaviourCollection behaviour = pooled.GetComponent<ai_BehaviourCollection>();
			if(behaviour != null && behaviour.m_Dropship == null)
				behaviour.m_Dropship = hookup.m_Dropship;

			ai_Alien_Sniper sniper = behaviour as ai_Alien_Sniper;
			if(sniper != null && sniper.m_SniperManager == null)
				sniper.m_SniperManager = hookup.m_sniperManager;
		}
	}

	private UnitSpawnPoolManager GetPoolWithFreeUnit(Util.UnitType a_Type)
	{
		foreach(UnitSpawnPoolManager pool in m_SpawnPools)
		{
			if(pool == null || pool.m_UnitType != a_Type || pool.m_Pool == null || pool.m_Prefab == null)
				continue;

			foreach(GameObject pooled in pool.m_Pool)
			{
				if(pooled != null && !pooled.active)
					return pool;
			}
		}
		return null;
	}

	private GameObjectPoolManager GetPoolOf(GameObject a_Unit)
	{
		foreach(UnitSpawnPoolManager pool in m_SpawnPools)
		{
			if(pool != null && pool.m_Pool != null && System.Array.IndexOf(pool.m_Pool, a_Unit) >= 0)
				return pool;
		}
		foreach(GameObjectPoolManager pool in m_GOPools)
		{
			if(pool != null && pool.m_Pool != null && System.Array.IndexOf(pool.m_Pool, a_Unit) >= 0)
				return pool;
		}
		return null;
	}

	/// <summary>
	/// Units that were switched off elsewhere (a drone that retreated, a human that left) are no
	/// longer counted as spawned.
	/// </summary>
	private void RemoveInactiveUnits()
	{
		m_SpawnedEnemies.RemoveAll(IsGone);
		m_SpawnedHumans.RemoveAll(IsGone);
	}

	private static bool IsGone(GameObject a_Unit)
	{
		return a_Unit == null || !a_Unit.active;
	}

	public List<GameObject> GetAllSpawnedEnemies()
	{
		RemoveInactiveUnits();
		return m_SpawnedEnemies;
	}

	public List<GameObject> GetAllSpawnedHumans()
	{
		RemoveInactiveUnits();
		return m_SpawnedHumans;
	}

	/// <summary>
	/// Empties every unit and object pool (before leaving or restarting the level), so pooled
	/// objects do not carry over into the next level.
	/// </summary>
	public void DePopulateSpawnPools()
	{
		foreach(UnitSpawnPoolManager pool in m_SpawnPools)
		{
			if(pool != null)
				pool.DePopulateSpawnPool();
		}
		foreach(GameObjectPoolManager pool in m_GOPools)
		{
			if(pool != null)
				pool.DePopulateSpawnPool();
		}

		m_SpawnedEnemies.Clear();
		m_SpawnedHumans.Clear();
	}

	#endregion

	#region Unit bookkeeping

	/// <summary>
	/// A unit died. Kills made by the player (a_Killer null, or without an enemy component of
	/// another unit type) are counted per unit type and per weapon for the statistics and shown on
	/// the kills text; teleporters (UnitType.ChemicalWeapon) are counted by type but not on the
	/// kills text. Humans are never counted as kills. The unit then goes back to its pool; a
	/// walker plays its death first and gives itself back (DisableUnit), and a teleporter's remains
	/// stay where they are.
	/// </summary>
	public void OnUnitKilled(Util.UnitType a_Type, GameObject a_Unit, GameObject a_Killer, WeaponTypes a_WeaponType)
	{
		if(a_Type != Util.UnitType.Human && a_Type != Util.UnitType.Player && IsPlayerKill(a_Killer))
		{
			AddCount(m_UnitKills, a_Type);
			AddCount(m_WeaponKills, a_WeaponType);

			if(a_Type != Util.UnitType.ChemicalWeapon)
				LevelAssetHookup.m_AssetHookupScript.m_KillsText.ReportKill(a_Unit);
		}

		if(a_Type == Util.UnitType.Walker)
			return;

		if(a_Type == Util.UnitType.ChemicalWeapon)
		{
			// the destructible part of a teleporter may sit below the spawned object
			for(Transform part = (a_Unit != null) ? a_Unit.transform : null; part != null; part = part.parent)
			{
				m_SpawnedEnemies.Remove(part.gameObject);
			}
			return;
		}

		DisableUnit(a_Type, a_Unit);
	}

	private static bool IsPlayerKill(GameObject a_Killer)
	{
		if(a_Killer == null)
			return true;

		enemy killerUnit = a_Killer.GetComponentInChildren<enemy>();
		return killerUnit == null || killerUnit.m_UnitType == Util.UnitType.Player;
	}

	private static void AddCount<T>(Dictionary<T, int> a_Counts, T a_Key)
	{
		int count;
		a_Counts.TryGetValue(a_Key, out count);
		a_Counts[a_Key] = count + 1;
	}

	/// <summary>
	/// Takes a unit out of play: it stops counting as spawned and goes back to its pool (switched
	/// off).
	/// </summary>
	public void DisableUnit(Util.UnitType a_Type, GameObject a_Unit)
	{
		if(a_Unit == null)
			return;

		// A human's scripts sit on its "Human" child; the pooled object is the container above it.
		for(Transform part = a_Unit.transform.parent; part != null && GetPoolOf(a_Unit) == null; part = part.parent)
		{
			if(GetPoolOf(part.gameObject) != null)
				a_Unit = part.gameObject;
		}

		bool wasSpawned = m_SpawnedEnemies.Remove(a_Unit);
		wasSpawned |= m_SpawnedHumans.Remove(a_Unit);

		GameObjectPoolManager pool = GetPoolOf(a_Unit);
		if(pool != null && (wasSpawned || a_Unit.active))
			pool.FreeObject(a_Unit);
		else
			a_Unit.SetActiveRecursively(false);
	}

	/// <summary>
	/// A human reached the dropship: it counts as saved (statistics and the rescue counter) while
	/// the level runs, and leaves the level.
	/// </summary>
	public void OnHumanSaved(GameObject a_Human)
	{
		// Once the level is over its counts have gone to the statistics.
		if(!m_GameEnded)
		{
			if(StatsManager.Instance != null)
				StatsManager.Instance.IncreaseTotalNumOfSaves(1);

			m_LivesLeftText.ReportBreach(a_Human.GetComponent<enemy>());
		}

		DisableUnit(Util.UnitType.Human, a_Human);
	}

	/// <summary>
	/// The level is lost (zombies reached the dropship, or it was destroyed): the clock stops, the
	/// level's end hook runs, the evacuation starts (Warnings fades out to the outro and the main
	/// menu) and the level's counts go to the statistics, where the missions read them. Only the
	/// first call does anything.
	/// </summary>
	public void EndGame()
	{
		if(m_GameEnded)
			return;

		m_GameEnded = true;
		gameStarted = false;
		m_FadingIn = false;

		if(m_TimeKeeper != null)
			m_TimeKeeper.EndGame();

		if(m_LevelBehaviour != null)
			m_LevelBehaviour.OnLevelEnd();

		m_Warnings.StartEvacuate();

		ReportLevelStats();
	}

	private void ReportLevelStats()
	{
		StatsManager statsManager = StatsManager.Instance;
		if(statsManager == null)
			return;

		statsManager.IncreaseNumOfKills(m_UnitKills);

		// Only weapons the statistics keep a slot for.
		Dictionary<WeaponTypes, int> weaponKills = new Dictionary<WeaponTypes, int>();
		int numWeaponSlots = (statsManager.TotalNumKillsPerWeapon != null) ? statsManager.TotalNumKillsPerWeapon.Length : 0;
		foreach(KeyValuePair<WeaponTypes, int> kills in m_WeaponKills)
		{
			if((int)kills.Key >= 0 && (int)kills.Key < numWeaponSlots)
				weaponKills.Add(kills.Key, kills.Value);
		}
		statsManager.IncreaseNumOfKillsPerWeapon(weaponKills);

		statsManager.UpdateLevelStats();
	}

	#endregion
}
