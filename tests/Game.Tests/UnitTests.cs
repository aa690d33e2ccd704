/*
 * Plays levels through the Level and Engine helpers and follows single units: a civilian reaching
 * the dropship, the wave sequence with the level's spawn hooks, a drone calling in a walker, and a
 * teleporter dropping shields and aliens. Waits go through Engine.RunUntil with limits written as
 * 30 times a count. Pooled units that leave play are checked as both inactive and gone from the
 * level's spawn lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UnitTests
{
	[Fact]
	public void ACivilianRunsToTheDropshipAndIsCountedAsSaved()
	{
		LevelManager level = Level.StartAndPlay();
		int savesBefore = StatsManager.Instance.TotalNumSaves;
		// Waits up to 30 * 5 for the first civilian to spawn.
		Assert.True(Engine.RunUntil(() => level.GetAllSpawnedHumans().Count > 0, 30 * 5));
		GameObject container = level.GetAllSpawnedHumans()[0];
		Transform human = container.transform.Find("Human");
		Vector3 dropship = GameObject.Find("Dropship").transform.position;
		float start = Vector3.Distance(human.position, dropship);
		// Starting over 30 units away shows the later save comes from the run, not from a spawn
		// beside the dropship.
		Assert.True(start > 30f);

		Assert.True(Engine.RunUntil(() => StatsManager.Instance.TotalNumSaves > savesBefore, 30 * 60));
		// Exactly one more save: the civilian is counted once.
		Assert.Equal(savesBefore + 1, StatsManager.Instance.TotalNumSaves);
		// The HUD counter shows the save count padded to three digits after the R.
		Assert.Equal("R 001", TestGame.Find<SpriteText>("RescuedText").Text);
		// it left the level: the whole container went back to its pool
		Assert.False(container.active);
		Assert.DoesNotContain(container, level.GetAllSpawnedHumans());
	}

	[Fact]
	public void WavesRunInOrderAndTheDifficultWaveCallsTheLevelsHook()
	{
		Level.StartFromMenu();
		LevelManager level = LevelManager.m_LevelManager;
		Util.EnemyWave[] waves = level.m_LevelBehaviour.m_EnemyWaves;
		int firstWave = waves[0].TotalWaveUnitCount;
		// The first wave's 3 units are two aliens and one zombie, as checked below.
		Assert.Equal(3, firstWave);
		// the level's hooks (its DefaultLevelSpawnDetails) log each call
		List<string> hooks = new List<string>();
		// Substring(29) drops the 29-character prefix, leaving the hook's name.
		System.Action<LogType, string> listen = (type, text) => { if (text.StartsWith("Default Level Spawn Details: ")) hooks.Add(text.Substring(29)); };
		// Removed again before the final assertion, so it collects nothing from later tests.
		Debug.LogWritten += listen;

		Assert.True(Engine.RunUntil(() => level.gameStarted, 300));
		Assert.Equal(new[] { "OnLevelBegin" }, hooks);

		// the first wave spawns all its units over its spawn time, and no more
		Engine.RunFor(waves[0].m_SpawnTimeTotal + 1f);
		// After the spawn time plus a second, the count equals the wave total and no further hook
		// has fired.
		Assert.Equal(firstWave, level.GetAllSpawnedEnemies().Count);
		Assert.Equal(2, Level.Spawned(Util.UnitType.Alien).Count);
		Assert.Single(Level.Spawned(Util.UnitType.Zombie1));
		Assert.Equal(new[] { "OnLevelBegin" }, hooks);

		// the next wave comes when the first is cleared, and it is a difficult one
		GameObject dropship = GameObject.Find("Dropship");
		// ToArray copies the list, since killed units leave it while the loop runs.
		foreach (GameObject unit in level.GetAllSpawnedEnemies().ToArray())
			unit.GetComponent<enemy>().TakeHit(dropship, 1000, WeaponTypes.AutoCannon);
		// Two frames for the level to notice the cleared wave and start the next.
		Engine.Step(2);
		Assert.Equal(new[] { "OnLevelBegin", "SpawnDifficultOpponents" }, hooks);
		Assert.Single(level.GetAllSpawnedEnemies());
		// its aliens are tougher
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Alien).Count > 0, 30 * 10));
		// Difficult aliens get 1.5 times 100 health, that is 150, within 0.01.
		Assert.Equal(1.5f * 100f, Level.Spawned(Util.UnitType.Alien)[0].GetComponent<enemy>().m_MaxHealth, 0.01f);

		// EndGame is called twice, yet the hook list below holds OnLevelEnd once.
		level.EndGame();
		level.EndGame();
		Debug.LogWritten -= listen;
		Assert.Equal(new[] { "OnLevelBegin", "SpawnDifficultOpponents", "OnLevelEnd" }, hooks);
	}

	[Fact]
	public void ADroneFliesItsRouteAndSummonsAWalkerThatWalksInAndFiresOnTheDropship()
	{
		LevelManager level = Level.StartAndPlay();
		Dropship dropship = TestGame.Find<Dropship>("Dropship");
		// Recharge off, so health lost to the walker's shot is not made up again.
		dropship.m_RechargeRate = 0;
		level.SpawnDrone();
		GameObject drone = Assert.Single(Level.Spawned(Util.UnitType.Drone));
		DroneManager flight = drone.GetComponent<DroneManager>();
		Vector3 rally = GameObject.Find("WalkerRallyPoint").transform.position;

		Assert.True(Engine.RunUntil(() => flight.m_State == DroneManager.DroneState.ScoutingArea, 30 * 10));
		// While scouting, the drone hovers within 2 units of the scout area.
		Assert.True(Vector3.Distance(GameObject.Find("DroneScoutArea").transform.position, drone.transform.position) < 2f);
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Walker).Count > 0, 30 * 15));
		GameObject walker = Level.Spawned(Util.UnitType.Walker)[0];
		// The walker appears within 4 units of its spawn point.
		Assert.True(Vector3.Distance(GameObject.Find("SpawnPointWalker").transform.position, walker.transform.position) < 4f);

		// the drone goes home and leaves; the walker takes up its position and fires
		Assert.True(Engine.RunUntil(() => !drone.active, 30 * 15));
		// Gone from the enemy list as well as inactive.
		Assert.DoesNotContain(drone, level.GetAllSpawnedEnemies());
		ai_Walker walking = walker.GetComponent<ai_Walker>();
		Assert.True(Engine.RunUntil(() => walking.m_State == ai_Walker.WalkerState.Shooting, 30 * 20));
		// The rally point is lifted to the walker's own height, so only horizontal distance
		// counts.
		Assert.True(Vector3.Distance(new Vector3(rally.x, walker.transform.position.y, rally.z), walker.transform.position) < 1f);
		float health = dropship.m_CurrentHealth;
		// Health must fall by at least one shot's damage, with 0.01 spare for float rounding.
		Assert.True(Engine.RunUntil(() => dropship.m_CurrentHealth <= health - walking.m_Damage + 0.01f, 30 * 8));
	}

	[Fact]
	public void ATeleporterLandsDropsItsShieldsAsCoverAndTeleportsInAliensUntilItIsShotDown()
	{
		LevelManager level = Level.StartAndPlay();
		level.SpawnTeleporter();
		// The teleporter is spawned under the ChemicalWeapon unit type.
		GameObject teleporter = Assert.Single(Level.Spawned(Util.UnitType.ChemicalWeapon));
		ChemicalWeaponManager drop = teleporter.GetComponentInChildren<ChemicalWeaponManager>();
		// It starts above 30 units, so the landing checked next is a descent.
		Assert.True(drop.transform.position.y > 30f);

		Assert.True(Engine.RunUntil(() => drop.m_State == ChemicalWeaponManager.ChemicalWeaponState.Landed, 30 * 10));
		Transform pod = drop.m_ChemicalPod.transform;
		Vector3 target = GameObject.Find("SpawnPointTeleporter").transform.position;
		// Horizontal distance only, within 3 units of its spawn point; height is checked on the
		// next line.
		Assert.True(new Vector2(pod.position.x - target.x, pod.position.z - target.z).magnitude < 3f);
		Assert.True(pod.position.y < 0.5f);
		// 30 frames after landing for the shields to settle.
		Engine.Step(30);
		foreach (ChemicalWeaponShield shield in drop.m_ShieldsParent.GetComponentsInChildren<ChemicalWeaponShield>())
		{
			// Kinematic and on the ground: each shield has stopped falling and stays put as cover.
			Assert.True(shield.m_RigidBody.isKinematic);
			Assert.True(shield.transform.position.y < 0.5f);
		}

		// aliens come through it every few seconds
		System.Func<int> aliensAround = () => Level.Spawned(Util.UnitType.Alien).FindAll(a => Vector3.Distance(a.transform.position, pod.position) < 6f).Count;
		Assert.True(Engine.RunUntil(() => aliensAround() > 0, 30 * 4));

		Engine.HoldKey(Level.PadFire);
		Assert.True(Engine.RunUntil(() =>
		{
			// Aim is renewed every frame while fire is held.
			Level.Aim(pod.position + Vector3.up);
			return !pod.gameObject.active;
		}, 30 * 5));
		Engine.ReleaseKey(Level.PadFire);
		Assert.DoesNotContain(teleporter, level.GetAllSpawnedEnemies());

		// counted by type for the statistics, not as one of the kills on the HUD
		int kills = Level.Kills;
		level.EndGame();
		Assert.Equal(1, StatsManager.Instance.GetTotalNumUnitsKilled((int)Util.UnitType.ChemicalWeapon));
		// The statistics hold one kill more than the HUD: the teleporter.
		Assert.Equal(kills, StatsManager.Instance.TotalNumKills - 1);
	}
}
