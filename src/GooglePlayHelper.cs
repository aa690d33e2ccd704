/*
 * Keeps a pair of sign-in UI buttons in step with the Google Play sign-in state, and maps between
 * the game's leaderboard enum and Google Play leaderboard ID strings. Awake subscribes OnSignedOut
 * and OnSignedIn to the GooglePlayManager sign-in failure and success events, and OnDestroy
 * removes those same handlers. OnEnable reads the current state from GooglePlayBinding, so the
 * buttons are right even if no event fires while the object is enabled. The two static lookups are
 * hand-written inverses of each other, so adding a leaderboard means editing both switches.
 */
using UnityEngine;

public class GooglePlayHelper : MonoBehaviour {
	/// <summary>
	/// Shown while signed out and hidden once signed in; either button may be left unassigned
	/// because both handlers check for null.
	/// </summary>
	public GameObject m_SignInButton;
	public GameObject m_SignedInButton;

	/// <summary>
	/// Subscribes in Awake rather than OnEnable, so the handlers stay attached while the object is
	/// disabled and are only removed in OnDestroy.
	/// </summary>
	void Awake() {
		GooglePlayManager.OnSignInFailed += OnSignedOut;
		GooglePlayManager.OnSignInSucceeded += OnSignedIn;
	}

	/// <summary>
	/// Syncs the buttons with the live sign-in state every time the object is enabled, rather than
	/// waiting for the next sign-in event.
	/// </summary>
	void OnEnable() {
		if (GooglePlayBinding.GetIsSignedIn()) {
			OnSignedIn();
		} else {
			OnSignedOut();
		}
	}

	/// <summary>
	/// The events are static, so without this removal they would keep referencing and invoking this
	/// component after it is destroyed.
	/// </summary>
	void OnDestroy() {
		GooglePlayManager.OnSignInFailed -= OnSignedOut;
		GooglePlayManager.OnSignInSucceeded -= OnSignedIn;
	}

	private void OnSignedIn() {
		if (m_SignInButton != null) {
			m_SignInButton.SetActive(false);
		}

		if (m_SignedInButton != null) {
			m_SignedInButton.SetActive(true);
		}
	}

	/// <summary>
	/// A sign-in failure is treated the same as being signed out, so the sign-in button reappears.
	/// </summary>
	private void OnSignedOut() {
		if (m_SignInButton != null) {
			m_SignInButton.SetActive(true);
		}

		if (m_SignedInButton != null) {
			m_SignedInButton.SetActive(false);
		}
	}

	/// <summary>
	/// Starts the sign-in flow; the outcome comes back through the GooglePlayManager events
	/// subscribed in Awake, not as a return value.
	/// </summary>
	private void DoSignIn() {
		GooglePlayBinding.DoSignIn();
	}

	/// <summary>
	/// Maps each LeaderboardId to its Google Play leaderboard ID string. Any value without a case,
	/// such as Max, logs an error and returns null, so callers must handle a null ID.
	/// </summary>
	public static string GetGooglePlayLeaderboardId(ServerManager.LeaderboardId leaderboard) {
		switch (leaderboard) {
		case ServerManager.LeaderboardId.AlienKills:
			return "YOUR_LEADERBOARD_ID_ALIEN_KILLS";

		case ServerManager.LeaderboardId.BarrelKills:
			return "YOUR_LEADERBOARD_ID_BARREL_KILLS";

		case ServerManager.LeaderboardId.CrawlerKills:
			return "YOUR_LEADERBOARD_ID_CRAWLER_KILLS";

		case ServerManager.LeaderboardId.DragonFireKills:
			return "YOUR_LEADERBOARD_ID_DRAGON_FIRE_KILLS";

		case ServerManager.LeaderboardId.DroneKills:
			return "YOUR_LEADERBOARD_ID_DRONE_KILLS";

		case ServerManager.LeaderboardId.FighterKills:
			return "YOUR_LEADERBOARD_ID_FIGHTER_KILLS";

		case ServerManager.LeaderboardId.GrenadeLauncherKills:
			return "YOUR_LEADERBOARD_ID_GRENADE_LAUNCHER_KILLS";

		case ServerManager.LeaderboardId.Highscore:
			return "YOUR_LEADERBOARD_ID_HIGHSCORE";

		case ServerManager.LeaderboardId.Highscore2:
			return "YOUR_LEADERBOARD_ID_HIGHSCORE_2";

		case ServerManager.LeaderboardId.Highscore3:
			return "YOUR_LEADERBOARD_ID_HIGHSCORE_3";

		case ServerManager.LeaderboardId.Highscore4:
			return "YOUR_LEADERBOARD_ID_HIGHSCORE_4";

		case ServerManager.LeaderboardId.HumanKills:
			return "YOUR_LEADERBOARD_ID_HUMAN_KILLS";

		case ServerManager.LeaderboardId.Kills25mm:
			return "YOUR_LEADERBOARD_ID_KILLS_25MM";

		case ServerManager.LeaderboardId.Kills40mm:
			return "YOUR_LEADERBOARD_ID_KILLS_40MM";

		case ServerManager.LeaderboardId.MortarKills:
			return "YOUR_LEADERBOARD_ID_MORTAR_KILLS";

		case ServerManager.LeaderboardId.RailgunKills:
			return "YOUR_LEADERBOARD_ID_RAILGUN_KILLS";

		case ServerManager.LeaderboardId.RedeemerKills:
			return "YOUR_LEADERBOARD_ID_REDEEMER_KILLS";

		case ServerManager.LeaderboardId.RocketLauncherKills:
			return "YOUR_LEADERBOARD_ID_ROCKET_LAUNCHER_KILLS";

		case ServerManager.LeaderboardId.Saves:
			return "YOUR_LEADERBOARD_ID_SAVES";

		case ServerManager.LeaderboardId.TeleporterKills:
			return "YOUR_LEADERBOARD_ID_TELEPORTER_KILLS";

		case ServerManager.LeaderboardId.TotalKills:
			return "YOUR_LEADERBOARD_ID_TOTAL_KILLS";

		case ServerManager.LeaderboardId.WalkerKills:
			return "YOUR_LEADERBOARD_ID_WALKER_KILLS";

		case ServerManager.LeaderboardId.ZombieKills:
			return "YOUR_LEADERBOARD_ID_ZOMBIE_KILLS";

		default:
			Debug.LogError("Unknown leaderboard [" + leaderboard + "] - No Google Play leaderboard for it!"); 
			return null;
		}		
	}

	/// <summary>
	/// Inverse of GetGooglePlayLeaderboardId. Matching is exact and case-sensitive. An unrecognised
	/// or null string logs a warning and returns LeaderboardId.Max rather than throwing, so callers
	/// should treat Max as no match. For example, passing the string returned for Saves yields
	/// LeaderboardId.Saves.
	/// </summary>
	public static ServerManager.LeaderboardId GetLeaderboardIdFromGooglePlayLeaderboard(string googlePlayLeaderboardId) {
		switch (googlePlayLeaderboardId) {
		case "YOUR_LEADERBOARD_ID_ALIEN_KILLS":
			return ServerManager.LeaderboardId.AlienKills;

		case "YOUR_LEADERBOARD_ID_BARREL_KILLS":
			return ServerManager.LeaderboardId.BarrelKills;

		case "YOUR_LEADERBOARD_ID_CRAWLER_KILLS":
			return ServerManager.LeaderboardId.CrawlerKills;

		case "YOUR_LEADERBOARD_ID_DRAGON_FIRE_KILLS":
			return ServerManager.LeaderboardId.DragonFireKills;

		case "YOUR_LEADERBOARD_ID_DRONE_KILLS":
			return ServerManager.LeaderboardId.DroneKills;

		case "YOUR_LEADERBOARD_ID_FIGHTER_KILLS":
			return ServerManager.LeaderboardId.FighterKills;

		case "YOUR_LEADERBOARD_ID_GRENADE_LAUNCHER_KILLS":
			return ServerManager.LeaderboardId.GrenadeLauncherKills;

		case "YOUR_LEADERBOARD_ID_HIGHSCORE":
			return ServerManager.LeaderboardId.Highscore;

		case "YOUR_LEADERBOARD_ID_HIGHSCORE_2":
			return ServerManager.LeaderboardId.Highscore2;

		case "YOUR_LEADERBOARD_ID_HIGHSCORE_3":
			return ServerManager.LeaderboardId.Highscore3;

		case "YOUR_LEADERBOARD_ID_HIGHSCORE_4":
			return ServerManager.LeaderboardId.Highscore4;

		case "YOUR_LEADERBOARD_ID_HUMAN_KILLS":
			return ServerManager.LeaderboardId.HumanKills;

		case "YOUR_LEADERBOARD_ID_KILLS_25MM":
			return ServerManager.LeaderboardId.Kills25mm;

		case "YOUR_LEADERBOARD_ID_KILLS_40MM":
			return ServerManager.LeaderboardId.Kills40mm;

		case "YOUR_LEADERBOARD_ID_MORTAR_KILLS":
			return ServerManager.LeaderboardId.MortarKills;

		case "YOUR_LEADERBOARD_ID_RAILGUN_KILLS":
			return ServerManager.LeaderboardId.RailgunKills;

		case "YOUR_LEADERBOARD_ID_REDEEMER_KILLS":
			return ServerManager.LeaderboardId.RedeemerKills;

		case "YOUR_LEADERBOARD_ID_ROCKET_LAUNCHER_KILLS":
			return ServerManager.LeaderboardId.RocketLauncherKills;

		case "YOUR_LEADERBOARD_ID_SAVES":
			return ServerManager.LeaderboardId.Saves;

		case "YOUR_LEADERBOARD_ID_TELEPORTER_KILLS":
			return ServerManager.LeaderboardId.TeleporterKills;

		case "YOUR_LEADERBOARD_ID_TOTAL_KILLS":
			return ServerManager.LeaderboardId.TotalKills;

		case "YOUR_LEADERBOARD_ID_WALKER_KILLS":
			return ServerManager.LeaderboardId.WalkerKills;

		case "YOUR_LEADERBOARD_ID_ZOMBIE_KILLS":
			return ServerManager.LeaderboardId.ZombieKills;

		default:
			Debug.LogWarning("Unknown leaderboard ID ["  + googlePlayLeaderboardId + "]...");
			return ServerManager.LeaderboardId.Max;
		}
	}

	/// <summary>
	/// True only when Util.IsGoogleGamesBuild is true; it is evaluated on every read rather than
	/// cached.
	/// </summary>
	public static bool UseGooglePlayLeaderboards {
		get {
			return Util.IsGoogleGamesBuild;
		}
	}

	/// <summary>
	/// Issues three binding calls in order: an all-time, public, player-centred score load for the
	/// AlienKills leaderboard string, then the all-leaderboards view, then the same kind of load
	/// for the Highscore string.
	/// </summary>
	private void DoShowAllScores() {
		GooglePlayBinding.DoLoadPlayerCenteredScores("YOUR_LEADERBOARD_ID_ALIEN_KILLS",GooglePlayBinding.TimeSpan.TIME_SPAN_ALL_TIME, GooglePlayBinding.LeaderboardCollection.COLLECTION_PUBLIC, 1, true);
		GooglePlayBinding.DoShowAllLeaderboards();
		GooglePlayBinding.DoLoadPlayerCenteredScores("YOUR_LEADERBOARD_ID_HIGHSCORE",GooglePlayBinding.TimeSpan.TIME_SPAN_ALL_TIME, GooglePlayBinding.LeaderboardCollection.COLLECTION_PUBLIC, 2, true);
	}

	private void ShowAchievements() {
		GooglePlayBinding.DoShowAllAchievements();
	}
}
