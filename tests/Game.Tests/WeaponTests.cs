/*
 * Plays levels with the weapons: mouse and touch aiming against the sensitivity setting, firing,
 * reloading and upgrading the minigun, switching weapons by keys and the select overlay, the 40mm
 * shell, the two special weapons, pickups, and destructible scenery. Tests hold or press keys
 * through Engine and call Level.Aim inside each wait, so a moving target stays covered every
 * frame. Tests that check a count in StatsManager first call EndGame. Ammo adds reserve and
 * magazine into one figure, so pickups and launches compare the same way for every weapon type.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WeaponTests
{
	[Fact]
	public void DraggingTheMouseOrAFingerTurnsTheAimAsFarAsTheSensitivitySettingSays()
	{
		TestGame.StartToMainMenu();
		// the highest setting turns twice as far as the default (0.5): 0.4 degrees a pixel
		TestGame.Run("tap btnOptions", "frames 1", "slide sliderSensitivity 1", "press Escape", "frames 2");
		Level.LaunchAndPlay();
		Transform yaw = GameObject.Find("GameCamera").GetComponent<MouseNTouchControl>().m_yawXForm;
		float start = yaw.localEulerAngles.y;

		// A 100-pixel drag, from 500 to 600, at 0.4 degrees a pixel turns the yaw 40 degrees.
		TestGame.Run("mouse 500 400", "hold Mouse0", "frames 1", "mouse 600 400", "frames 1", "release Mouse0", "frames 1");
		// Mathf.Repeat wraps the expected angle into 0–360 as localEulerAngles reports it;
		// compared to 2 decimals.
		Assert.Equal(Mathf.Repeat(start + 40f, 360f), yaw.localEulerAngles.y, 2);

		// A 50-pixel touch drag the other way, from 600 to 550, takes 20 degrees back, leaving
		// start + 20.
		TestGame.Run("touch 600 400", "touch 550 400", "frames 1", "lift");
		Assert.Equal(Mathf.Repeat(start + 20f, 360f), yaw.localEulerAngles.y, 2);
	}

	[Fact]
	public void AShotFromTheMinigunKillsAnAlienAndTheKillIsCounted()
	{
		LevelManager level = Level.StartAndPlay();
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Alien).Count > 0, 30 * 10));
		GameObject alien = Level.Spawned(Util.UnitType.Alien)[0];
		enemy unit = alien.GetComponent<enemy>();

		Engine.HoldKey(Level.PadFire);
		// Read once fire is held; the first hit is any drop below this value.
		float health = unit.m_CurrentHealth;
		Assert.True(Engine.RunUntil(() =>
		{
			Level.Aim(alien.transform.position + Vector3.up);
			return unit.m_CurrentHealth < health;
		}, 30 * 5));
		// Still active after the first hit, so the flash is checked on a live unit.
		Assert.True(alien.active);
		// a hit that does not kill flashes it with the hit texture for a moment
		Texture skin = TestGame.Find<HitTextureHelper>("HitTextureHelper").m_HitTexture;
		Assert.Same(skin, alien.GetComponent<Renderer>().sharedMaterial.mainTexture);
		Engine.Step(2);
		// Two frames later its own texture is back.
		Assert.NotSame(skin, alien.GetComponent<Renderer>().sharedMaterial.mainTexture);
		Assert.True(Engine.RunUntil(() =>
		{
			Level.Aim(alien.transform.position + Vector3.up);
			return !unit.m_ImAlive;
		}, 30 * 5));
		Engine.Step(5);
		Engine.ReleaseKey(Level.PadFire);

		// counted once on the HUD, however long the gun goes on firing
		int kills = Level.Kills;
		// At least one, as the same fire may kill other aliens too.
		Assert.True(kills >= 1);
		// back in its pool, no longer in play
		Assert.False(alien.active);
		Assert.DoesNotContain(alien, level.GetAllSpawnedEnemies());
		// No radar contact still points at the dead alien.
		Assert.DoesNotContain(Object.FindObjectsOfType(typeof(RadarContact)), c => ((RadarContact)c).objectonRadarGO == alien);
		// the kills reach the statistics when the level ends
		level.EndGame();
		// The minigun is the only weapon fired, so its per-weapon count equals the HUD's kills.
		Assert.Equal(kills, StatsManager.Instance.GetTotalNumKillsPerWeapon((int)WeaponTypes.AutoCannon));
	}

	[Fact]
	public void HoldingTheFireButtonEmptiesTheMinigunWhichThenReloadsItsMagazine()
	{
		Level.StartAndPlay();
		scrWeaponManager weapons = Level.Weapons;
		Weapon minigun = weapons.CurrentWeapon;
		Assert.Equal(WeaponTypes.AutoCannon, minigun.type);
		// A 50-round magazine with no upgrades bought.
		Assert.Equal(50, minigun.RoundsLeft);
		// A fixed point 30 ahead, so nothing needs tracking while the magazine empties.
		Level.Aim(new Vector3(0f, 0f, 30f));
		// its reticle shows, and spreads as it fires
		Transform reticleLeft = minigun.crosshair.crosshairLeft;
		Assert.True(reticleLeft.gameObject.activeInHierarchy);
		float rest = reticleLeft.localPosition.x;

		TestGame.Run("hold btnFire");
		// Up to 30 * 20 to fire all 50 rounds.
		Assert.True(Engine.RunUntil(() => minigun.RoundsLeft == 0, 30 * 20));
		TestGame.Run("release btnFire", "frames 1");
		// The spread moved the left reticle piece more than 0.5 left of where it rested.
		Assert.True(reticleLeft.localPosition.x < rest - 0.5f);
		GameObject reloadText = TestGame.Find<Warnings>("Warnings").m_ReloadSpite.gameObject;
		Assert.True(reloadText.active);
		// The reload has begun: its start time is set above zero.
		Assert.True(minigun.ReloadStartTime > 0f);

		// six seconds to reload at the first upgrade level
		Engine.RunFor(5f);
		// Five seconds in, one short of the reload time, still empty.
		Assert.Equal(0, minigun.RoundsLeft);
		// the weapon's ammo display shows what the last shot left
		Assert.Equal("001", TestGame.Find<SpriteText>("Minigun 25mm Ammo").Text);
		Engine.RunFor(1.5f);
		// 1.5 more seconds passes the six: the magazine is full again.
		Assert.Equal(50, minigun.RoundsLeft);
		// and has drifted back
		Assert.Equal(rest, reticleLeft.localPosition.x, 2);
		Assert.False(reloadText.active);
		// The reload bar reads full.
		Assert.Equal(1f, weapons.m_ProgressBar.Value);
	}

	[Fact]
	public void ThePlayerSwitchesWeaponsWithTheKeysAndTheWeaponSelectButtons()
	{
		Level.StartAndPlay();
		scrWeaponManager weapons = Level.Weapons;

		// next weapon (gamepad): the 40mm, then the 105mm (each has ammo), and back with the previous
		Engine.PressKey(Level.PadNextWeapon);
		Engine.Step(2);
		Assert.Equal(WeaponTypes.Bofors, weapons.CurrentWeapon.type);
		// with its own reticle in place of the Minigun's
		Assert.True(weapons.CurrentWeapon.crosshair.gameObject.active);
		Assert.False(weapons.weapons[0].crosshair.gameObject.active);
		Engine.PressKey(Level.PadNextWeapon);
		Engine.Step(2);
		Assert.Equal(WeaponTypes.Mortar, weapons.CurrentWeapon.type);
		// Previous steps back one weapon, to the 40mm, not to the start of the list.
		Engine.PressKey(Level.PadPrevWeapon);
		Engine.Step(2);
		Assert.Equal(WeaponTypes.Bofors, weapons.CurrentWeapon.type);

		// the weapon select overlay: one button per weapon, with its ammo (the 40mm has no limit)
		Assert.True(Scenes.Tap("btnChangeWeapon"));
		Engine.Step(2);
		WeaponButton bofors = TestGame.Find<WeaponButton>("btnWeapon1");
		Assert.Equal(WeaponTypes.Bofors, bofors.Type);
		// The infinity symbol shows in place of a count on the 40mm.
		Assert.True(bofors.m_InfinitySymbol.active);
		WeaponButton rockets = TestGame.Find<WeaponButton>("btnWeapon4");
		Assert.Equal(WeaponTypes.RocketLauncher, rockets.Type);
		Assert.False(rockets.m_InfinitySymbol.active);
		// Ammo text padded to three digits: 5 rockets.
		Assert.Equal("005", rockets.m_AmmoText.Text);

		Assert.True(Scenes.Tap("btnWeapon4"));
		Engine.Step(1);
		Assert.Equal(WeaponTypes.RocketLauncher, weapons.CurrentWeapon.type);
		// Choosing a weapon closes the overlay.
		Assert.Null(GameObject.Find("btnWeapon4"));
		// The five rounds shown on the button are all in the magazine.
		Assert.Equal(5, weapons.CurrentWeapon.RoundsLeft);
	}

	[Fact]
	public void HellfireFromItsButtonBurnsTheUnitsAroundTheDropship()
	{
		LevelManager level = Level.StartAndPlay();
		scrWeaponManager weapons = Level.Weapons;
		// Special weapons are indexed by SpecialWeaponTypes, not by WeaponTypes.
		Weapon hellfire = weapons.specialWeapons[(int)InGameSupervisor.SpecialWeaponTypes.EngineBlast];
		Assert.Equal(1, hellfire.RoundsLeft);
		Vector3 dropship = GameObject.Find("Dropship").transform.position;
		// Waits up to 30 * 30 for a zombie within 25 units of the dropship.
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Zombie1).Exists(z => Vector3.Distance(z.transform.position, dropship) < 25f), 30 * 30));
		GameObject zombie = Level.Spawned(Util.UnitType.Zombie1).Find(z => Vector3.Distance(z.transform.position, dropship) < 25f);

		// the special weapons' buttons come up with the weapon select
		Assert.False(Scenes.Tap("btnHellfire"));
		Assert.True(Scenes.Tap("btnChangeWeapon"));
		Engine.Step(2);
		Assert.Equal("001", TestGame.Find<SpecialWeaponFireButton>("btnHellfire").m_AmmoText.Text);
		Assert.True(Scenes.Tap("btnHellfire"));
		// Time of firing, from which the late spawn below is timed.
		float fired = Time.time;
		Engine.Step(1);
		Assert.Equal(0, hellfire.RoundsLeft);
		Assert.True(TestGame.Find<ThrusterBurnDistortEffect>("GameCamera").enabled);
		// Firing it leaves the minigun as the current weapon.
		Assert.Equal(WeaponTypes.AutoCannon, weapons.CurrentWeapon.type);
		// Its button is gone once its one round is used.
		Assert.Null(GameObject.Find("btnHellfire"));

		Assert.True(Engine.RunUntil(() => !zombie.active, 30 * 3));
		// The burn does not end the game.
		Assert.False(level.m_TimeKeeper.b_gameOver);
		Assert.True(Level.Kills >= 1);

		// a zombie that comes in as the burn ends catches fire, and burns on until it dies
		Engine.RunFor(3.8f - (Time.time - fired));
		Vector3 late = new Vector3(0f, 0f, 25f);
		level.SpawnUnit(Util.UnitType.Zombie1, late);
		// Found by position, as it was spawned exactly there.
		GameObject burning = level.GetAllSpawnedEnemies().Find(u => Vector3.Distance(u.transform.position, late) < 0.01f);
		Assert.True(Engine.RunUntil(() => !TestGame.Find<ThrusterBurnDistortEffect>("GameCamera").enabled, 30));
		Assert.True(burning.active);
		Assert.True(burning.GetComponent<scrHitFX>().onFireFX.GetComponent<ParticleEmitter>().emit);
		Assert.True(Engine.RunUntil(() => !burning.active, 30 * 5));
		Assert.False(level.m_TimeKeeper.b_gameOver);

		level.EndGame();
		// At least two: the first zombie and the late one.
		Assert.True(StatsManager.Instance.GetTotalNumKillsPerWeapon((int)WeaponTypes.EngineBlast) >= 2);
	}

	[Fact]
	public void UpgradesBoughtInTheHangarGiveTheMinigunABiggerMagazineAndAFasterReloadInTheNextLevel()
	{
		TestGame.StartToMainMenu();
		Assert.True(Scenes.Tap("btnHangar"));
		Engine.Step(2);
		ShopManager shop = TestGame.Find<ShopManager>("ShopManager");
		// what the hangar's upgrade buttons save once a purchase went through
		shop.SaveUpgrade((int)InGameSupervisor.UpgradableObjects.AutoCannon, (int)InGameSupervisor.Upgrades25mmEnum.AmmoCapacity, 2);
		shop.SaveUpgrade((int)InGameSupervisor.UpgradableObjects.AutoCannon, (int)InGameSupervisor.Upgrades25mmEnum.Reload, 3);
		Assert.True(Scenes.Tap("btnHangarBack"));
		Engine.Step(2);

		Level.LaunchFromMenu();
		Engine.Step(2);
		Weapon minigun = Level.Weapons.weapons[(int)WeaponTypes.AutoCannon];
		// Ammo capacity level 2 gives a 100-round magazine, full at the start.
		Assert.Equal(100, minigun.MagazineSize);
		Assert.Equal(100, minigun.RoundsLeft);
		// Reload level 3 brings the reload to 4.7 seconds.
		Assert.Equal(4.7f, minigun.timeToReload);
		// the 40mm was not upgraded
		Assert.Equal(5, Level.Weapons.weapons[(int)WeaponTypes.Bofors].MagazineSize);
	}

	[Fact]
	public void AShellFromThe40mmFliesToAnAlienAndItsBlastKillsIt()
	{
		LevelManager level = Level.StartAndPlay();
		scrWeaponManager weapons = Level.Weapons;
		Engine.PressKey(Level.PadNextWeapon);
		Engine.Step(2);
		Weapon bofors = weapons.CurrentWeapon;
		Assert.Equal(WeaponTypes.Bofors, bofors.type);
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Alien).Count > 0, 30 * 10));
		GameObject alien = Level.Spawned(Util.UnitType.Alien)[0];

		// a shell every 2.2 seconds: the first goes as soon as the gun is ready
		Engine.HoldKey(Level.PadFire);
		Assert.True(Engine.RunUntil(() =>
		{
			Level.Aim(alien.transform.position + Vector3.up);
			// The wait ends as soon as the first shell has left the magazine.
			return bofors.RoundsLeft < 5;
		}, 30 * 3));
		Engine.ReleaseKey(Level.PadFire);
		// Released before the next shell was due, so exactly one was fired.
		Assert.Equal(4, bofors.RoundsLeft);
		// The shell is found under the weapon's projectile pool.
		Projectile shell = bofors.projectilePool.GetComponentInChildren<Projectile>();
		Assert.NotNull(shell);
		Vector3 fired = shell.transform.position;
		Engine.Step(2);
		// Two frames later it is nearer the alien than where it was fired from.
		Assert.True(Vector3.Distance(shell.transform.position, alien.transform.position) < Vector3.Distance(fired, alien.transform.position));

		Assert.True(Engine.RunUntil(() => !alien.active, 30 * 3));
		Assert.True(Level.Kills >= 1);
		Engine.Step(2);
		// The shell is back to inactive in its pool as well.
		Assert.False(shell.gameObject.active);
	}

	[Fact]
	public void TheRedeemerTakesTheCameraAlongAndItsBlastKillsWhatThePlayerFliesItInto()
	{
		LevelManager level = Level.StartAndPlay();
		scrWeaponManager weapons = Level.Weapons;
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Alien).Count > 0, 30 * 10));
		GameObject alien = Level.Spawned(Util.UnitType.Alien)[0];
		// ready a second into the level
		Engine.RunFor(1f);
		Level.Aim(alien.transform.position + Vector3.up);
		Transform gameCamera = GameObject.Find("GameCamera").transform;
		// The camera's parent before launch, to check it is put back.
		Transform rig = gameCamera.parent;

		Assert.True(Scenes.Tap("btnChangeWeapon"));
		Engine.Step(2);
		Assert.True(Scenes.Tap("btnRedeemer"));
		Engine.Step(2);
		Assert.True(level.m_IsFlyingRedeemer);
		// During the flight the camera hangs under the missile.
		Projectile missile = gameCamera.parent.GetComponent<Projectile>();
		Assert.NotNull(missile);
		Assert.Equal(0, weapons.specialWeapons[(int)InGameSupervisor.SpecialWeaponTypes.Redeemer].RoundsLeft);

		// the guns are silent while the missile flies
		int rounds = weapons.CurrentWeapon.RoundsLeft;
		Engine.HoldKey(Level.PadFire);
		Engine.Step(3);
		Engine.ReleaseKey(Level.PadFire);
		// Three frames of held fire leave the rounds unchanged.
		Assert.Equal(rounds, weapons.CurrentWeapon.RoundsLeft);

		// the player steers it onto the alien
		MouseNTouchControl guidance = missile.GetComponent<MouseNTouchControl>();
		Assert.True(guidance.enabled);
		Assert.True(Engine.RunUntil(() =>
		{
			if (missile.gameObject.active)
				guidance.SetOrientation(Quaternion.LookRotation(alien.transform.position + Vector3.up - missile.transform.position));
			return !alien.active;
		}, 30 * 4));
		Assert.True(Engine.RunUntil(() => !missile.gameObject.active, 30 * 4));
		// The camera is back under its original rig.
		Assert.Same(rig, gameCamera.parent);
		Assert.False(missile.gameObject.active);
		Assert.True(Level.Kills >= 1);

		level.EndGame();
		Assert.True(StatsManager.Instance.GetTotalNumKillsPerWeapon((int)WeaponTypes.Redeemer) >= 1);
	}

	/// <summary>
	/// Reserve plus magazine. EngineBlast and Redeemer are read from specialWeapons at 0 and 1;
	/// every other type indexes weapons by its enum value.
	/// </summary>
	static int Ammo(scrWeaponManager weapons, WeaponTypes type)
	{
		Weapon weapon = type == WeaponTypes.EngineBlast || type == WeaponTypes.Redeemer
			? weapons.specialWeapons[type == WeaponTypes.EngineBlast ? 0 : 1]
			: weapons.weapons[(int)type];
		return weapon.m_TotalAmmoCount + weapon.RoundsLeft;
	}

	[Fact]
	public void ShootingAPickupGivesAWeaponAmmo()
	{
		Level.StartAndPlay();
		scrWeaponManager weapons = Level.Weapons;
		UpgradesPickup pickup = Level.Pickup(false);
		int[] ammo = new int[8];
		// Types 2 to 7 are recorded; the array has 8 slots so the index equals the type.
		for (int t = 2; t < 8; t++) ammo[t] = Ammo(weapons, (WeaponTypes)t);
		int collected = StatsManager.Instance.TotalNumberPickupsCollected;
		Level.Shoot(pickup);

		// the pickup draws its weapon as it is collected: that one gets the ammo, no other
		WeaponTypes type = pickup.m_WeaponType;
		// The drawn type lies between Mortar and Redeemer.
		Assert.InRange((int)type, (int)WeaponTypes.Mortar, (int)WeaponTypes.Redeemer);
		// A special weapon gets 1, the others 5.
		int added = type == WeaponTypes.EngineBlast || type == WeaponTypes.Redeemer ? 1 : 5;
		for (int t = 2; t < 8; t++)
			Assert.Equal(ammo[t] + ((WeaponTypes)t == type ? added : 0), Ammo(weapons, (WeaponTypes)t));
		Assert.Equal(collected + 1, StatsManager.Instance.TotalNumberPickupsCollected);
		// announced for two seconds
		SpriteText announcement = TestGame.Find<SpriteText>("AnnouncementText");
		// The announcement starts with +1 or +5 and a space.
		Assert.StartsWith("+" + added + " ", announcement.Text);
		Engine.RunFor(2.1f);
		// Empty again after 2.1 seconds.
		Assert.Equal(string.Empty, announcement.Text);
	}

	[Fact]
	public void ShootingTheBarrelBlowsItUpAndItsBlastKillsTheUnitsBesideIt()
	{
		LevelManager level = Level.StartAndPlay();
		GameObject barrel = GameObject.Find("Barrel");
		Vector3 at = barrel.transform.position;
		// a zombie just behind the barrel, as seen from the guns
		Vector3 behind = new Vector3(at.x, 0f, at.z) + new Vector3(at.x, 0f, at.z).normalized * 3f;
		level.SpawnUnit(Util.UnitType.Zombie1, behind);
		GameObject unit = level.GetAllSpawnedEnemies().Find(u => Vector3.Distance(u.transform.position, behind) < 0.01f);
		Assert.NotNull(unit);

		Engine.HoldKey(Level.PadFire);
		Assert.True(Engine.RunUntil(() =>
		{
			Level.Aim(at + Vector3.up * 0.5f);
			return barrel.GetComponent<DestructibleObject>().health <= 0;
		}, 30 * 3));
		Engine.ReleaseKey(Level.PadFire);
		// The destroyed barrel has lost its collider.
		Assert.Null(barrel.GetComponent<Collider>());

		// Within 10 frames, so it was the blast that killed the zombie.
		Assert.True(Engine.RunUntil(() => !unit.active, 10));
		Assert.True(Level.Kills >= 1);
		level.EndGame();
		// Every kill of the test is counted to the barrel's weapon type.
		Assert.Equal(Level.Kills, StatsManager.Instance.GetTotalNumKillsPerWeapon((int)WeaponTypes.Barrel));
	}

	[Fact]
	public void ShootingOutAWindowAndABuildingCountsThemForTheirChallenges()
	{
		LevelManager level = Level.StartAndPlay();
		// Each target is shot until inactive, one after the other.
		foreach (string name in new string[] { "Window", "Shed" })
		{
			GameObject target = GameObject.Find(name);
			Engine.HoldKey(Level.PadFire);
			Assert.True(Engine.RunUntil(() =>
			{
				Level.Aim(target.transform.position);
				return !target.active;
			}, 30 * 5));
			Engine.ReleaseKey(Level.PadFire);
		}
		level.EndGame();
		// Level.First selects the played level's stats.
		LevelStats stats = StatsManager.Instance.m_AllLevelStats[Level.First];
		Assert.Equal(1, stats.NumberOfWindowsBroken);
		Assert.Equal(1, stats.NumberOfBuildingDestroyed);
	}

	[Fact]
	public void ShootingACashPickupAddsItsCashToTheMoneyFoundInTheLevel()
	{
		LevelManager level = Level.StartAndPlay();
		UpgradesPickup pickup = Level.Pickup(true);
		int cash = pickup.m_AmountOfCashToAdd;
		// The amount is one of five fixed values.
		Assert.Contains(cash, new int[] { 100, 250, 500, 1000, 2500 });
		Level.Shoot(pickup);
		SpriteText announcement = TestGame.Find<SpriteText>("AnnouncementText");
		// The localized tag plus the amount as currency without decimals in the en-US culture the
		// tests set, as in $1,000.
		Assert.True(Engine.RunUntil(() => announcement.Text == I18n.GetI18nStringFromTag("YOU_GRABBED") + " " + cash.ToString("C0"), 30 * 10));
		level.EndGame();
		// The amount is added to the level's money collected.
		Assert.Equal(cash, StatsManager.Instance.m_AllLevelStats[Level.First].MoneyCollected);
	}

	[Fact]
	public void ARedeemerFlownIntoTheSkyBurstsAtItsRangeAndTheGameCameraComesBack()
	{
		TestGame.StartToMainMenu();
		Engine.Step();
		// a player with two Redeemers
		SecurePlayerPrefs.SetInt("RedeemerAmmo", 2);
		LevelManager level = Level.LaunchAndPlay();
		Engine.RunFor(1f);
		Level.Aim(new Vector3(0f, 300f, 100f));
		GameObject gameCamera = GameObject.Find("GameCamera");
		Transform rig = gameCamera.transform.parent;
		NoiseEffect grain = gameCamera.GetComponent<NoiseEffect>();
		// the game's view, which the flight takes over and gives back as it was
		Camera view = gameCamera.GetComponent<Camera>();
		// Field of view and viewport are recorded to compare after the flight.
		Assert.Equal(40f, view.fieldOfView);
		Rect screen = view.rect;
		// The viewport starts 0.15 up and is 0.85 tall.
		Assert.Equal(0.15f, screen.y, 4);
		Assert.Equal(0.85f, screen.height, 4);
		Program.Run("tap btnChangeWeapon");
		Engine.Step(2);
		Program.Run("tap btnRedeemer");
		Engine.Step(2);
		Projectile missile = gameCamera.transform.parent.GetComponent<Projectile>();
		Assert.True(grain.enabled);

		// the grain thickens with the distance, and the range ends the flight before its lifetime
		Assert.True(Engine.RunUntil(() => !level.m_IsFlyingRedeemer, 30 * 7));
		// Ended by its range: between 200 and 205 units from the rig.
		Assert.InRange(Vector3.Distance(missile.transform.position, rig.position), 200f, 205f);
		// The grain reached nearly 2 at that distance.
		Assert.InRange(grain.grainIntensityMin, 1.9f, 2f);
		Assert.False(grain.enabled);
		// The rocket's mesh is hidden at the burst.
		Assert.False(missile.RocketMesh.activeSelf);
		Assert.Same(rig, gameCamera.transform.parent);
		Assert.True(gameCamera.activeInHierarchy);
		Assert.Equal(40f, view.fieldOfView);
		Assert.Equal(screen, view.rect);

		// the second one flies too, and then none is left to launch
		Assert.Equal(1, Ammo(Level.Weapons, WeaponTypes.Redeemer));
		for (int flight = 0; flight < 2; flight++)
		{
			Program.Run("tap btnChangeWeapon");
			Engine.Step(2);
			Program.Run("tap btnRedeemer");
			Engine.Step(2);
			// The first tap launches it; on the second none is left, so m_IsFlyingRedeemer stays
			// false.
			Assert.Equal(flight == 0, level.m_IsFlyingRedeemer);
			Assert.True(Engine.RunUntil(() => !level.m_IsFlyingRedeemer, 30 * 7));
		}
		// Both Redeemers are used up.
		Assert.Equal(0, Ammo(Level.Weapons, WeaponTypes.Redeemer));
	}
}
