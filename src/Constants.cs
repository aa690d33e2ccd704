/*
 * Compile-time values shared across the game: I18N text tags, stored-preference key names, user ID
 * prefixes, server regions, bracketed label colour codes, social and Google Play leaderboard
 * identifiers, scene names and build define names. Almost every member is a const string with no
 * logic. The exceptions are three static arrays and the IAP_DISABLED property, which re-checks
 * build and runtime flags on every read. Const values are copied into calling code when it is
 * compiled, so a changed value only reaches code that is rebuilt.
 */
using UnityEngine;

/// <summary>
/// Holds no instance state, since every member is const or static; all access is through the type
/// name.
/// </summary>
public class Constants
{	
	/// <summary>
	/// Upgrade-screen heading tags. The string value, not the constant name, is the tag that any
	/// lookup sees, and the two can differ: the first three values end in _HEADING while their
	/// names do not.
	/// </summary>
	public const string I18N_TAG_WEAPON_UPGRADES = "WEAPON_UPGRADES_HEADING";
	public const string I18N_TAG_DROPSHIP_UPGRADES = "DROPSHIP_UPGRADES_HEADING";
	public const string I18N_TAG_EXTRA_UPGRADES = "EXTRA_UPGRADES_HEADING";
	public const string I18N_TAG_AUTO_CANNON_UPGRADES = "AUTO_CANNON_UPGRADES";
	public const string I18N_TAG_BOFORS_UPGRADES = "BOFORS_UPGRADES";
	public const string I18N_TAG_HOWITZER_UPGRADES = "HOWITZER_UPGRADES";
	public const string I18N_TAG_RAIL_GUN_UPGRADES = "RAIL_GUN_UPGRADES";
	public const string I18N_TAG_GRENADE_LAUNCHER_UPGRADES = "GRENADE_LAUNCHER_UPGRADES";
	public const string I18N_TAG_ROCKET_LAUNCHER_UPGRADES = "ROCKET_LAUNCHER_UPGRADES";
	public const string I18N_TAG_RADAR_UPGRADES = "RADAR_UPGRADES";
	public const string I18N_TAG_SHIELD_UPGRADES = "SHIELD_UPGRADES";

	/// <summary>
	/// Skin title tags; every value here ends in _TITLE, unlike the constant names.
	/// </summary>
	public const string I18N_TAG_DROPSHIP_SKINS = "DROPSHIP_SKINS_TITLE";
	public const string I18N_TAG_HAZMAT_SKINS = "HAZMAT_SKINS_TITLE";
	public const string I18N_TAG_CHEERLEADER_SKINS = "CHEERLEADER_SKINS_TITLE";
	public const string I18N_TAG_SWIMSUIT_SKINS = "SWIMSUIT_SKINS_TITLE";
	
	/// <summary>
	/// Weapon stat labels shown for upgrades.
	/// </summary>
	public const string I18N_TAG_RELOAD_SPEED = "RELOAD_SPEED";
	public const string I18N_TAG_FIRE_RATE = "FIRE_RATE";
	/// <summary>
	/// The value ends in _LOWERCASE, a suffix the constant name lacks, so anything matching tags
	/// sees MAX_AMMO_LOWERCASE.
	/// </summary>
	public const string I18N_TAG_MAX_AMMO = "MAX_AMMO_LOWERCASE";
	public const string I18N_TAG_MUZZLE_VELOCITY = "MUZZLE_VELOCITY";
	
	/// <summary>
	/// Radar upgrade stat labels, followed by the two shield stat labels.
	/// </summary>
	public const string I18N_TAG_RADAR_OBJECT_DIFF = "RADAR_OBJECT_DIFF";
	public const string I18N_TAG_RADAR_RANGE = "RADAR_RANGE";
	public const string I18N_TAG_RADAR_PERSIST = "RADAR_PERSIST";
	public const string I18N_TAG_RADAR_HUD_INDICATE = "RADAR_HUD_INDICATE";
	
	public const string I18N_TAG_SHIELD_HEALTH = "SHIELD_HEALTH";
	public const string I18N_TAG_SHIELD_REGEN = "SHIELD_REGEN";
	
	/// <summary>
	/// Dialog body and button tags for the controller configuration and user details popups.
	/// </summary>
	public const string I18N_TAG_CONTROLLER_CONFIG_POPUP_BODY = "CONTROLLER_CONFIG_POPUP_BODY";
	public const string I18N_TAG_USERNAME = "USERNAME";
	public const string I18N_TAG_SAVE = "SAVE";
	public const string I18N_TAG_CANCEL = "CANCEL";
	public const string I18N_TAG_OKAY = "OKAY";
	public const string I18N_TAG_USER_DETAILS_POPUP_BODY = "USER_DETAILS_POPUP_BODY";
	
	/// <summary>
	/// Faction join and create flow tags, covering progress, success, error and connection failure
	/// text.
	/// </summary>
	public const string I18N_TAG_JOINING_FACTION = "JOINING_FACTION";
	public const string I18N_TAG_CREATING_FACTION = "CREATING_FACTION";
	public const string I18N_TAG_CREATE = "CREATE";
	public const string I18N_TAG_JOINED_FACTION = "JOINED_FACTION_TITLE";
	public const string I18N_TAG_FACTION_ERROR = "FACTION_ERROR";
	public const string I18N_TAG_TRYING_TO_JOIN_FACTION = "TRYING_TO_JOIN_FACTION";
	public const string I18N_TAG_USING_PASSCODE = "USING_PASSCODE";
	public const string I18N_TAG_UNABLE_TO_CONNECT = "UNABLE_TO_CONNECT";
	
	/// <summary>
	/// Short words and confirmation prompts used in purchase dialogs for upgrades and ammo.
	/// </summary>
	public const string I18N_TAG_MAX = "MAX";
	public const string I18N_TAG_TO = "TO";
	public const string I18N_TAG_ARE_YOU_SURE = "ARE_YOU_SURE";
	public const string I18N_TAG_PURCHASE_UPGRADE_CONFIRMATION = "PURCHASE_UPGRADE_CONFIRMATION";
	public const string I18N_TAG_PURCHASE_AMMO_CONFIRMATION = "PURCHASE_AMMO_CONFIRMATION";
	
	/// <summary>
	/// Two separate tags for the not-enough-cash case, one apparently a title and one a body, kept
	/// distinct so each can be worded on its own.
	/// </summary>
	public const string I18N_TAG_NOT_ENOUGH_CASH = "NOT_ENOUGH_CASH";
	public const string I18N_TAG_DONT_HAVE_ENOUGH_MONEY = "DONT_HAVE_ENOUGH_MONEY";
	
	public const string I18N_TAG_ACTIVATED = "ACTIVATED";
	public const string I18N_TAG_ACTIVATE_SKIN = "ACTIVATE_SKIN";

	/// <summary>
	/// Singular and plural are separate tags, so choosing between them by count stays with whatever
	/// code builds the text.
	/// </summary>
	public const string I18N_TAG_MEDAL_SINGULAR = "MEDAL_SINGULAR";
	public const string I18N_TAG_MEDAL_PLURAL = "MEDAL_PLURAL";
	public const string I18N_TAG_NOT_ENOUGH_MEDALS = "NOT_ENOUGH_MEDALS";
	public const string I18N_TAG_DONT_HAVE_ENOUGH_MEDALS_SKIN = "DONT_HAVE_ENOUGH_MEDALS_SKIN";
	public const string I18N_TAG_GET_MORE_MEDALS = "GET_MORE_MEDALS_NOW";
	public const string I18N_TAG_PURCHASE_SKIN_CONFIRMATION = "PURCHASE_SKIN_CONFIRMATION";
	
	public const string I18N_TAG_DONT_HAVE_ENOUGH_MEDALS_CONVERT = "DONT_HAVE_ENOUGH_MEDALS_CONVERT";
	public const string I18N_TAG_BUY_MEDALS_TITLE = "BUY_MEDALS_TITLE";
	public const string I18N_TAG_CONVERT_MEDALS_TITLE = "CONVERT_MEDALS_TITLE";
	public const string I18N_TAG_BUY = "BUY";
	/// <summary>
	/// Value and name are in reverse order: the constant is IAP_MEDALS but the tag is MEDALS_IAP.
	/// </summary>
	public const string I18N_TAG_IAP_MEDALS = "MEDALS_IAP";
	
	public const string I18N_TAG_HUMANS_TO_UNLOCK = "HUMANS_TO_UNLOCK";
	
	/// <summary>
	/// In-game HUD labels; these two values end in _UPPERCASE, which their constant names do not
	/// show.
	/// </summary>
	public const string I18N_TAG_KILLS_INGAME = "KILLS_UPPERCASE";
	public const string I18N_TAG_AMMO_INGAME = "AMMO_UPPERCASE";
	public const string I18N_TAG_YOU_GRABBED = "YOU_GRABBED";
	public const string I18N_TAG_CIVILIAN_RESCUED = "CIVILIAN_RESCUED";
	public const string I18N_TAG_RAZOR_BUCKS = "RAZOR_BUCKS";
	public const string I18N_TAG_FIRE = "FIRE";
	
	public const string I18N_TAG_TIMES = "TIMES";
	public const string I18N_TAG_GET = "GET";
	
	/// <summary>
	/// Challenge text is held as fragments such as SURVIVE_FOR, SECONDS and IN_A_LEVEL rather than
	/// complete phrases, so word order comes from the code that combines them.
	/// </summary>
	public const string I18N_TAG_KILL_SINGULAR = "KILL_SINGULAR";
	public const string I18N_TAG_KILLS_WITH = "KILLS_WITH";
	public const string I18N_TAG_TOTAL_KILLS_CHALLENGE = "TOTAL_KILLS_CHALLENGE";
	public const string I18N_TAG_HUMAN_SINGULAR = "HUMAN_SINGULAR";
	public const string I18N_TAG_HUMAN_PLURAL = "HUMAN_PLURAL";
	public const string I18N_TAG_SURVIVE = "SURVIVE";
	public const string I18N_TAG_SURVIVE_FOR = "SURVIVE_FOR";
	public const string I18N_TAG_SECONDS = "SECONDS";
	public const string I18N_TAG_DESTROY = "DESTROY";
	public const string I18N_TAG_WINDOWS = "WINDOWS";
	public const string I18N_TAG_BUILDINGS = "BUILDINGS";
	public const string I18N_TAG_IN_A_LEVEL = "IN_A_LEVEL";
	public const string I18N_TAG_NO_MORE_CHALLENGES = "NO_MORE_CHALLENGES";
	
	/// <summary>
	/// Scene names are matched as exact strings, so this value must equal the scene's name.
	/// </summary>
	public const string BLANK_SCENE_NAME = "BlankScene";
	
	/// <summary>
	/// Static array with a single message text entry.
	/// </summary>
	public static string[] APPLICATION_MESSAGES_TO_SKIP = new string[]{ "EDSF needs your help! Get the update now!" };
	
	/// <summary>
	/// User ID prefixes, one per account source. None of the seven values is a leading part of
	/// another, so an ID can start with at most one of them.
	/// </summary>
	public const string UNITY_EDITOR_USER_ID_PREFIX = "unity";
	public const string GAME_CENTER_USER_ID_PREFIX = "gc";
	public const string IOS_MAC_ADDRESS_USER_ID_PREFIX = "ios";
	public const string ANDROID_USER_ID_PREFIX = "android";
	public const string FACEBOOK_USER_ID_PREFIX = "fb";
	public const string UMOBILE_USER_ID_PREFIX = "umob";
	public const string DEMO_USER_ID_PREFIX = "demo";
	/// <summary>
	/// Keys for stored preference values. Changing a value means lookups no longer match entries
	/// already written under the old string.
	/// </summary>
	public const string PLAYER_PREFS_HAS_USED_MAC_ADDRESS = "pprefsMacAddUsed";
	public const string PLAYER_PREFS_HAS_UPGRADED_ACCOUNT = "pprefsHasUpgraded";
	public const string PLAYER_PREFS_UPGRADED_ACCOUNT_TO_USERID = "pprefsUpgradedTo";
	public const string PLAYER_PREFS_UPGRADED_ACCOUNT_FROM_USERID = "pprefsUpgradedFrom";
	public const string PLAYER_PREFS_LOCAL_STORAGE_PREFIX = "pplocal";
	public const string PLAYER_PREFS_APPLICATION_MESSAGES_TIMESTAMP = "ppAppTime";
	public const string PLAYER_PREFS_LAST_LOGIN_USER_ID = "pprefsLastLoginUserID";
	
	/// <summary>
	/// Each of the two skins has a purchased key here and a separate activated key below, so owning
	/// a skin and having it active are tracked apart.
	/// </summary>
	public const string PLAYER_PREFS_CHEERLEADER_PURCHASED = "pprefsCheerleaderPurchased";
	public const string PLAYER_PREFS_BIKINI_PURCHASED = "pprefsBikiniPurchased";
	
	public const string PLAYER_PREFS_CHEERLEADER_ACTIVATED = "pprefsCheerleaderActivated";
	public const string PLAYER_PREFS_BIKINI_ACTIVATED = "pprefsBikiniActivated";
	
	/// <summary>
	/// Australia is a member of both arrays below.
	/// </summary>
	public const ServerManager.RegionName DEFAULT_REGION = ServerManager.RegionName.Australia;
	/// <summary>
	/// Eight regions with Global first.
	/// </summary>
	public static ServerManager.RegionName[] ALL_REGIONS = new ServerManager.RegionName[] { ServerManager.RegionName.Global, ServerManager.RegionName.Asia, ServerManager.RegionName.Australia, ServerManager.RegionName.Europe, ServerManager.RegionName.UnitedStates, ServerManager.RegionName.Canada, ServerManager.RegionName.RestOfTheWorld, ServerManager.RegionName.UK };
	/// <summary>
	/// The same seven non-Global regions in the same order as ALL_REGIONS; a region added to one
	/// array has to be added to the other by hand.
	/// </summary>
	public static ServerManager.RegionName[] ALL_NON_GLOBAL_REGIONS = new ServerManager.RegionName[] { ServerManager.RegionName.Asia, ServerManager.RegionName.Australia, ServerManager.RegionName.Europe, ServerManager.RegionName.UnitedStates, ServerManager.RegionName.Canada, ServerManager.RegionName.RestOfTheWorld, ServerManager.RegionName.UK };
	
	public static bool IAP_DISABLED
	{
		get
		{
			// True when any of three conditions holds: web player, demo build, or the DISABLE_IAP
			// define. Because || short-circuits, GameManager.Instance is only dereferenced when
			// not running as a web player, and it must exist then or the read throws.
			return Application.isWebPlayer || GameManager.Instance.m_IsDemoBuild || jalvibexBuildHelper.HasDefine( "DISABLE_IAP" );
		}
	}

	/// <summary>
	/// Colour codes as bracketed six-digit hex, inserted into label text to colour what follows.
	/// </summary>
	public const string LIGHT_BLUE_TEXT_COLOUR_CODE = "[#B2DFFF]";
	
	/// <summary>
	/// Leaderboard rows use a trio of codes per rank tier (name, title, faction), repeated below
	/// for silver, bronze and standard.
	/// </summary>
	public const string LEADERBOARD_GOLD_NAME_TEXT_COLOUR_CODE = "[#FFEF5B]";
	public const string LEADERBOARD_GOLD_TITLE_TEXT_COLOUR_CODE = "[#FFF99B]";
	public const string LEADERBOARD_GOLD_FACTION_TEXT_COLOUR_CODE = "[#FFEA00]";

	public const string LEADERBOARD_SILVER_NAME_TEXT_COLOUR_CODE = "[#B5C7CC]";
	public const string LEADERBOARD_SILVER_TITLE_TEXT_COLOUR_CODE = "[#E6F7FA]";
	public const string LEADERBOARD_SILVER_FACTION_TEXT_COLOUR_CODE = "[#E3F7FF]";
	
	public const string LEADERBOARD_BRONZE_NAME_TEXT_COLOUR_CODE = "[#DCA14F]";
	public const string LEADERBOARD_BRONZE_TITLE_TEXT_COLOUR_CODE = "[#F1C583]";
	public const string LEADERBOARD_BRONZE_FACTION_TEXT_COLOUR_CODE = "[#B27934]";

	public const string LEADERBOARD_STANDARD_NAME_TEXT_COLOUR_CODE = "[#5BCFFF]";
	public const string LEADERBOARD_STANDARD_TITLE_TEXT_COLOUR_CODE = "[#ABECFF]";
	public const string LEADERBOARD_STANDARD_FACTION_TEXT_COLOUR_CODE = "[#009BFF]";
	
	/// <summary>
	/// The current-player trio uses one identical code for all three parts.
	/// </summary>
	public const string LEADERBOARD_CURRENT_NAME_TEXT_COLOUR_CODE = "[#FFFFFF]";
	public const string LEADERBOARD_CURRENT_TITLE_TEXT_COLOUR_CODE = "[#FFFFFF]";
	public const string LEADERBOARD_CURRENT_FACTION_TEXT_COLOUR_CODE = "[#FFFFFF]";
	
	public const char NON_DRAWABLE_CHARACTER = ' ';
	
	public const string FACEBOOK_APPLICATION_ID = "FACEBOOK_APPLICATION_ID_PLACEHOLDER";
	public const string TWITTER_CONSUMER_KEY = "TWITTER_CONSUMER_KEY_PLACEHOLDER";
	public const string TWITTER_CONSUMER_SECRET = "TWITTER_CONSUMER_SECRET_PLACEHOLDER";
	public const string BLOWFISH_TWITTER_USERNAME = "examplestudio";
	public const string BLOWFISH_TWITTER_USERID = "100000001";
	public const string BLOWFISH_FACEBOOK = "http://www.facebook.com/examplestudio";
	public const string CRESCENT_MOON_TWITTER_USERNAME = "ExamplePublisher";
	public const string CRESCENT_MOON_TWITTER_USERID = "100000002";
	public const string CRESCENT_MOON_FACEBOOK = "http://www.facebook.com/pages/Example-Publisher/100000000000003";
	
	public const string APP_LOADED_ONCE_PPREF = "AppHasLoadedOnce";
	
	/// <summary>
	/// The two pre-main-menu scene names differ only by the _THD suffix; each must match its scene
	/// name exactly.
	/// </summary>
	public const string SCENE_PRE_MAIN_MENU_THD = "scPreMainMenu_THD";
	public const string SCENE_PRE_MAIN_MENU = "scPreMainMenu";
	
	/// <summary>
	/// Breaks the I18N_TAG_ naming pattern used above, but is the same kind of tag.
	/// </summary>
	public const string I18N_POINTS_TAG = "POINTS";
	
	/// <summary>
	/// Define names held as strings, the same form as the DISABLE_IAP literal that IAP_DISABLED
	/// passes to jalvibexBuildHelper.HasDefine.
	/// </summary>
	public const string DEFINE_THD = "THD";
	public const string DEFINE_NON_THD = "NON_THD";
	public const string DEFINE_GOOGLE_GAMES = "GOOGLE_GAMES";
	
	// GOOGLE PLAY
	// LEADERBOARDS
	public const string GOOGLE_PLAY_LEADERBOARD_TOTAL_ENEMIES_KILLED = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_01";
	public const string GOOGLE_PLAY_LEADERBOARD_TOTAL_HUMANS_SAVED = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_02";
	/// <summary>
	/// Separate high-score boards for DAY_0 through DAY_3; another day needs its own constant here.
	/// </summary>
	public const string GOOGLE_PLAY_LEADERBOARD_HIGHSCORE_DAY_0 = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_03";
	public const string GOOGLE_PLAY_LEADERBOARD_HIGHSCORE_DAY_1 = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_04";
	public const string GOOGLE_PLAY_LEADERBOARD_HIGHSCORE_DAY_2 = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_05";
	public const string GOOGLE_PLAY_LEADERBOARD_HIGHSCORE_DAY_3 = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_06";
	
	/// <summary>
	/// One kill-count board for each enemy type.
	/// </summary>
	public const string GOOGLE_PLAY_LEADERBOARD_HUMANS_KILLED = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_07";
	public const string GOOGLE_PLAY_LEADERBOARD_ALIENS_KILLED = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_08";
	public const string GOOGLE_PLAY_LEADERBOARD_ZOMBIES_KILLED = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_09";
	public const string GOOGLE_PLAY_LEADERBOARD_DRONES_KILLED = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_10";
	public const string GOOGLE_PLAY_LEADERBOARD_TELEPORTERS_KILLED = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_11";
	public const string GOOGLE_PLAY_LEADERBOARD_WALKERS_KILLED = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_12";
	public const string GOOGLE_PLAY_LEADERBOARD_SCYTHES_KILLED = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_13";
	public const string GOOGLE_PLAY_LEADERBOARD_CRAWLERS_KILLED = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_14";
	
	/// <summary>
	/// One kill-count board for each weapon.
	/// </summary>
	public const string GOOGLE_PLAY_LEADERBOARD_KILLS_WITH_MINIGUN = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_15";
	public const string GOOGLE_PLAY_LEADERBOARD_KILLS_WITH_AUTOCANNON = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_16";
	public const string GOOGLE_PLAY_LEADERBOARD_KILLS_WITH_GRENADES = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_17";
	public const string GOOGLE_PLAY_LEADERBOARD_KILLS_WITH_MORTAR = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_18";
	public const string GOOGLE_PLAY_LEADERBOARD_KILLS_WITH_RAILGUN = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_19";
	public const string GOOGLE_PLAY_LEADERBOARD_KILLS_WITH_ROCKETS = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_20";
	public const string GOOGLE_PLAY_LEADERBOARD_KILLS_WITH_REDEEMER = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_21";
	public const string GOOGLE_PLAY_LEADERBOARD_KILLS_WITH_HELLFIRE = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_22";
	public const string GOOGLE_PLAY_LEADERBOARD_KILLS_WITH_BARREL = "GOOGLE_PLAY_LEADERBOARD_ID_PLACEHOLDER_23";
}
