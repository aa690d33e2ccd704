using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WeaponTests
{
	[Fact]
	public void AShotFromTheMinigunKillsAnAlienAndTheKillIsCounted()
	{
		LevelManager level = Level.StartAndPlay();
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Alien).Count > 0, 30 * 10));
		GameObject alien = Level.Spawned(Util.UnitType.Alien)[0];
		enemy unit = alien.GetComponent<enemy>();

		Engine.HoldKey(Level.PadFire);
		float health = unit.m_CurrentHealth;
		Assert.True(Engine.RunUntil(() =>
		{
			Level.Aim(alien.transform.position + Vector3.up);
			return unit.m_CurrentHealth < health;
		}, 30 * 5));
		Assert.True(alien.active);
		Assert.True(Engine.RunUntil(() =>
		{
			Level.Aim(alien.transform.position + Vector3.up);
			return !unit.m_ImAlive;
		}, 30 * 5));
		Engine.ReleaseKey(Level.PadFire);

		Assert.Equal(1, level.NumKills);
		Assert.EndsWith("001", Level.Find<SpriteText>("KillsText").Text);
		// back in its pool, no longer in play
		Assert.False(alien.active);
		Assert.DoesNotContain(alien, level.GetAllSpawnedEnemies());
	}

	[Fact]
	public void TheMinigunRunsDryAndReloadsItsMagazine()
	{
		Level.StartAndPlay();
		scrWeaponManager weapons = Level.Weapons;
		Weapon minigun = weapons.CurrentWeapon;
		Assert.Equal(WeaponTypes.AutoCannon, minigun.type);
		Assert.Equal(50, minigun.RoundsLeft);
		Level.Aim(new Vector3(0f, 0f, 30f));

		Engine.HoldKey(Level.PadFire);
		Assert.True(Engine.RunUntil(() => minigun.RoundsLeft == 0, 30 * 20));
		Engine.ReleaseKey(Level.PadFire);
		Engine.Step(1);
		GameObject reloadText = Level.Find<Warnings>("Warnings").m_ReloadSpite.gameObject;
		Assert.True(reloadText.active);
		Assert.True(minigun.ReloadStartTime > 0f);

		// six seconds to reload at the first upgrade level
		Engine.RunFor(5f);
		Assert.Equal(0, minigun.RoundsLeft);
		Engine.RunFor(1.5f);
		Assert.Equal(50, minigun.RoundsLeft);
		Assert.False(reloadText.active);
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
		Engine.PressKey(Level.PadNextWeapon);
		Engine.Step(2);
		Assert.Equal(WeaponTypes.Mortar, weapons.CurrentWeapon.type);
		Engine.PressKey(Level.PadPrevWeapon);
		Engine.Step(2);
		Assert.Equal(WeaponTypes.Bofors, weapons.CurrentWeapon.type);

		// the weapon select overlay: one button per weapon, with its ammo (the 40mm has no limit)
		Assert.True(Scenes.Tap("btnChangeWeapon"));
		Engine.Step(2);
		WeaponButton bofors = Level.Find<WeaponButton>("btnWeapon1");
		Assert.Equal(WeaponTypes.Bofors, bofors.Type);
		Assert.True(bofors.m_InfinitySymbol.active);
		WeaponButton rockets = Level.Find<WeaponButton>("btnWeapon4");
		Assert.Equal(WeaponTypes.RocketLauncher, rockets.Type);
		Assert.False(rockets.m_InfinitySymbol.active);
		Assert.Equal("005", rockets.m_AmmoText.Text);

		Assert.True(Scenes.Tap("btnWeapon4"));
		Engine.Step(1);
		Assert.Equal(WeaponTypes.RocketLauncher, weapons.CurrentWeapon.type);
		Assert.Null(GameObject.Find("btnWeapon4"));
		Assert.Equal(5, weapons.CurrentWeapon.RoundsLeft);
	}

	[Fact]
	public void HellfireFromItsButtonBurnsTheUnitsAroundTheDropship()
	{
		LevelManager level = Level.StartAndPlay();
		scrWeaponManager weapons = Level.Weapons;
		Weapon hellfire = weapons.specialWeapons[(int)InGameSupervisor.SpecialWeaponTypes.EngineBlast];
		Assert.Equal(1, hellfire.RoundsLeft);
		Vector3 dropship = GameObject.Find("Dropship").transform.position;
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Zombie1).Exists(z => Vector3.Distance(z.transform.position, dropship) < 25f), 30 * 30));
		GameObject zombie = Level.Spawned(Util.UnitType.Zombie1).Find(z => Vector3.Distance(z.transform.position, dropship) < 25f);

		// the special weapons' buttons come up with the weapon select
		Assert.False(Scenes.Tap("btnHellfire"));
		Assert.True(Scenes.Tap("btnChangeWeapon"));
		Engine.Step(2);
		Assert.Equal("001", Level.Find<SpecialWeaponFireButton>("btnHellfire").m_AmmoText.Text);
		Assert.True(Scenes.Tap("btnHellfire"));
		Engine.Step(1);
		Assert.Equal(0, hellfire.RoundsLeft);
		Assert.True(Level.Find<ThrusterBurnDistortEffect>("CameraPitch").enabled);
		Assert.Equal(WeaponTypes.AutoCannon, weapons.CurrentWeapon.type);
		Assert.Null(GameObject.Find("btnHellfire"));

		Assert.True(Engine.RunUntil(() => !zombie.active, 30 * 3));
		Assert.False(level.IsGameOver);
		int kills = level.NumKills;
		Assert.True(kills >= 1);
		Engine.RunFor(4f);
		Assert.False(Level.Find<ThrusterBurnDistortEffect>("CameraPitch").enabled);

		level.EndGame();
		Assert.Equal(level.NumKills, StatsManager.Instance.GetTotalNumKillsPerWeapon((int)WeaponTypes.EngineBlast));
	}

	[Fact]
	public void UpgradesBoughtInTheHangarGiveTheMinigunABiggerMagazineAndAFasterReloadInTheNextLevel()
	{
		TestGame.StartToMainMenu();
		Assert.True(Scenes.Tap("btnHangar"));
		Engine.Step(2);
		ShopManager shop = Level.Find<ShopManager>("ShopManager");
		// what the hangar's upgrade buttons save once a purchase went through
		shop.SaveUpgrade((int)InGameSupervisor.UpgradableObjects.AutoCannon, (int)InGameSupervisor.Upgrades25mmEnum.AmmoCapacity, 2);
		shop.SaveUpgrade((int)InGameSupervisor.UpgradableObjects.AutoCannon, (int)InGameSupervisor.Upgrades25mmEnum.Reload, 3);
		Assert.True(Scenes.Tap("btnHangarBack"));
		Engine.Step(2);

		Level.LaunchFromMenu();
		Engine.Step(2);
		Weapon minigun = Level.Weapons.weapons[(int)WeaponTypes.AutoCannon];
		Assert.Equal(100, minigun.MagazineSize);
		Assert.Equal(100, minigun.RoundsLeft);
		Assert.Equal(4.7f, minigun.timeToReload);
		// the 40mm was not upgraded
		Assert.Equal(5, Level.Weapons.weapons[(int)WeaponTypes.Bofors].MagazineSize);
	}
}
