/// <summary>
/// Every source of weapon damage: the player's six main weapons, the two special weapons, the enemy
/// weapons and the exploding barrel.
///
/// The values are array indexes, so the order is fixed by the tables that are read with them:
/// - 0 to 5 are the main weapon slots. scrWeaponManager.weapons[], the ammo table of
///   InGameSupervisor (25mm, 40mm, 105mm, grenades, rockets, rail) and the upgrade indexes of
///   InGameSupervisor.UpgradableObjects (AutoCannon = 0 ... RailGun = 5) all use the same numbers.
/// - Util.WeaponNameTags names the values 0 to 11 in this order (minigun, auto cannon, mortar,
///   grenades, rocket, rail gun, hellfire, redeemer, alien wave, walker death ray, barrel, not
///   bought), and UpgradesPickup/PickupManager read 8-entry tables with 6 = hellfire (EngineBlast)
///   and 7 = redeemer.
/// - StatsManager keeps 11 per-weapon counters, which covers every real damage source (0 to 10).
/// MG42 is the first slot under its minigun name: the 25mm slot is shown as the minigun and
/// scrWeaponManager cycles weapons from MG42 to RailGun, so MG42 shares the value of AutoCannon.
/// </summary>
public enum WeaponTypes
{
	AutoCannon = 0,
	MG42 = AutoCannon,
	Bofors = 1,
	Mortar = 2,
	GrenadeLauncher = 3,
	RocketLauncher = 4,
	RailGun = 5,
	EngineBlast = 6,
	Redeemer = 7,
	AlienWaveWeapon = 8,
	WalkerDeathRay = 9,
	Barrel = 10,
	NotBought = 11,
	Assault = 12
}
