using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the scores at the end of a level. m_HasShownScores records that the scores of the level
/// just played have been shown; StatsManager clears it when a new level's kills are counted, so the
/// next level's scores are shown again.
///
/// It sits on the main menu's score screen. The first time the menu comes up after a level it puts
/// that level's statistics (StatsManager) on the score screen, lets the challenges count the level
/// (their rewards in cash go to the player's bank), adds the level to the player's leaderboard
/// scores and sends them to the server; a player without an account yet keeps them on the device,
/// and GameManager sends them once the account is made.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	public static bool m_HasShownScores = false;

	public ChallengeManager m_ChallengeManager;
	public MenuManager m_MenuManager;

	public SpriteText m_LevelNameText;
	public SpriteText m_KillsText;
	public SpriteText m_SavesText;
	public SpriteText m_TimeText;
	public SpriteText m_ScoreText;
	public SpriteText m_RewardText;

	private bool m_Checked = false;
	// The score of the level last shown: its kills plus its humans saved.
	private int m_LevelScore = 0;

	void Awake()
	{
		if(m_ChallengeManager == null)
			m_ChallengeManager = (ChallengeManager)FindObjectOfType(typeof(ChallengeManager));

		if(m_MenuManager == null)
			m_MenuManager = (MenuManager)FindObjectOfType(typeof(MenuManager));
	}

	void Update()
	{
		// Once every Start of the menu has run: the challenges are loaded in ChallengeManager.Start.
		if(m_Checked)
			return;

		m_Checked = true;
		ShowLevelScores();
	}

	/// <summary>
	/// Shows the scores of the level just played, once.
	/// </summary>
	private void ShowLevelScores()
	{
		StatsManager statsManager = StatsManager.Instance;
		if(m_HasShownScores || statsManager == null || statsManager.PreviousLevelName == null || !statsManager.m_AllLevelStats.ContainsKey(statsManager.PreviousLevelName))
			return;

		m_HasShownScores = true;

		string levelName = statsManager.PreviousLevelName;
		LevelStats stats = statsManager.m_AllLevelStats[levelName];
		m_LevelScore = stats.NumberOfKills + stats.NumberOfSaves;

		SetText(m_LevelNameText, levelName);
		SetText(m_KillsText, I18n.GetI18nStringFromTag("KILLS_UPPERCASE") + " " + stats.NumberOfKills.ToString("D3"));
		SetText(m_SavesText, "R " + stats.NumberOfSaves.ToString("D3"));
		if(scrTimeKeeper.Instance != null)
			SetText(m_TimeText, scrTimeKeeper.Instance.FormatTime(stats.TimeTaken));
		else
			SetText(m_TimeText, stats.TimeTaken.ToString("0.0") + "s");
		SetText(m_ScoreText, m_LevelScore.ToString("D3"));

		AddChallengeProgress();
		SubmitScores(levelName, stats);

		if(m_MenuManager != null)
			m_MenuManager.ActivateScoreScreen();
	}

	/// <summary>
	/// The challenges count the level (ChallengeManager does it itself in Start when its
	/// bDoAddOnScore is set); the cash they award goes to the player's bank.
	/// </summary>
	private void AddChallengeProgress()
	{
		if(m_ChallengeManager == null)
			return;

		if(!m_ChallengeManager.bDoAddOnScore)
			m_ChallengeManager.SendMessage("AddOnScore", null);

		int cash = m_ChallengeManager.GetCashReward();
		if(cash > 0)
		{
			int bank = SecurePlayerPrefs.GetInt(ShopManager.cashPrefString, 0, true);
			SecurePlayerPrefs.SetInt(ShopManager.cashPrefString, bank + cash);
		}

		SetText(m_RewardText, cash.ToString("C0"));
	}

	/// <summary>
	/// Total kills and saves grow by the level's; the level's high score is kept when beaten.
	/// </summary>
	private void SubmitScores(string a_LevelName, LevelStats a_Stats)
	{
		GameManager gameManager = GameManager.Instance;
		if(gameManager == null || gameManager.m_PlayerDetails == null)
			return;

		Util.PlayerDetails player = gameManager.m_PlayerDetails;
		ServerManager.LeaderboardId highscore = GetHighscoreLeaderboard(a_LevelName);

		List<ServerManager.LeaderboardId> leaderboards = new List<ServerManager.LeaderboardId>();
		List<string> scores = new List<string>();

		AddScore(player, ServerManager.LeaderboardId.TotalKills, Mathf.Max(0, player.GetLeaderboardScore(ServerManager.LeaderboardId.TotalKills)) + a_Stats.NumberOfKills, leaderboards, scores);
		AddScore(player, ServerManager.LeaderboardId.Saves, Mathf.Max(0, player.GetLeaderboardScore(ServerManager.LeaderboardId.Saves)) + a_Stats.NumberOfSaves, leaderboards, scores);
		AddScore(player, highscore, Mathf.Max(player.GetLeaderboardScore(highscore), m_LevelScore), leaderboards, scores);

		LeaderboardSubmit[] submissions = Util.GetLeaderboardSubmissions(leaderboards.ToArray(), scores.ToArray(), player);
		if(submissions == null)
			return;

		if(gameManager.IsNewPlayer)
			ServerManager.SaveScoresLocally(submissions);
		else
			ServerManager.SubmitScoresAsync(submissions);
	}

	private static void AddScore(Util.PlayerDetails a_Player, ServerManager.LeaderboardId a_Leaderboard, int a_Score, List<ServerManager.LeaderboardId> a_Leaderboards, List<string> a_Scores)
	{
		a_Player.SetLeaderboardEntryScore(a_Leaderboard, a_Score);
		a_Leaderboards.Add(a_Leaderboard);
		a_Scores.Add(a_Score.ToString());
	}

	/// <summary>
	/// Each of the four levels has a high score board of its own.
	/// </summary>
	private static ServerManager.LeaderboardId GetHighscoreLeaderboard(string a_LevelName)
	{
		if(a_LevelName.Contains("Level2"))
			return ServerManager.LeaderboardId.Highscore2;
		if(a_LevelName.Contains("Level3"))
			return ServerManager.LeaderboardId.Highscore3;
		if(a_LevelName.Contains("Level4"))
			return ServerManager.LeaderboardId.Highscore4;
		return ServerManager.LeaderboardId.Highscore;
	}

	private static void SetText(SpriteText a_Text, string a_Value)
	{
		if(a_Text != null)
			a_Text.Text = a_Value;
	}
}
