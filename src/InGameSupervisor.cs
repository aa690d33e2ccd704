/*
 * Keeps the player's saved upgrade levels and ammunition counts for the weapons, radar and
 * shields, and applies them to the weapon manager, dropship and radar at scene start. Start
 * allocates 17-slot jagged tables indexed by UpgradableObjects. It fills slots 0-5, 9 and 10 with
 * SecurePlayerPrefs keys, cost tables and one WeaponUpgradeState component per upgrade, runs a
 * one-time conversion of plain PlayerPrefs keys, and then either writes a default save or loads
 * the existing one. Each stored level is reconciled with iCloud key by key: the numerically larger
 * copy is copied over the other, and a cloud value that fails to parse loses. Other scripts pass
 * an UpgradableObjects index plus a per-weapon enum index to the public getters and setters. Every
 * lookup into upgradeStrings, upgradeCosts, weaponUpgrades, m_Ammo or m_SpecialAmmo needs Start to
 * have run first.
 */
using UnityEngine;

/// <summary>
/// Unity calls Awake before Start. Awake only builds display names, while every table the getters
/// read is built in Start, and the WeaponUpgradeState components are added to this same GameObject.
/// </summary>
public class InGameSupervisor : MonoBehaviour {
    /// <summary>
    /// Each value is the first index into upgradeStrings, upgradeCosts and weaponUpgrades, and in
    /// SetCurrentWeaponUpgrades also the weapon index passed to the weapon manager. Only AutoCannon
    /// to RailGun (0-5), Radar (9) and Shields (10) are filled; the other slots stay null.
    /// NumUpgradables is 17, the literal size Start gives the three tables, so inserting an entry
    /// before it means those sizes must change too.
    /// </summary>
    public enum UpgradableObjects {
        AutoCannon = 0,
        Bofors,
        Mortar,
        GrenadeLauncher,
        RocketLauncher,
        RailGun,
        EngineBlast,
        AlienWaveWeapon,
        WalkerDeathRay,
        Radar,
        Shields,
        Redeemer,
        DropshipSkins,
        HazmatSkins,
        HumanChickModels,
        IAP,
        ConvertMedals,
        NumUpgradables
    };

    /// <summary>
    /// The per-weapon enums supply the second index. Their order must match the weapon's key array,
    /// its cost rows and its value tables in the Setup method, because all of these are filled by
    /// position.
    /// </summary>
    public enum Upgrades25mmEnum {
        Reload = 0,
        FireRate,
        AmmoCapacity,
        NumUpgrades
    };

    public enum Upgrades40mmEnum {
        Reload = 0,
        FireRate,
        AmmoCapacity,
        NumUpgrades
    };

    /// <summary>
    /// 105mm is the only weapon with a fourth upgrade; MuzzleVelocity is index 3 in the key array,
    /// in upgradeCosts[2] and in weaponUpgrades[2].
    /// </summary>
    public enum Upgrades105mmEnum {
        Reload = 0,
        FireRate,
        AmmoCapacity,
        MuzzleVelocity,
        NumUpgrades
    };

    public enum UpgradesGrenEnum {
        Reload = 0,
        FireRate,
        AmmoCapacity,
        NumUpgrades
    };

    public enum UpgradesRktEnum {
        Reload = 0,
        FireRate,
        AmmoCapacity,
        NumUpgrades
    };

    public enum UpgradesRailEnum {
        Reload = 0,
        FireRate,
        AmmoCapacity,
        NumUpgrades
    };

    /// <summary>
    /// The radar upgrades have different numbers of levels (3, 5, 2 and 2 entries in their value
    /// tables), so the highest valid level differs per upgrade.
    /// </summary>
    public enum UpgradesRadarEnum {
        ObjectDifferentiation = 0,
        Range,
        Persistance,
        HudIndicators,
        NumUpgrades
    };

    /// <summary>
    /// Health and Regen both have six levels, 0 to 5.
    /// </summary>
    public enum UpgradesShieldsEnum {
        Health = 0,
        Regen,
        NumUpgrades
    };

    /// <summary>
    /// These values are the indices of m_SpecialAmmo and SpecialAmmoCountPlayerPrefs. They differ
    /// from the UpgradableObjects values of the same names (6 and 11), which are what
    /// IncreaseSpecialAmmo takes.
    /// </summary>
    public enum SpecialWeaponTypes {
        EngineBlast = 0,        
        Redeemer,
        NumTypes
    };

    /// <summary>
    /// Scene references set in the inspector. Start only applies upgrades when weaponManagerScript
    /// is set, and SetCurrentWeaponUpgrades then also calls into dropshipScript and radarScript.
    /// </summary>
    public scrWeaponManager weaponManagerScript;
    public Dropship dropshipScript;
    public RadarPulse radarScript;

    /// <summary>
    /// SecurePlayerPrefs key whose presence marks an existing save. Start creates a default game
    /// state when it is missing, and CreateDefaultGameState stores defaultState under it.
    /// </summary>
    string initialSave = "RazorPrefs";
    string defaultState = "default";
    /// <summary>
    /// When set, Start calls PlayerPrefs.DeleteAll before any table is built or the save is
    /// checked.
    /// </summary>
    public bool bResetUpgradesOnStart = false;
    /// <summary>
    /// Gates only the batch sync in UpdateiCloud. The per-key sync done by the getters and
    /// SetUpgradeLevel runs regardless of this flag.
    /// </summary>
    public bool m_UpdateICloud;

    /// <summary>
    /// Ammo per weapon index, sized 11 in Start. Only indices 0-5 are written to or read from
    /// SecurePlayerPrefs, and Start and CreateDefaultGameState force indices 0 and 1 to -1.
    /// </summary>
    int[] m_Ammo;
    /// <summary>
    /// Counts for the two special weapons, in SpecialWeaponTypes order.
    /// </summary>
    int[] m_SpecialAmmo;

    //===========================
    // 25mm
    string[] upgradeStrings25mm;

    /// <summary>
    /// SecurePlayerPrefs keys, also used as iCloud keys, holding the 25mm upgrade levels as integer
    /// strings in Upgrades25mmEnum order. Setup25mm stores this array in upgradeStrings[0]. The
    /// other weapons' key arrays follow the same pattern.
    /// </summary>
    string[] upgradeStringsPlayerPrefs25mm = new string[] {
        // Different upgrades
        "25mm.reloadSpeed",
        "25mm.fireRate",
        "25mm.ammoCapacity"
    };

    // Different Values
    string[] upgrade25mmReloadValues = new string[] {
        "6.0",
        "5.6",
        "5.2",
        "4.7",
        "4.2",
        "3.0"
    }; // in seconds

    /// <summary>
    /// Value tables hold one string per level, with level 0 first. They are parsed to float when
    /// read, so every entry must parse as a number; six entries means levels 0 to 5.
    /// </summary>
    string[] upgrade25mmFireRateValues = new string[] {
        "0.15",
        "0.14",
        "0.12",
        "0.1",
        "0.08",
        "0.06"
    }; // in Seconds

    /// <summary>
    /// SetCurrentWeaponUpgrades casts capacities to int for the magazine size, so these entries are
    /// whole numbers.
    /// </summary>
    string[] upgrade25mmAmmoCapacityValues = new string[] {
        "50", //[50 = 1 magazines]
        "75",
        "100",
        "125",
        "150",
        "200" //[200 = 4 magazines]
    };

    // Cost of upgrades completed - index represents current upgrade level
    string[] upgrade25mmReloadCosts = new string[] {
        "0",
        "10000",
        "20000",  
        "75000",
        "150000",
        "400000"
    };

    /// <summary>
    /// Every 25mm cost table has the same six entries as its value table. GetUpgradeCost parses
    /// them with int.TryParse, so an entry that does not fit in an int reads as 0.
    /// </summary>
    string[] upgrade25mmFireRateCosts = new string[] {
        "0",
        "10000",
        "20000",
        "75000",
        "150000",
        "400000"
    };

    string[] upgrade25mmAmmoCapacityCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    /// <summary>
    /// Keys for the three 25mm ammo variants. SetPlayerPrefsAmmo writes the same count under all
    /// three, and GetWeaponAmmo keeps the count read from the last one.
    /// </summary>
    string[] AmmoCount25mmPlayerPrefs = new string[]{
        "25mm.standard",
        "25mm.phase",
        "25mm.explosive"
    };

    //==========================
    // 40mm
    string[] upgradeStrings40mm;

    string[] upgradeStringsPlayerPrefs40mm = new string[] {
        // Different upgrades
        "40mm.reloadSpeed",
        "40mm.fireRate",
        "40mm.ammoCapacity"
    };

    // Different Values
    string[] upgrade40mmReloadValues = new string[] {
        "13.0",
        "12.0",
        "11.0",
        "10.0",
        "8.0",
        "6.0"
    }; // in seconds

    /// <summary>
    /// Like every fire-rate table here, the values fall as the level rises, from 2.2 at level 0 to
    /// 1.5 at level 5.
    /// </summary>
    string[] upgrade40mmFireRateValues = new string[] {
        "2.2",
        "2.1",
        "2.0",
        "1.9",
        "1.7",
        "1.5"
    }; // in Seconds

    string[] upgrade40mmAmmoCapacityValues = new string[] {
        "5", //[5 = 1 magazines]
        "6",
        "8",
        "10",
        "15",
        "20" //[20 = 4 magazines]
    };

    // Cost of upgrades completed - index represents current upgrade level
    string[] upgrade40mmReloadCosts = new string[] {
        "0",
        "10000",
        "20000",
        "75000",
        "150000",
        "400000"
    };

    string[] upgrade40mmFireRateCosts = new string[] {
        "0",
        "10000",
        "20000",
        "75000",
        "150000",
        "400000"
    };

    string[] upgrade40mmAmmoCapacityCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] AmmoCount40mmPlayerPrefs = new string[]{
        "40mm.standard",
        "40mm.phase",
        "40mm.explosive"
    };

    //=========================
    // 105mm
    string[] upgradeStrings105mm;

    /// <summary>
    /// Four keys matching Upgrades105mmEnum, so upgradeStrings[2] is the only weapon row with an
    /// index 3.
    /// </summary>
    string[] upgradeStringsPlayerPrefs105mm = new string[] {
        // Different upgrades
        "105mm.reloadSpeed",
        "105mm.fireRate",
        "105mm.ammoCapacity",
        "105mm.muzzleVelocity"
    };

    // Different Values
    string[] upgrade105mmReloadValues = new string[] {
        "7.0",
        "6.5",
        "6.0",
        "5.5",
        "5.0",
        "4.5"
    }; // in seconds

    /// <summary>
    /// Muzzle velocity rises with level, from 650 at level 0 to 900 at level 5, while the reload
    /// and fire-rate tables fall. SetCurrentWeaponUpgrades passes the value to
    /// SetWeaponMuzzleVelocity.
    /// </summary>
    string[] upgrade105mmMuzzleVelocityValues = new string[] {
        "650.0",
        "700.0",
        "750.0",
        "800.0",
        "850.0",
        "900.0"
    };

    string[] upgrade105mmFireRateValues = new string[] {
        "1.5",
        "1.4",
        "1.3",
        "1.2",
        "1.1",
        "0.9"
    }; // in Seconds

    /// <summary>
    /// Mortar capacities run from 3 to 10 and become the magazine size after the int cast.
    /// </summary>
    string[] upgrade105mmAmmoCapacityValues = new string[] {
        "3",
        "4",
        "5",
        "6",
        "8",
        "10"
    };

    // Cost of upgrades completed - index represents current upgrade level
    string[] upgrade105mmReloadCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    /// <summary>
    /// Declared before the fire-rate costs, but Setup105mm stores it at upgradeCosts[2][3], after
    /// ammo capacity. Position in upgradeCosts follows Upgrades105mmEnum, not declaration order.
    /// </summary>
    string[] upgrade105mmMuzzleVelocityCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] upgrade105mmFireRateCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] upgrade105mmAmmoCapacityCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] AmmoCount105mmPlayerPrefs = new string[]{
        "105mm.standard",
        "105mm.phase",
        "105mm.explosive"
    };

    //================
    // Grenade Launcher
    string[] upgradeStringsGren; 

    string[] upgradeStringsPlayerPrefsGren = new string[] {
        // Different upgrades
        "Gren.reloadSpeed",
        "Gren.fireRate",
        "Gren.ammoCapacity"
    };

    // Different Values
    string[] upgradeGrenReloadValues = new string[] {
        "5.0",
        "4.5",
        "4.0",
        "3.5",
        "3.0",
        "2.5"
    }; // in seconds

    string[] upgradeGrenFireRateValues = new string[] {
        "0.5",
        "0.45",
        "0.4",
        "0.35",
        "0.3",
        "0.25"
    }; // in Seconds

    string[] upgradeGrenAmmoCapacityValues = new string[] {
        "5", //[5 = 1 magazines]
        "7",
        "10",
        "12",
        "15",
        "20" //[20 = 4 magazines]
    };

    // Cost of upgrades completed - index represents current upgrade level
    string[] upgradeGrenReloadCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] upgradeGrenFireRateCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] upgradeGrenAmmoCapacityCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    /// <summary>
    /// As with the other ammo key arrays, all three positions are written with the same count and
    /// the third is the one GetWeaponAmmo keeps.
    /// </summary>
    string[] AmmoCountGrenPlayerPrefs = new string[]{
        "Gren.standard",
        "Gren.remote",
        "25mm.proximity"
    };

    //==============
    // Rocket Launcher
    string[] upgradeStringsRkt;

    string[] upgradeStringsPlayerPrefsRkt = new string[] {
        // Different upgrades
        "Rkt.reloadSpeed",
        "Rkt.fireRate",
        "Rkt.ammoCapacity"
    };

    // Different Values
    string[] upgradeRktReloadValues = new string[] {
        "5.0",
        "4.5",
        "4.0",
        "3.5",
        "3.0",
        "2.5"
    }; // in seconds

    string[] upgradeRktFireRateValues = new string[] {
        "1.0",
        "0.9",
        "0.8",
        "0.7",
        "0.6",
        "0.5"
    }; // in Seconds

    string[] upgradeRktAmmoCapacityValues = new string[] {
        "5", //[5 = 1 magazines]
        "7",
        "10",
        "12",
        "15",
        "20" //[20 = 4 magazines]
    };

    // Cost of upgrades completed - index represents current upgrade level
    string[] upgradeRktReloadCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] upgradeRktFireRateCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] upgradeRktAmmoCapacityCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    /// <summary>
    /// The third key is read last in GetWeaponAmmo, so its stored value becomes the loaded rocket
    /// count.
    /// </summary>
    string[] AmmoCountRktPlayerPrefs = new string[]{
        "Rkt.standard",
        "Rkt.split",
        "Rkt.redeemer"
    };

    //==================
    // Rail gun
    string[] upgradeStringsRail;

    string[] upgradeStringsPlayerPrefsRail = new string[] {
        // Different upgrades
        "Rail.reloadSpeed",
        "Rail.fireRate",
        "Rail.ammoCapacity"
    };

    // Different Values
    string[] upgradeRailReloadValues = new string[] {
        "5.0",
        "4.5",
        "4.0",
        "3.5",
        "3.0",
        "2.5"
    }; // in seconds

    string[] upgradeRailFireRateValues = new string[] {
        "0.5",
        "0.45",
        "0.4",
        "0.35",
        "0.3",
        "0.25"
    }; // in Seconds

    string[] upgradeRailAmmoCapacityValues = new string[] {
        "5", //[5 = 1 magazines]
        "7",
        "10",
        "12",
        "15",
        "20" //[20 = 4 magazines]
    };

    // Cost of upgrades completed - index represents current upgrade level
    string[] upgradeRailReloadCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] upgradeRailFireRateCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] upgradeRailAmmoCapacityCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    string[] AmmoCountRailPlayerPrefs = new string[]{
        "Rail.standard",
        "Rail.phase",
        "Rail.explosive"
    };

    /// <summary>
    /// One key per m_SpecialAmmo slot, in SpecialWeaponTypes order.
    /// </summary>
    string[] SpecialAmmoCountPlayerPrefs = new string[]{
        "EngineBlastAmmo",
        "RedeemerAmmo"
    };

    //===================
    // Radar
    string[] upgradeStringsRadar;

    /// <summary>
    /// Radar level keys in UpgradesRadarEnum order. CreateDefaultGameState, UpdateiCloud and the
    /// key conversion handle them in the order 3, 0, 2, 1, which has no effect because each key is
    /// handled on its own.
    /// </summary>
    string[] upgradeStringsPlayerPrefsRadar = new string[] {
        // Different upgrades
        "Radar.differentiation",
        "Radar.range",
        "Radar.persistance",
        "Radar.HudIndicators"
    };

    // Different Values
    string[] upgradeRadarDifferentiationValues = new string[] {
        "1",
        "2",
        "3"
    };

    /// <summary>
    /// Range grows from 60 at level 0 to 150 at level 4. SetCurrentWeaponUpgrades passes it as a
    /// float to SetRadarRange.
    /// </summary>
    string[] upgradeRadarRangeValues = new string[] {
        "60",
        "75",
        "90",
        "120",
        "150"
    };

    /// <summary>
    /// Two-level switch. SetCurrentWeaponUpgrades calls SetPersistent only when the parsed value
    /// equals 1.0, so "1" turns persistence on and "0" leaves it as it is.
    /// </summary>
    string[] upgradeRadarPersistanceValues = new string[] {
        "0",
        "1"
    };

    string[] upgradeRadarHudIndicatorValues = new string[] {
        "0",
        "1"
    };

    // Cost of upgrades completed - index represents current upgrade level
    string[] upgradeRadarDifferentiationCosts = new string[] {
        "0",
        "50000",
        "200000"
    };

    /// <summary>
    /// Each radar cost table has as many entries as its value table: 3 for differentiation, 5 for
    /// range, and 2 for each switch.
    /// </summary>
    string[] upgradeRadarRangeCosts = new string[] {
        "0",
        "10000",
        "25000",
        "75000",
        "150000"
    };

    string[] upgradeRadarPersistanceCosts = new string[] {
        "0",
        "50000"
    };

    string[] upgradeRadarHudIndicatorCosts = new string[] {
        "0",
        "200000"
    };

    //================
    // Defence Shields
    string[] upgradeStringsShields;

    /// <summary>
    /// Shield keys in UpgradesShieldsEnum order, stored at upgradeStrings[10].
    /// </summary>
    string[] upgradeStringsPlayerPrefsShields = new string[] {
        // Different upgrades
        "Shields.health",
        "Shields.regen"
    };

    // Different Values
    string[] upgradeShieldsHealthValues = new string[] {
        "250",
        "300",
        "400",
        "750",
        "1500",
        "3000"
    };

    /// <summary>
    /// Regen times fall from 0.5 to 0.35 seconds over levels 0 to 5. Health, just above, is cast to
    /// int when SetCurrentWeaponUpgrades reads it.
    /// </summary>
    string[] upgradeShieldsRegenValues = new string[] {
        "0.5",
        "0.48",
        "0.46",
        "0.44",
        "0.4",
        "0.35"
    }; // in Seconds

    // Cost of upgrades completed - index represents current upgrade level
    string[] upgradeShieldsHealthCosts = new string[] {
        "0",
        "10000",
        "20000",
        "75000",
        "150000",
        "400000"
    };

    string[] upgradeShieldsRegenCosts = new string[] {
        "0",
        "10000",
        "20000",
        "50000",
        "120000",
        "300000"
    };

    /// <summary>
    /// Indexed [UpgradableObjects][per-weapon enum]. Despite the name, upgradeStrings holds
    /// SecurePlayerPrefs keys; the display names are the upgradeStrings25mm-style arrays built in
    /// Awake. Slots that are never set up stay null.
    /// </summary>
    string[][] upgradeStrings;
    /// <summary>
    /// Third index is the level. The rows are references to the cost arrays declared above, so
    /// there is one copy of each table.
    /// </summary>
    string[][][] upgradeCosts;
    /// <summary>
    /// One WeaponUpgradeState component per upgrade, created in the Setup methods; GetUpgradeState
    /// returns these as they are.
    /// </summary>
    WeaponUpgradeState[][] weaponUpgrades;

	/// <summary>
	/// Builds the localized display names that only GetUpgradeName reads. Each array's order must
	/// match its per-weapon enum. Because this runs in Awake, the names exist before Start builds
	/// the upgrade tables.
	/// </summary>
	void Awake () {
	   upgradeStrings25mm = new string[]{ 
		I18n.GetI18nStringFromTag("RELOAD_SPEED"),
                I18n.GetI18nStringFromTag("FIRE_RATE"), 
		I18n.GetI18nStringFromTag("MAX_AMMO_LOWERCASE") };

        upgradeStrings40mm = new string[]{ 
		I18n.GetI18nStringFromTag("RELOAD_SPEED"),
                I18n.GetI18nStringFromTag("FIRE_RATE"), 
		I18n.GetI18nStringFromTag("MAX_AMMO_LOWERCASE") };

       // Four names, so MUZZLE_VELOCITY lines up with Upgrades105mmEnum.MuzzleVelocity at index 3.
       upgradeStrings105mm = new string[]{ 
		I18n.GetI18nStringFromTag("RELOAD_SPEED"),
                I18n.GetI18nStringFromTag("FIRE_RATE"), 
		I18n.GetI18nStringFromTag("MAX_AMMO_LOWERCASE"),         
		I18n.GetI18nStringFromTag("MUZZLE_VELOCITY") };     

        upgradeStringsGren = new string[]{ 
		I18n.GetI18nStringFromTag("RELOAD_SPEED"),
                I18n.GetI18nStringFromTag("FIRE_RATE"), 
		I18n.GetI18nStringFromTag("MAX_AMMO_LOWERCASE") };         

       upgradeStringsRkt= new string[]{ 
		I18n.GetI18nStringFromTag("RELOAD_SPEED"), 
		I18n.GetI18nStringFromTag("FIRE_RATE"),
                I18n.GetI18nStringFromTag("MAX_AMMO_LOWERCASE") };         

        upgradeStringsRail = new string[]{ 
		I18n.GetI18nStringFromTag("RELOAD_SPEED"), 
		I18n.GetI18nStringFromTag("FIRE_RATE"),
                I18n.GetI18nStringFromTag("MAX_AMMO_LOWERCASE") };

        // Order matches UpgradesRadarEnum: differentiation, range, persistence, HUD indicators.
        upgradeStringsRadar = new string[]{ 
		I18n.GetI18nStringFromTag("RADAR_OBJECT_DIFF"),
                I18n.GetI18nStringFromTag("RADAR_RANGE"),
		I18n.GetI18nStringFromTag("RADAR_PERSIST"),
                I18n.GetI18nStringFromTag("RADAR_HUD_INDICATE")
        };

        upgradeStringsShields = new string[]{
		I18n.GetI18nStringFromTag("SHIELD_HEALTH"),
                I18n.GetI18nStringFromTag("SHIELD_REGEN")
        }; 
        
    }

    /// <summary>
    /// Called from Start when the initialSave key is missing, after the Setup calls and the ammo
    /// array allocation. It needs both, because it reads upgradeStrings and writes m_Ammo and
    /// m_SpecialAmmo.
    /// </summary>
    private void CreateDefaultGameState() {

        // The marker is written first, so every later Start takes the load branch.
        SecurePlayerPrefs.SetString(initialSave, defaultState);

        // if cloud has grabbed anything, just update the cloud
        if (iCloudBinding.isiCloudAvailable() && iCloudBinding.hasKey(upgradeStrings[0][0])) {
            // If iCloud already holds the first 25mm key, the levels are pulled through
            // UpdateiCloud instead of being reset. When m_UpdateICloud is false, that call does
            // nothing and the local level keys are left untouched.
            UpdateiCloud();
          
        } else {
            // base upgrade level set to 0
            SecurePlayerPrefs.SetString(upgradeStrings[0][0], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[0][1], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[0][2], "0");

            SecurePlayerPrefs.SetString(upgradeStrings[1][0], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[1][1], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[1][2], "0");

            SecurePlayerPrefs.SetString(upgradeStrings[2][0], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[2][1], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[2][2], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[2][3], "0");

            SecurePlayerPrefs.SetString(upgradeStrings[3][0], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[3][1], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[3][2], "0");

            SecurePlayerPrefs.SetString(upgradeStrings[4][0], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[4][1], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[4][2], "0");

            SecurePlayerPrefs.SetString(upgradeStrings[5][0], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[5][1], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[5][2], "0");

            // Radar is slot 9 and shields slot 10, matching UpgradableObjects; slots 6-8 have no
            // keys to reset.
            SecurePlayerPrefs.SetString(upgradeStrings[9][3], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[9][0], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[9][2], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[9][1], "0");

            SecurePlayerPrefs.SetString(upgradeStrings[10][0], "0");
            SecurePlayerPrefs.SetString(upgradeStrings[10][1], "0");
        }

        // Set Ammunition to default values, at least 5 per weapon
        for (int i = 0; i < m_Ammo.Length; ++i) {
            // The arrays come fresh from Start filled with zeros, so slots 2-10 become Max(5, 0) =
            // 5 and slots 0 and 1 become -1.
            if (i < 2) {
                m_Ammo[i] = -1;
            } else {
                m_Ammo[i] = Mathf.Max(5, m_Ammo[i]);
            }
        }

        for (int i = 0; i < m_SpecialAmmo.Length; ++i) {
            // Takes the larger of 1 and m_Ammo[i]. Since m_Ammo[0] and m_Ammo[1] are -1 at this
            // point, each special weapon ends with 1.
            m_SpecialAmmo[i] = Mathf.Max(1, m_Ammo[i]);
        }

        // Saves m_Ammo slots 0-5, including the -1 in slots 0 and 1, and both special slots.
        SetPlayerPrefsAmmo();
        SetPlayerPrefsSpecialAmmo();
    }

    /// <summary>
    /// Reconciles all 25 upgrade keys with iCloud, the same set CreateDefaultGameState resets.
    /// Called from Start on an existing save and from CreateDefaultGameState when iCloud already
    /// has data.
    /// </summary>
    private void UpdateiCloud() {
        if (m_UpdateICloud) {
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[0][0]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[0][1]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[0][2]);

            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[1][0]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[1][1]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[1][2]);

            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[2][0]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[2][1]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[2][2]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[2][3]);

            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[3][0]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[3][1]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[3][2]);

            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[4][0]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[4][1]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[4][2]);

            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[5][0]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[5][1]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[5][2]);

            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[9][3]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[9][0]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[9][2]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[9][1]);

            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[10][0]);
            UpdateiCloudSecurePlayerPrefsBestOptionString(upgradeStrings[10][1]);
        }
    }

    /// <summary>
    /// Reconciles one key between SecurePlayerPrefs and iCloud by number. Example: cloud "3" and
    /// local "2" sets local to "3"; cloud "2" with local "3", or equal values, sends the local
    /// string to the cloud. The getters call this before reading a level, so a higher cloud level
    /// takes effect at once.
    /// </summary>
    private void UpdateiCloudSecurePlayerPrefsBestOptionString(string playerPrefsKey) {
        // Starts true and is cleared by each reason to keep the local copy: no iCloud, no cloud
        // key, an unparseable cloud string, or a cloud value not above the local one.
        bool cloudIsHigher = true;

        if (!iCloudBinding.isiCloudAvailable() || !iCloudBinding.hasKey(playerPrefsKey)) {
            cloudIsHigher = false;
        } else {
            // Convert strings to floats
            string cloudSaveString = iCloudBinding.stringForKey(playerPrefsKey);
            // A missing local key reads as "0", so any cloud value above 0 replaces it.
            string localSaveString = SecurePlayerPrefs.GetString(playerPrefsKey, "0", false);
            // -1 serves as a floor. A failed local parse leaves -1, which every cloud value of 0
            // or more beats.
            float cloudSaveFloat = -1f;
            float localSaveFloat = -1f;

            // convert to float data
            try {
                cloudSaveFloat = float.Parse(cloudSaveString);
            } catch (System.Exception) {
                cloudIsHigher = false;
            }

            if (cloudIsHigher) {
                try {
                    localSaveFloat = float.Parse(localSaveString);
                } catch (System.Exception) {}

                // Ties keep the local copy, so equal values lead to a cloud write rather than a
                // local one.
                if (cloudSaveFloat <= localSaveFloat) {
                    cloudIsHigher = false;
                }
            }
        }

        if (cloudIsHigher) {
            // Reads the cloud string again rather than formatting the parsed float, so the exact
            // stored text is copied locally.
            SecurePlayerPrefs.SetString(playerPrefsKey, iCloudBinding.stringForKey(playerPrefsKey));
        } else {
            // This branch also runs when iCloud is unavailable or lacks the key. It passes the
            // local string, or an empty string when the local key is missing, to setString with
            // the value first and the key second.
            iCloudBinding.setString(SecurePlayerPrefs.GetString(playerPrefsKey, string.Empty, false), playerPrefsKey);
        }
    }

    /// <summary>
    /// Fills slot 0 of all three tables: the key array, one cost array per upgrade, and one
    /// WeaponUpgradeState per upgrade initialized with its key and value table. Start must have
    /// allocated the outer arrays beforehand.
    /// </summary>
    private void Setup25mm() {
        // --------------------------------------------------------------------------------------------
        // 25mm Upgrade Setup
        upgradeStrings[0] = upgradeStringsPlayerPrefs25mm;

        // Create states
        weaponUpgrades[0] = new WeaponUpgradeState[3];

        // Cost rows are placed by Upgrades25mmEnum position: 0 reload, 1 fire rate, 2 ammo
        // capacity.
        upgradeCosts[0] = new string[3][];
        upgradeCosts[0][0] = upgrade25mmReloadCosts;
        upgradeCosts[0][1] = upgrade25mmFireRateCosts;
        upgradeCosts[0][2] = upgrade25mmAmmoCapacityCosts;

        // Each call adds a new component to this GameObject; calling a Setup method again adds
        // further components rather than replacing these.
        weaponUpgrades[0][0] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[0][0].Init(upgradeStrings[0][0], upgrade25mmReloadValues);

        weaponUpgrades[0][1] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[0][1].Init(upgradeStrings[0][1], upgrade25mmFireRateValues);

        weaponUpgrades[0][2] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[0][2].Init(upgradeStrings[0][2], upgrade25mmAmmoCapacityValues);
    }
    /// <summary>
    /// Same layout as Setup25mm, for slot 1.
    /// </summary>
    private void Setup40mm() {
        // --------------------------------------------------------------------------------------------
        // 40mm Upgrade Setup
        upgradeStrings[1] = upgradeStringsPlayerPrefs40mm;

        // Create states
        weaponUpgrades[1] = new WeaponUpgradeState[3];

        upgradeCosts[1] = new string[3][];
        upgradeCosts[1][0] = upgrade40mmReloadCosts;
        upgradeCosts[1][1] = upgrade40mmFireRateCosts;
        upgradeCosts[1][2] = upgrade40mmAmmoCapacityCosts;

        weaponUpgrades[1][0] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[1][0].Init(upgradeStrings[1][0], upgrade40mmReloadValues);

        weaponUpgrades[1][1] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[1][1].Init(upgradeStrings[1][1], upgrade40mmFireRateValues);

        weaponUpgrades[1][2] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[1][2].Init(upgradeStrings[1][2], upgrade40mmAmmoCapacityValues);
    }
    /// <summary>
    /// Slot 2 has four upgrades, with muzzle velocity last at index 3 in both the cost row and the
    /// state row.
    /// </summary>
    private void Setup105mm() {
        // --------------------------------------------------------------------------------------------
        // 105mm Upgrade Setup
        upgradeStrings[2] = upgradeStringsPlayerPrefs105mm;

        // Create states
        weaponUpgrades[2] = new WeaponUpgradeState[4];

        upgradeCosts[2] = new string[4][];
        upgradeCosts[2][0] = upgrade105mmReloadCosts;
        upgradeCosts[2][1] = upgrade105mmFireRateCosts;
        upgradeCosts[2][2] = upgrade105mmAmmoCapacityCosts;
        upgradeCosts[2][3] = upgrade105mmMuzzleVelocityCosts;

        weaponUpgrades[2][0] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[2][0].Init(upgradeStrings[2][0], upgrade105mmReloadValues);

        weaponUpgrades[2][1] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[2][1].Init(upgradeStrings[2][1], upgrade105mmFireRateValues);

        weaponUpgrades[2][2] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[2][2].Init(upgradeStrings[2][2], upgrade105mmAmmoCapacityValues);

        weaponUpgrades[2][3] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[2][3].Init(upgradeStrings[2][3], upgrade105mmMuzzleVelocityValues);
    }
    /// <summary>
    /// Same three-upgrade layout, for slot 3.
    /// </summary>
    private void SetupGrenadeLauncher() {
        // --------------------------------------------------------------------------------------------
        // Grenade Launcher Upgrade Setup
        upgradeStrings[3] = upgradeStringsPlayerPrefsGren;

        // Create states
        weaponUpgrades[3] = new WeaponUpgradeState[3];

        upgradeCosts[3] = new string[3][];
        upgradeCosts[3][0] = upgradeGrenReloadCosts;
        upgradeCosts[3][1] = upgradeGrenFireRateCosts;
        upgradeCosts[3][2] = upgradeGrenAmmoCapacityCosts;

        weaponUpgrades[3][0] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[3][0].Init(upgradeStrings[3][0], upgradeGrenReloadValues);

        weaponUpgrades[3][1] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[3][1].Init(upgradeStrings[3][1], upgradeGrenFireRateValues);

        weaponUpgrades[3][2] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[3][2].Init(upgradeStrings[3][2], upgradeGrenAmmoCapacityValues);
    }
    /// <summary>
    /// Same three-upgrade layout, for slot 4.
    /// </summary>
    private void SetupRocketLauncher() {
        // --------------------------------------------------------------------------------------------
        // Rocket Launcher Upgrade Setup
        upgradeStrings[4] = upgradeStringsPlayerPrefsRkt;

        // Create states
        weaponUpgrades[4] = new WeaponUpgradeState[3];

        upgradeCosts[4] = new string[3][];
        upgradeCosts[4][0] = upgradeRktReloadCosts;
        upgradeCosts[4][1] = upgradeRktFireRateCosts;
        upgradeCosts[4][2] = upgradeRktAmmoCapacityCosts;

        weaponUpgrades[4][0] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[4][0].Init(upgradeStrings[4][0], upgradeRktReloadValues);

        weaponUpgrades[4][1] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[4][1].Init(upgradeStrings[4][1], upgradeRktFireRateValues);

        weaponUpgrades[4][2] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[4][2].Init(upgradeStrings[4][2], upgradeRktAmmoCapacityValues);
    }
    /// <summary>
    /// Same three-upgrade layout, for slot 5.
    /// </summary>
    private void SetupRailgun() {
        // --------------------------------------------------------------------------------------------
        // Railgun Upgrade Setup
        upgradeStrings[5] = upgradeStringsPlayerPrefsRail;

        // Create states
        weaponUpgrades[5] = new WeaponUpgradeState[3];

        upgradeCosts[5] = new string[3][];
        upgradeCosts[5][0] = upgradeRailReloadCosts;
        upgradeCosts[5][1] = upgradeRailFireRateCosts;
        upgradeCosts[5][2] = upgradeRailAmmoCapacityCosts;

        weaponUpgrades[5][0] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[5][0].Init(upgradeStrings[5][0], upgradeRailReloadValues);

        weaponUpgrades[5][1] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[5][1].Init(upgradeStrings[5][1], upgradeRailFireRateValues);

        weaponUpgrades[5][2] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[5][2].Init(upgradeStrings[5][2], upgradeRailAmmoCapacityValues);
    }
    /// <summary>
    /// Slot 9. Each radar state receives a value table of a different length: 3, 5, 2 and 2
    /// entries.
    /// </summary>
    private void SetupRadar() {
        // --------------------------------------------------------------------------------------------
        // Radar Upgrade Setup
        upgradeStrings[9] = upgradeStringsPlayerPrefsRadar;

        // Create states
        weaponUpgrades[9] = new WeaponUpgradeState[4];

        upgradeCosts[9] = new string[4][];
        upgradeCosts[9][0] = upgradeRadarDifferentiationCosts;
        upgradeCosts[9][1] = upgradeRadarRangeCosts;
        upgradeCosts[9][2] = upgradeRadarPersistanceCosts;
        upgradeCosts[9][3] = upgradeRadarHudIndicatorCosts;

        weaponUpgrades[9][0] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[9][0].Init(upgradeStrings[9][0], upgradeRadarDifferentiationValues);

        weaponUpgrades[9][1] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[9][1].Init(upgradeStrings[9][1], upgradeRadarRangeValues);

        weaponUpgrades[9][2] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[9][2].Init(upgradeStrings[9][2], upgradeRadarPersistanceValues);

        weaponUpgrades[9][3] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[9][3].Init(upgradeStrings[9][3], upgradeRadarHudIndicatorValues);
    }
    /// <summary>
    /// Slot 10: two upgrades, each with six levels.
    /// </summary>
    private void SetupShields() {
        // --------------------------------------------------------------------------------------------
        // Shields Upgrade Setup
        upgradeStrings[10] = upgradeStringsPlayerPrefsShields;

        // Create states
        weaponUpgrades[10] = new WeaponUpgradeState[2];

        upgradeCosts[10] = new string[2][];
        upgradeCosts[10][0] = upgradeShieldsHealthCosts;
        upgradeCosts[10][1] = upgradeShieldsRegenCosts;

        weaponUpgrades[10][0] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[10][0].Init(upgradeStrings[10][0], upgradeShieldsHealthValues);

        weaponUpgrades[10][1] = gameObject.AddComponent(typeof(WeaponUpgradeState)) as WeaponUpgradeState;
        weaponUpgrades[10][1].Init(upgradeStrings[10][1], upgradeShieldsRegenValues);
    }

    /// <summary>
    /// Returns the value for any chosen level (upgradeIdx) of one upgrade, parsed from the string
    /// that upgrade's WeaponUpgradeState returns. It never reads the player's stored level.
    /// </summary>
    public float GetUpgradeValue(int type, int upgradeType, int upgradeIdx) {
        // Get upgrade from first save
        string playerPrefsString = upgradeStrings[type][upgradeType];

        // The check only logs; the lookup below goes ahead anyway.
        if (!SecurePlayerPrefs.HasKey(playerPrefsString)) {
            Debug.LogError("trying to get an upgrade value of " + playerPrefsString + " and it doesnt exist");
        }

        float value = 0.0f;
        // TryParse leaves value at 0 on failure, so callers get 0 rather than an exception.
        if (!float.TryParse(weaponUpgrades[type][upgradeType].GetState(upgradeIdx), out value)) {
            Debug.LogWarning("PlayerPrefs has not saved a float value for the upgrade string [" + playerPrefsString + "], defaulting to upgrade level of 0!");
        }

        return value;
    }

    /// <summary>
    /// Returns the value at the player's current level. It syncs the key with iCloud, reads the
    /// stored level as an int, and parses the state string for that level. A missing or non-integer
    /// level falls back to 0, but unlike GetUpgradeValue, a state string that is not a float throws
    /// from float.Parse.
    /// </summary>
    private float GetCurrentUpgradeValue(int type, int upgradeType) {
        // Get upgrade from first save
        string playerPrefsString = upgradeStrings[type][upgradeType];

        if (!SecurePlayerPrefs.HasKey(playerPrefsString)) {
            Debug.LogError("trying to get an upgrade value of " + playerPrefsString + " and it doesnt exist");
        }

        int value = 0;

        // Syncing before the read means a higher cloud level is used right away and also written
        // to the local copy.
        UpdateiCloudSecurePlayerPrefsBestOptionString(playerPrefsString);

        if (!int.TryParse(SecurePlayerPrefs.GetString(playerPrefsString, string.Empty, true), out value)) {
            Debug.LogWarning("PlayerPrefs has not saved a value for the upgradeString [" + playerPrefsString + "], defaulting to current upgrade level of 0!");
        }

        float result = float.Parse(weaponUpgrades[type][upgradeType].GetState(value));

        return result;
    }

    /// <summary>
    /// Returns the stored level, or 0 when the key is missing or does not parse as an int. iCloud
    /// is consulted only when the local key exists, so a level stored only in the cloud is not
    /// picked up here.
    /// </summary>
    public int GetUpgradeLevel(int a_Type, int a_UpgradeType) {
        // Get upgrade from first save
        string playerPrefsString = upgradeStrings[a_Type][a_UpgradeType];

        int value = 0;

        if (SecurePlayerPrefs.HasKey(playerPrefsString)) {
            UpdateiCloudSecurePlayerPrefsBestOptionString(playerPrefsString);

            if (!int.TryParse(SecurePlayerPrefs.GetString(playerPrefsString, string.Empty, true), out value)) {
                Debug.LogWarning("PlayerPrefs has not saved a value for the upgradeString [" + playerPrefsString + "], defaulting to upgrade level of 0!");
            }
        }

        return value;
    }

    /// <summary>
    /// Returns the component stored by the Setup method. Rows 6-8 and 11-16 are null, so those
    /// a_Type values throw.
    /// </summary>
    public WeaponUpgradeState GetUpgradeState(int a_Type, int a_UpgradeType) {
        return weaponUpgrades[a_Type][a_UpgradeType];
    }

    /// <summary>
    /// Maps the slot to the localized names built in Awake. Slots without names, such as
    /// EngineBlast or IAP, return an empty string; an upgrade index past the end of the array
    /// throws.
    /// </summary>
    public string GetUpgradeName(int a_Type, int a_UpgradeType) {
        switch ((UpgradableObjects)a_Type) {
        case UpgradableObjects.AutoCannon:
            return upgradeStrings25mm[a_UpgradeType];
        case UpgradableObjects.Bofors:
            return upgradeStrings40mm[a_UpgradeType];
        case UpgradableObjects.Mortar:
            return upgradeStrings105mm[a_UpgradeType];
        case UpgradableObjects.GrenadeLauncher:
            return upgradeStringsGren[a_UpgradeType];
        case UpgradableObjects.RocketLauncher:
            return upgradeStringsRkt[a_UpgradeType];
        case UpgradableObjects.RailGun:
            return upgradeStringsRail[a_UpgradeType];
        case UpgradableObjects.Radar:
            return upgradeStringsRadar[a_UpgradeType];
        case UpgradableObjects.Shields:
            return upgradeStringsShields[a_UpgradeType];
        default:
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns the cost stored for level upgradeIdx. For example, GetUpgradeCost(0, 0, 3) parses
    /// upgrade25mmReloadCosts[3] and returns 75000. A missing save key is only logged, and a cost
    /// that fails int.TryParse returns 0.
    /// </summary>
    public int GetUpgradeCost(int type, int upgradeType, int upgradeIdx) {
        // Get upgrade from first save
        string playerPrefsString = upgradeStrings[type][upgradeType];

        if (!SecurePlayerPrefs.HasKey(playerPrefsString)) {
            Debug.LogError("trying to get an upgrade value of " + playerPrefsString + " and it doesnt exist");
        }

        int value = 0;

        if (!int.TryParse(upgradeCosts[type][upgradeType][upgradeIdx], out value)) {
            Debug.LogWarning("PlayerPrefs has not saved a float value for the upgrade string [" + playerPrefsString + "], defaulting to upgrade level of 0!");
        }

        return value;
    }

    /// <summary>
    /// Writes a new level for one upgrade and then reconciles the key with iCloud. An out-of-range
    /// type or upgrade index is logged and nothing is written.
    /// </summary>
    public void SetUpgradeLevel(int a_Type, int a_UpgradeType, int a_UpgradeLevel) {
        if (a_Type >= 0 && a_Type < upgradeStrings.Length) {
            if (a_UpgradeType >= 0 && a_UpgradeType < upgradeStrings[a_Type].Length) {
                string playerPrefsString = upgradeStrings[a_Type][a_UpgradeType];
                // The level is stored as a decimal string, the form GetUpgradeLevel and
                // GetCurrentUpgradeValue parse back with int.TryParse.
                Util.SetSecurePlayerPrefsAndiCloudValueString(playerPrefsString, a_UpgradeLevel.ToString());
                // Runs the same larger-value rule the getters use, right after the write.
                UpdateiCloudSecurePlayerPrefsBestOptionString(playerPrefsString);
            } else {
                Debug.LogError("Trying to set the upgrade level, but weapon upgrade type is out of range");
            }
        } else {
            Debug.LogError("Trying to set the upgrade level, but weapon type is out of range");
        }
    }

    /// <summary>
    /// Reads MagazineSize from the weapon manager's weapon at a_Type, not from the upgrade tables.
    /// </summary>
    public int GetWeaponClipSize(int a_Type) {
        return weaponManagerScript.weapons[a_Type].MagazineSize;
    }

    /// <summary>
    /// Copies counts into each weapon's m_TotalAmmoCount by position; a_WeaponAmmo must have at
    /// least as many entries as the weapon manager has weapons.
    /// </summary>
    public void SetGameAmmo(int[] a_WeaponAmmo) {
        for (int i = 0; i < weaponManagerScript.weapons.Length; ++i) {
            weaponManagerScript.weapons[i].m_TotalAmmoCount = a_WeaponAmmo[i];
        }
    }

    /// <summary>
    /// Pulls the live counts from the weapons into m_Ammo and saves them. m_Ammo has 11 slots, so
    /// more weapons than that would index past its end, and only the first six are persisted.
    /// </summary>
    public void SaveGameAmmo() {
        for (int i = 0; i < weaponManagerScript.weapons.Length; ++i) {
            m_Ammo[i] = weaponManagerScript.weapons[i].GetRealAmmoCount();
        }

        SetPlayerPrefsAmmo();
    }

    /// <summary>
    /// Same for the special weapons, into the two m_SpecialAmmo slots.
    /// </summary>
    public void SaveSpecialAmmo() {
        for (int i = 0; i < weaponManagerScript.specialWeapons.Length; ++i) {
            m_SpecialAmmo[i] = weaponManagerScript.specialWeapons[i].GetRealAmmoCount();
        }

        SetPlayerPrefsSpecialAmmo();
    }

    /// <summary>
    /// Three passes cover the three variant keys of each weapon, and every variant gets the same
    /// count.
    /// </summary>
    public void SetPlayerPrefsAmmo() {
        for (int i = 0; i < 3; ++i) {
            SecurePlayerPrefs.SetInt(AmmoCount25mmPlayerPrefs[i], m_Ammo[0]);
            SecurePlayerPrefs.SetInt(AmmoCount40mmPlayerPrefs[i], m_Ammo[1]);
            SecurePlayerPrefs.SetInt(AmmoCount105mmPlayerPrefs[i], m_Ammo[2]);
            SecurePlayerPrefs.SetInt(AmmoCountGrenPlayerPrefs[i], m_Ammo[3]);
            SecurePlayerPrefs.SetInt(AmmoCountRktPlayerPrefs[i], m_Ammo[4]);
            SecurePlayerPrefs.SetInt(AmmoCountRailPlayerPrefs[i], m_Ammo[5]);            
        }
    }

    /// <summary>
    /// Each pass overwrites the same slot, so the count left is the one from the third variant key;
    /// a missing key reads as 0. Returns m_Ammo itself, so callers share this array with the class.
    /// </summary>
    public int[] GetWeaponAmmo() {

        for (int i = 0; i < 3; ++i) {
            m_Ammo[0] = SecurePlayerPrefs.GetInt(AmmoCount25mmPlayerPrefs[i], 0, true);
            m_Ammo[1] = SecurePlayerPrefs.GetInt(AmmoCount40mmPlayerPrefs[i], 0, true);
            m_Ammo[2] = SecurePlayerPrefs.GetInt(AmmoCount105mmPlayerPrefs[i], 0, true);
            m_Ammo[3] = SecurePlayerPrefs.GetInt(AmmoCountGrenPlayerPrefs[i], 0, true);
            m_Ammo[4] = SecurePlayerPrefs.GetInt(AmmoCountRktPlayerPrefs[i], 0, true);
            m_Ammo[5] = SecurePlayerPrefs.GetInt(AmmoCountRailPlayerPrefs[i], 0, true);
        }

        return m_Ammo;
    }

    /// <summary>
    /// Adds to one weapon's count and saves at once. a_Type indexes m_Ammo directly and is cast to
    /// WeaponTypes only for the log. Slots 6-10 change in memory but are not among the saved ones.
    /// </summary>
    public void IncreaseAmmo(int a_Type, int a_AmmotType, int a_Amount) {
        Debug.Log("Increasing Ammo for weapon: " + (WeaponTypes)a_Type);
        m_Ammo[a_Type] += a_Amount;
        
        SetPlayerPrefsAmmo();
    }

    /// <summary>
    /// Two passes, one key per special slot.
    /// </summary>
    public void SetPlayerPrefsSpecialAmmo() {
        for (int i = 0; i < 2; ++i) {
            SecurePlayerPrefs.SetInt(SpecialAmmoCountPlayerPrefs[i], m_SpecialAmmo[i]);
        }
    }

    /// <summary>
    /// Missing keys read as 0. Returns the shared m_SpecialAmmo array.
    /// </summary>
    public int[] GetSpecialAmmo() {
        for (int i = 0; i < 2; ++i) {
            m_SpecialAmmo[i] = SecurePlayerPrefs.GetInt(SpecialAmmoCountPlayerPrefs[i], 0, true);
        }

        return m_SpecialAmmo;
    }

    /// <summary>
    /// a_Type is read as an UpgradableObjects value: EngineBlast (6) adds to slot 0 and Redeemer
    /// (11) to slot 1. Any other value changes nothing, but both counts are still saved.
    /// </summary>
    public void IncreaseSpecialAmmo(int a_Type,  int a_Amount) {
                
        Debug.Log("Increasing Special Ammo");
        UpgradableObjects up = (UpgradableObjects)a_Type;
        if (up == UpgradableObjects.EngineBlast) {
            m_SpecialAmmo[0] += a_Amount;
        } else if (up == UpgradableObjects.Redeemer) {
            m_SpecialAmmo[1] += a_Amount;
        }

        SetPlayerPrefsSpecialAmmo();
    }

    /// <summary>
    /// Builds the upgrade tables, converts old keys, loads or creates the save, then pushes
    /// upgrades to the scene. The Setup calls must fill upgradeStrings before the conversion and
    /// save code read it, and the ammo arrays must exist before CreateDefaultGameState or the load
    /// branch writes them.
    /// </summary>
    void Start () {
        float startTime = Time.realtimeSinceStartup;

        //============================
        if (bResetUpgradesOnStart) {
            Debug.LogError("### PlayerPrefs.DeleteAll() has been called ###");
            // Runs before any table is built or the save is checked.
            PlayerPrefs.DeleteAll();
        }

        // Setup Strings and states
        upgradeStrings = new string[17][];
        // All three outer arrays have 17 slots, the value of UpgradableObjects.NumUpgradables, so
        // every UpgradableObjects value is a valid first index.
        weaponUpgrades = new WeaponUpgradeState[17][];
        upgradeCosts = new string[17][][];

        Setup25mm();
        Setup40mm();
        Setup105mm();
        SetupGrenadeLauncher();
        SetupRocketLauncher();
        SetupRailgun();
        SetupRadar();
        SetupShields();

        // 11 ammo slots, of which only 0-5 are saved and loaded.
        m_Ammo = new int[11];
        m_SpecialAmmo = new int[2];
        for (int i = 0; i < 2; ++i) {
            m_SpecialAmmo[i] = 0;
        }

        // Must follow the Setup calls, because it reads keys from upgradeStrings, and precede the
        // initialSave check, so that check sees the converted key.
        UpdatePlayerPrefsToSecurePlayerPrefs();

        // Now to find the initialSave player pref to set up our game. If it's not found we should
        // set up the logic that takes care of this and runs a more complex method                        
        if (!SecurePlayerPrefs.HasKey(initialSave)) {
            CreateDefaultGameState();
        } else {
            // Existing save: reconcile levels with iCloud when m_UpdateICloud is set, then load
            // both ammo arrays from their keys.
            UpdateiCloud(); 
            GetWeaponAmmo();
            GetSpecialAmmo();
        }

        for (int i = 0; i < 2; ++i) {
            m_Ammo[i] = -1; // Ensure that they arent grabbed when weapon manager grabs the ammo
        }

        // If the weapon manager contains stuff for us
        if (weaponManagerScript != null) {
            // Without a weapon manager, no upgrades, dropship health, radar settings or ammo are
            // applied.
            SetCurrentWeaponUpgrades();
        }

        // Logs the real time Start took from its first line to here.
        Debug.Log("EndStart InGameSupervisor: " + (Time.realtimeSinceStartup - startTime));
    }

    /// <summary>
    /// One-time move of this class's keys into SecurePlayerPrefs, guarded by the
    /// inGameSupervisorUpgradedPlayerPrefs marker. It moves the save marker and all 25 upgrade keys
    /// as strings, and the 18 ammo variant keys plus 2 special ammo keys as ints.
    /// </summary>
    private void UpdatePlayerPrefsToSecurePlayerPrefs() {
        if (!SecurePlayerPrefs.HasKey("inGameSupervisorUpgradedPlayerPrefs")) {
            Debug.LogError("Updating InGameSupervisor player prefs to Secure player prefs...");
            Util.SwitchPlayerPrefsKeyToSecureString(initialSave);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[0][0]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[0][1]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[0][2]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[1][0]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[1][1]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[1][2]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[2][0]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[2][1]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[2][2]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[2][3]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[3][0]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[3][1]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[3][2]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[4][0]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[4][1]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[4][2]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[5][0]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[5][1]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[5][2]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[9][3]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[9][0]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[9][2]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[9][1]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[10][0]);
            Util.SwitchPlayerPrefsKeyToSecureString(upgradeStrings[10][1]);
            // Six weapons times three variants gives the 18 ammo keys.
            for (int i = 0; i < 3; ++i) {
                Util.SwitchPlayerPrefsKeyToSecureInt(AmmoCount25mmPlayerPrefs[i]);
                Util.SwitchPlayerPrefsKeyToSecureInt(AmmoCount40mmPlayerPrefs[i]);
                Util.SwitchPlayerPrefsKeyToSecureInt(AmmoCount105mmPlayerPrefs[i]);
                Util.SwitchPlayerPrefsKeyToSecureInt(AmmoCountGrenPlayerPrefs[i]);
                Util.SwitchPlayerPrefsKeyToSecureInt(AmmoCountRktPlayerPrefs[i]);
                Util.SwitchPlayerPrefsKeyToSecureInt(AmmoCountRailPlayerPrefs[i]);
            }
            for (int j = 0; j < 2; ++j) {
                Util.SwitchPlayerPrefsKeyToSecureInt(SpecialAmmoCountPlayerPrefs[j]);
            }
            // Mark as upgraded, so we don't do this again
            SecurePlayerPrefs.SetString("inGameSupervisorUpgradedPlayerPrefs", "updated");
        }
    }

    /// <summary>
    /// Pushes every current upgrade value and the ammo counts to the scene: reload, fire rate and
    /// magazine size for weapons 0-5, muzzle velocity for the mortar, health for the dropship, and
    /// differentiation, range and persistence for the radar. Each GetCurrentUpgradeValue call also
    /// reconciles its key with iCloud. Start must have run, and dropshipScript and radarScript must
    /// be assigned.
    /// </summary>
    public void SetCurrentWeaponUpgrades() {
        // Set Players Current 25mm Upgrades 
        float reload = GetCurrentUpgradeValue((int)UpgradableObjects.AutoCannon, (int)Upgrades25mmEnum.Reload);
        float fireRate = GetCurrentUpgradeValue((int)UpgradableObjects.AutoCannon, (int)Upgrades25mmEnum.FireRate);
        float clipSize = GetCurrentUpgradeValue((int)UpgradableObjects.AutoCannon, (int)Upgrades25mmEnum.AmmoCapacity);
        weaponManagerScript.SetWeaponReload((int)UpgradableObjects.AutoCannon, reload);
        weaponManagerScript.SetWeaponFireRate((int)UpgradableObjects.AutoCannon, fireRate);

        // For AutoCannon fire rate only, the stored level number is passed to the weapon manager
        // as well as the value.
        int upgradeLevel = GetUpgradeLevel((int)UpgradableObjects.AutoCannon, (int)Upgrades25mmEnum.FireRate);
        weaponManagerScript.SetWeaponUpgradeLevel((int)UpgradableObjects.AutoCannon, (int)Upgrades25mmEnum.FireRate, upgradeLevel);

        // The capacity float is cast to int, which drops any fraction; the capacity tables hold
        // whole numbers.
        weaponManagerScript.SetWeaponMagazineSize((int)UpgradableObjects.AutoCannon, (int)clipSize);

        // Set Players Current 40mm Upgrades
        reload = GetCurrentUpgradeValue((int)UpgradableObjects.Bofors, (int)Upgrades40mmEnum.Reload);
        fireRate = GetCurrentUpgradeValue((int)UpgradableObjects.Bofors, (int)Upgrades40mmEnum.FireRate);
        clipSize = GetCurrentUpgradeValue((int)UpgradableObjects.Bofors, (int)Upgrades40mmEnum.AmmoCapacity);
        weaponManagerScript.SetWeaponReload((int)UpgradableObjects.Bofors, reload);
        weaponManagerScript.SetWeaponFireRate((int)UpgradableObjects.Bofors, fireRate);
        weaponManagerScript.SetWeaponMagazineSize((int)UpgradableObjects.Bofors, (int)clipSize);

        // Set Players Current 105mm Upgrades
        reload = GetCurrentUpgradeValue((int)UpgradableObjects.Mortar, (int)Upgrades105mmEnum.Reload);
        fireRate = GetCurrentUpgradeValue((int)UpgradableObjects.Mortar, (int)Upgrades105mmEnum.FireRate);
        clipSize = GetCurrentUpgradeValue((int)UpgradableObjects.Mortar, (int)Upgrades105mmEnum.AmmoCapacity);
        // The mortar is the only weapon with a muzzle velocity upgrade.
        float muzzleVelocity = GetCurrentUpgradeValue((int)UpgradableObjects.Mortar, (int)Upgrades105mmEnum.MuzzleVelocity);
        weaponManagerScript.SetWeaponReload((int)UpgradableObjects.Mortar, reload);
        weaponManagerScript.SetWeaponFireRate((int)UpgradableObjects.Mortar, fireRate);
        weaponManagerScript.SetWeaponMagazineSize((int)UpgradableObjects.Mortar, (int)clipSize);
        weaponManagerScript.SetWeaponMuzzleVelocity((int)UpgradableObjects.Mortar, muzzleVelocity);

        // Set Players Current Grenade Upgrades
        reload = GetCurrentUpgradeValue((int)UpgradableObjects.GrenadeLauncher, (int)UpgradesGrenEnum.Reload);
        fireRate = GetCurrentUpgradeValue((int)UpgradableObjects.GrenadeLauncher, (int)UpgradesGrenEnum.FireRate);
        clipSize = GetCurrentUpgradeValue((int)UpgradableObjects.GrenadeLauncher, (int)UpgradesGrenEnum.AmmoCapacity);
        weaponManagerScript.SetWeaponReload((int)UpgradableObjects.GrenadeLauncher, reload);
        weaponManagerScript.SetWeaponFireRate((int)UpgradableObjects.GrenadeLauncher, fireRate);
        weaponManagerScript.SetWeaponMagazineSize((int)UpgradableObjects.GrenadeLauncher, (int)clipSize);

        // Set Players Current Rocket Upgrades
        reload = GetCurrentUpgradeValue((int)UpgradableObjects.RocketLauncher, (int)UpgradesRktEnum.Reload);
        fireRate = GetCurrentUpgradeValue((int)UpgradableObjects.RocketLauncher, (int)UpgradesRktEnum.FireRate);
        clipSize = GetCurrentUpgradeValue((int)UpgradableObjects.RocketLauncher, (int)UpgradesRktEnum.AmmoCapacity);
        weaponManagerScript.SetWeaponReload((int)UpgradableObjects.RocketLauncher, reload);
        weaponManagerScript.SetWeaponFireRate((int)UpgradableObjects.RocketLauncher, fireRate);
        weaponManagerScript.SetWeaponMagazineSize((int)UpgradableObjects.RocketLauncher, (int)clipSize);

        // Set Players Current Rail gun Upgrades
        reload = GetCurrentUpgradeValue((int)UpgradableObjects.RailGun, (int)UpgradesRailEnum.Reload);
        fireRate = GetCurrentUpgradeValue((int)UpgradableObjects.RailGun, (int)UpgradesRailEnum.FireRate);
        clipSize = GetCurrentUpgradeValue((int)UpgradableObjects.RailGun, (int)UpgradesRailEnum.AmmoCapacity);
        weaponManagerScript.SetWeaponReload((int)UpgradableObjects.RailGun, reload);
        weaponManagerScript.SetWeaponFireRate((int)UpgradableObjects.RailGun, fireRate);
        weaponManagerScript.SetWeaponMagazineSize((int)UpgradableObjects.RailGun, (int)clipSize);

        // Set Dropship Health
        int level = (int)GetCurrentUpgradeValue((int)UpgradableObjects.Shields, (int)UpgradesShieldsEnum.Health);
        // level holds the health value returned by GetCurrentUpgradeValue, cast to int, not the
        // stored level number.
        dropshipScript.SetHealthValues(level);

        // Set Radar Status
        int differentiation = (int)GetCurrentUpgradeValue((int)UpgradableObjects.Radar, (int)UpgradesRadarEnum.ObjectDifferentiation);
        // Read as a float and compared with exactly 1.0 below.
        float persistent = GetCurrentUpgradeValue((int)UpgradableObjects.Radar, (int)UpgradesRadarEnum.Persistance);
        float radarRange = GetCurrentUpgradeValue((int)UpgradableObjects.Radar, (int)UpgradesRadarEnum.Range);
        radarScript.SetUpgradeLevel(differentiation);
        radarScript.SetRadarRange(radarRange);
        // Exact equality holds for a whole number parsed from a string such as "1".
        if (persistent == 1.0f) {
            radarScript.SetPersistent();
        }

        // Set Players Ammunition
        weaponManagerScript.SetAmmo(m_Ammo);
        // m_Ammo is passed on the line above with slots 0 and 1 still at -1, as set at the end of
        // Start.
        weaponManagerScript.SetSpecialAmmo(m_SpecialAmmo);
    }

    // Update is called once per frame
    void Update () {

    }
}
