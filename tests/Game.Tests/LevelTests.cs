using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Starts a level the way a player does and reaches into its scene.</summary>
static class Level
{
	public const string First = "scGameLevel_Master";

	// The gamepad's buttons as the controller input manager binds them by default.
	public const KeyCode PadFire = KeyCode.JoystickButton0, PadReload = KeyCode.JoystickButton2, PadNextWeapon = KeyCode.JoystickButton5, PadPrevWeapon = KeyCode.JoystickButton4, PadHellfire = KeyCode.JoystickButton8, PadRedeemer = KeyCode.JoystickButton9;

	/// <summary>From the main menu: Play, then the level select's launch button (Day 1).</summary>
	public static void StartFromMenu()
	{
		TestGame.StartToMainMenu();
		LaunchFromMenu();
	}

	public static void LaunchFromMenu()
	{
		Assert.True(Scenes.Tap("btnPlay"));
		Engine.Step(2);
		Assert.True(Scenes.Tap("btnLaunchLevel"));
		// a new player is asked for a name first
		GameObject nameDialog = null;
		Assert.True(Engine.RunUntil(() => rzr_LevelLoadManager.Instance.IsLoadingLevel || ((nameDialog = GameObject.Find("PopupDialogWindow")) != null && nameDialog.active), 60));
		if (!rzr_LevelLoadManager.Instance.IsLoadingLevel)
		{
			Scenes.Popup().m_TextField.Text = "Pilot";
			Assert.True(Scenes.Tap("btnPopupOkay"));
		}
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == First && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 600));
	}

	/// <summary>Starts the level and runs it until the fade-in is over and the waves run.</summary>
	public static LevelManager StartAndPlay()
	{
		TestGame.StartToMainMenu();
		return LaunchAndPlay();
	}

	/// <summary>From the menu: launches the level and runs it until the fade-in is over and the waves run.</summary>
	public static LevelManager LaunchAndPlay()
	{
		LaunchFromMenu();
		Assert.True(Engine.RunUntil(() => LevelManager.m_LevelManager != null && LevelManager.m_LevelManager.gameStarted, 300));
		return LevelManager.m_LevelManager;
	}

	/// <summary>The count a HUD label shows, e.g. 2 on "K 002" (KillsText) or "R 002" (RescuedText).</summary>
	public static int Count(string label)
	{
		string text = TestGame.Find<SpriteText>(label).Text;
		return int.Parse(text.Substring(text.LastIndexOf(' ') + 1));
	}

	public static int Kills { get { return Count("KillsText"); } }

	public static scrWeaponManager Weapons { get { return TestGame.Find<scrWeaponManager>("WeaponManager"); } }

	/// <summary>Turns the camera rig, which carries the weapons, toward a point.</summary>
	public static void Aim(Vector3 target)
	{
		MouseNTouchControl steering = TestGame.Find<MouseNTouchControl>("GameCamera");
		Transform rig = Weapons.weapons[0].transform;
		steering.SetOrientation(Quaternion.LookRotation(target - rig.position));
	}

	public static List<GameObject> Spawned(Util.UnitType type)
	{
		List<GameObject> units = new List<GameObject>();
		foreach (GameObject go in LevelManager.m_LevelManager.GetAllSpawnedEnemies())
		{
			enemy unit = go.GetComponentInChildren<enemy>();
			if (unit != null && unit.m_UnitType == type) units.Add(go);
		}
		return units;
	}

	/// <summary>
	/// The next pickup that gives cash, or ammo. Pickups of the other kind are shot to make room for
	/// the next one, and zombies that come near are shot first, as they would end the level.
	/// </summary>
	public static UpgradesPickup Pickup(bool cash)
	{
		UpgradesPickup wanted = null;
		Assert.True(Engine.RunUntil(() =>
		{
			GameObject zombie = Spawned(Util.UnitType.Zombie1).Find(z => z.transform.position.magnitude < 35f);
			Vector3? target = zombie != null ? zombie.transform.position + Vector3.up : (Vector3?)null;
			wanted = null;
			foreach (UpgradesPickup pickup in Object.FindObjectsOfType(typeof(UpgradesPickup)))
			{
				if (pickup.m_IncreaseAmmo != cash) wanted = pickup;
				else if (target == null) target = pickup.transform.position;
			}
			if (target != null) Aim(target.Value);
			if (target != null) Engine.HoldKey(PadFire);
			else Engine.ReleaseKey(PadFire);
			return zombie == null && wanted != null;
		}, 30 * 120));
		Engine.ReleaseKey(PadFire);
		Engine.Step(1);
		return wanted;
	}

	/// <summary>Fires the current weapon at the pickup until it is collected (after a reload, if one is due).</summary>
	public static void Shoot(UpgradesPickup pickup)
	{
		Engine.HoldKey(PadFire);
		Assert.True(Engine.RunUntil(() =>
		{
			Aim(pickup.transform.position);
			return !pickup.gameObject.active;
		}, 30 * 8));
		Engine.ReleaseKey(PadFire);
	}
}

public class LevelTests
{
	[Fact]
	public void ALevelStartsFromTheLevelButtonAndSpawnsItsFirstWave()
	{
		Level.StartFromMenu();
		LevelManager level = LevelManager.m_LevelManager;
		Assert.NotNull(level);
		Assert.True(level.m_FadingIn);
		Assert.False(level.gameStarted);

		Assert.True(Engine.RunUntil(() => level.gameStarted, 300));
		Assert.False(level.m_FadingIn);
		Assert.True(level.m_TimeKeeper.b_gameStarted);

		// the first wave's first unit comes at once, from a spawn point that can spawn it
		Engine.Step(1);
		List<GameObject> enemies = level.GetAllSpawnedEnemies();
		Assert.NotEmpty(enemies);
		foreach (GameObject unit in enemies)
		{
			Assert.True(unit.active);
			Assert.True(unit.transform.position.z > 20f);
			// on the radar and the HUD
			Assert.Contains(Object.FindObjectsOfType(typeof(RadarContact)), c => ((RadarContact)c).objectonRadarGO == unit);
			Assert.Contains(Object.FindObjectsOfType(typeof(HUDContact)), c => ((HUDContact)c).objectonRadarGO == unit);
		}
	}

	[Fact]
	public void ZombiesReachingTheDropshipEndTheGameAndTheEvacuationGoesBackToTheMainMenu()
	{
		LevelManager level = Level.StartAndPlay();
		Warnings warnings = TestGame.Find<Warnings>("Warnings");

		Vector3 dropship = GameObject.Find("Dropship").transform.position;
		float closest = float.MaxValue;
		Assert.True(Engine.RunUntil(() =>
		{
			foreach (GameObject zombie in Level.Spawned(Util.UnitType.Zombie1))
				closest = Mathf.Min(closest, Vector3.Distance(zombie.transform.position, dropship));
			return level.m_TimeKeeper.b_gameOver;
		}, 30 * 90));
		Assert.InRange(closest, 0f, 7f);
		Assert.Empty(Level.Spawned(Util.UnitType.Zombie1).FindAll(z => Vector3.Distance(z.transform.position, dropship) <= 6.5f));
		Assert.False(level.gameStarted);
		Assert.True(level.m_TimeKeeper.b_gameOver);
		Assert.True(warnings.IsEvacuating);

		// the evacuation message, the fade to black, the outro, then the main menu
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 30 * 30));
	}

	[Fact]
	public void AFinishedLevelUpdatesTheStatisticsAChallengeAndThePlayersScoresOnTheServer()
	{
		string userId = AccountTests.StartWithStoredAccount("Vasquez", ServerManager.RegionName.UK);
		TestGame.Server.AddUser(userId, "Vasquez");
		TestGame.GoToMainMenu();
		Level.LaunchFromMenu();
		LevelManager level = LevelManager.m_LevelManager;
		Assert.True(Engine.RunUntil(() => level.gameStarted, 300));

		// two aliens shot down, then the zombies overrun the dropship
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Alien).Count >= 2, 30 * 10));
		foreach (GameObject alien in Level.Spawned(Util.UnitType.Alien))
			alien.GetComponent<enemy>().TakeHit(GameObject.Find("Dropship"), 1000, WeaponTypes.Bofors);
		Assert.True(Engine.RunUntil(() => level.m_TimeKeeper.b_gameOver, 30 * 90));
		int saves = Level.Count("RescuedText");
		Assert.Equal(2, Level.Kills);
		LevelStats stats = StatsManager.Instance.m_AllLevelStats[Level.First];
		Assert.Equal(2, stats.NumberOfKills);
		Assert.Equal(saves, stats.NumberOfSaves);
		Assert.Equal(2, stats.NumberOfKillsPerWeapon[(int)WeaponTypes.Bofors]);

		// back on the main menu: the score screen, the first challenge (total kills) counts the level
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 30 * 30));
		Engine.Step(2);
		Assert.True(ScoreManager.m_HasShownScores);
		Assert.EndsWith("002", TestGame.Find<SpriteText>("lblScoreKills").Text);
		ChallengeManager challenges = TestGame.Find<ChallengeManager>("ChallengeManager");
		Assert.Equal(ChallengeManager.ChallengeType.TotalKills, challenges.challenges[0].type);
		Assert.Equal(2, challenges.challenges[0].GetStatus());

		// the scores reach the server: total kills, saves and the level's high score
		Assert.True(TestGame.Until(() => TestGame.Server.GetRequestLog().Exists(r => r.StartsWith("H|" + userId + "|") && r.Contains("|L1|") && r.Contains("Highscore"))));
		string submitted = TestGame.Server.GetRequestLog().FindLast(r => r.StartsWith("H|" + userId + "|") && r.Contains("|L1|") && r.Contains("Highscore"));
		Assert.Contains("|D|Kills|2|", submitted);
		Assert.Contains("|D|Saves|" + saves + "|", submitted);
		Assert.Contains("|D|Highscore|" + (2 + saves) + "|", submitted);

		// shown once: the menu coming back again does not count the level a second time
		rzr_LevelLoadManager.Instance.LoadLevel(Scenes.MainMenu);
		Assert.True(Engine.RunUntil(() => !rzr_LevelLoadManager.Instance.IsLoadingLevel && GameObject.Find("ChallengeManager") != null && TestGame.Find<ChallengeManager>("ChallengeManager") != challenges, 600));
		Engine.Step(2);
		Assert.Equal(2, TestGame.Find<ChallengeManager>("ChallengeManager").challenges[0].GetStatus());
	}
}
