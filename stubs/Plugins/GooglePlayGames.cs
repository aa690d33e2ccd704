// Stand-in for the Google Play Games plug-in (Java bridge GooglePlayBinding, its event manager
// GooglePlayManager and its data objects JSONObject, Leaderboard, LeaderboardScore; src's Player
// derives from JSONObject). Nobody is signed in unless a test signs in; unlocked achievements and
// the scores of each leaderboard are held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the plug-in's data objects, which are filled from the JSON the Java side sends.</summary>
public abstract class JSONObject
{
	public abstract void FromJSON(IDictionary a_JSONDict);

	protected T GetValueFromDict<T>(IDictionary a_Dict, string a_Key, T a_Default, bool a_Optional)
	{
		if (a_Dict == null || !a_Dict.Contains(a_Key) || a_Dict[a_Key] == null)
		{
			if (!a_Optional)
			{
				Debug.LogWarning("JSONObject - key [" + a_Key + "] is missing, using the default.");
			}
			return a_Default;
		}
		object value = a_Dict[a_Key];
		if (value is T)
		{
			return (T)value;
		}
		try
		{
			return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return a_Default;
		}
	}

	protected long GetLongValueFromDict(IDictionary a_Dict, string a_Key, long a_Default)
	{
		if (a_Dict == null || !a_Dict.Contains(a_Key) || a_Dict[a_Key] == null)
		{
			return a_Default;
		}
		try
		{
			return Convert.ToInt64(a_Dict[a_Key], System.Globalization.CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return a_Default;
		}
	}
}

public class Leaderboard : JSONObject
{
	private string m_LeaderboardId;
	private string m_DisplayName;
	private string m_IconImagePath;

	public string GetLeaderboardId() { return m_LeaderboardId; }
	public string GetDisplayName() { return m_DisplayName; }
	public string GetIconImagePath() { return m_IconImagePath; }

	public override void FromJSON(IDictionary a_JSONDict)
	{
		m_LeaderboardId = GetValueFromDict<string>(a_JSONDict, "leaderboardId", string.Empty, false);
		m_DisplayName = GetValueFromDict<string>(a_JSONDict, "displayName", string.Empty, true);
		m_IconImagePath = GetValueFromDict<string>(a_JSONDict, "iconImagePath", string.Empty, true);
	}
}

public class LeaderboardScore : JSONObject
{
	private long m_Rank;
	private string m_DisplayRank;
	private string m_DisplayScore;
	private long m_RawScore;
	private long m_TimestampMillis;
	private string m_ScoreHolderDisplayName;
	private Player m_ScoreHolder;

	public long GetRank() { return m_Rank; }
	public string GetDisplayRank() { return m_DisplayRank; }
	public string GetDisplayScore() { return m_DisplayScore; }
	public long GetRawScore() { return m_RawScore; }
	public long GetTimestampMillis() { return m_TimestampMillis; }
	public string GetScoreHolderDisplayName() { return m_ScoreHolderDisplayName; }
	public Player GetScoreHolder() { return m_ScoreHolder; }

	public override void FromJSON(IDictionary a_JSONDict)
	{
		m_Rank = GetLongValueFromDict(a_JSONDict, "rank", -1);
		m_RawScore = GetLongValueFromDict(a_JSONDict, "rawScore", 0);
		m_TimestampMillis = GetLongValueFromDict(a_JSONDict, "timestampMillis", 0);
		m_DisplayRank = GetValueFromDict<string>(a_JSONDict, "displayRank", m_Rank.ToString(), true);
		m_DisplayScore = GetValueFromDict<string>(a_JSONDict, "displayScore", m_RawScore.ToString(), true);
		m_ScoreHolderDisplayName = GetValueFromDict<string>(a_JSONDict, "scoreHolderDisplayName", string.Empty, false);
		m_ScoreHolder = new Player();
		m_ScoreHolder.FromJSON(GetValueFromDict<IDictionary>(a_JSONDict, "scoreHolder", new Hashtable(), false));
	}
}

public class GooglePlayManager
{
	public static event Action OnSignInSucceeded;
	public static event Action OnSignInFailed;
	public static event Action<int, List<Leaderboard>, List<LeaderboardScore>, int> OnLeaderboardScoresLoaded;

	internal static void RaiseSignIn(bool succeeded)
	{
		Action handler = succeeded ? OnSignInSucceeded : OnSignInFailed;
		if (handler != null)
		{
			handler();
		}
	}

	internal static void RaiseScoresLoaded(int status, List<Leaderboard> boards, List<LeaderboardScore> scores, int bufferIndex)
	{
		if (OnLeaderboardScoresLoaded != null)
		{
			OnLeaderboardScoresLoaded(status, boards, scores, bufferIndex);
		}
	}
}

public class GooglePlayBinding
{
	public enum TimeSpan
	{
		TIME_SPAN_DAILY,
		TIME_SPAN_WEEKLY,
		TIME_SPAN_ALL_TIME
	}

	public enum LeaderboardCollection
	{
		COLLECTION_PUBLIC,
		COLLECTION_SOCIAL
	}

	public const int STATUS_OK = 0;

	private static Player s_SignedInPlayer;
	private static readonly Dictionary<string, List<LeaderboardScore>> s_Scores = new Dictionary<string, List<LeaderboardScore>>();

	/// <summary>Achievements unlocked while signed in.</summary>
	public static readonly HashSet<string> UnlockedAchievements = new HashSet<string>();
	/// <summary>Every Google Play screen the game asked to show ("achievements", "leaderboards", "leaderboard:&lt;id&gt;").</summary>
	public static readonly List<string> ShownScreens = new List<string>();

	/// <summary>Stand-in for tests: signs this player in (raises OnSignInSucceeded).</summary>
	public static void StandInSignIn(string playerId, string displayName)
	{
		Hashtable json = new Hashtable();
		json["playerId"] = playerId;
		json["displayName"] = displayName;
		json["timestamp"] = DateTime.UtcNow.Ticks / 10000;
		s_SignedInPlayer = new Player();
		s_SignedInPlayer.FromJSON(json);
		GooglePlayManager.RaiseSignIn(true);
	}

	/// <summary>Stand-in for tests: signs out.</summary>
	public static void StandInSignOut()
	{
		s_SignedInPlayer = null;
	}

	/// <summary>Stand-in for tests: adds one score; ranks and display strings are recomputed from the raw scores.</summary>
	public static void StandInAddScore(string leaderboardId, string playerId, string displayName, long rawScore)
	{
		List<Hashtable> rows = new List<Hashtable>();
		List<LeaderboardScore> old;
		if (s_Scores.TryGetValue(leaderboardId, out old))
		{
			foreach (LeaderboardScore s in old)
			{
				rows.Add(ScoreJson(s.GetScoreHolder().GetPlayerId(), s.GetScoreHolderDisplayName(), s.GetRawScore(), s.GetTimestampMillis()));
			}
		}
		rows.Add(ScoreJson(playerId, displayName, rawScore, DateTime.UtcNow.Ticks / 10000));
		rows.Sort((a, b) => ((long)b["rawScore"]).CompareTo((long)a["rawScore"]));
		List<LeaderboardScore> scores = new List<LeaderboardScore>();
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i]["rank"] = (long)(i + 1);
			LeaderboardScore score = new LeaderboardScore();
			score.FromJSON(rows[i]);
			scores.Add(score);
		}
		s_Scores[leaderboardId] = scores;
	}

	private static Hashtable ScoreJson(string playerId, string displayName, long rawScore, long timestamp)
	{
		Hashtable holder = new Hashtable();
		holder["playerId"] = playerId;
		holder["displayName"] = displayName;
		Hashtable json = new Hashtable();
		json["rawScore"] = rawScore;
		json["timestampMillis"] = timestamp;
		json["scoreHolderDisplayName"] = displayName;
		json["scoreHolder"] = holder;
		return json;
	}

	public static bool GetIsSignedIn()
	{
		return s_SignedInPlayer != null;
	}

	public static string GetCurrentPlayerId()
	{
		return s_SignedInPlayer != null ? s_SignedInPlayer.GetPlayerId() : null;
	}

	/// <summary>With nobody signed in the attempt fails (no account on this machine).</summary>
	public static void DoSignIn()
	{
		GooglePlayManager.RaiseSignIn(GetIsSignedIn());
	}

	public static void DoUnlockAchievement(string id)
	{
		if (GetIsSignedIn())
		{
			UnlockedAchievements.Add(id);
		}
	}

	public static void DoRevealAchievement(string id)
	{
	}

	public static void DoIncrementAchievement(string id, int steps)
	{
	}

	public static void DoShowAllAchievements()
	{
		ShownScreens.Add("achievements");
	}

	public static void DoShowAllLeaderboards()
	{
		ShownScreens.Add("leaderboards");
	}

	public static void DoShowSingleLeaderboard(string leaderboardId)
	{
		ShownScreens.Add("leaderboard:" + leaderboardId);
	}

	/// <summary>Raises OnLeaderboardScoresLoaded with the best maxResults scores held for the board.</summary>
	public static void DoLoadTopScores(string leaderboardId, TimeSpan span, LeaderboardCollection collection, int maxResults, bool forceReload)
	{
		if (!GetIsSignedIn())
		{
			return;
		}
		List<LeaderboardScore> all = ScoresOf(leaderboardId);
		SendScores(leaderboardId, all.GetRange(0, Math.Min(maxResults, all.Count)));
	}

	/// <summary>Raises OnLeaderboardScoresLoaded with maxResults scores starting around the signed-in player's own.</summary>
	public static void DoLoadPlayerCenteredScores(string leaderboardId, TimeSpan span, LeaderboardCollection collection, int maxResults, bool forceReload)
	{
		if (!GetIsSignedIn())
		{
			return;
		}
		List<LeaderboardScore> all = ScoresOf(leaderboardId);
		int own = all.FindIndex(s => s.GetScoreHolder() != null && s.GetScoreHolder().GetPlayerId() == GetCurrentPlayerId());
		List<LeaderboardScore> window = new List<LeaderboardScore>();
		if (own >= 0)
		{
			int start = Math.Max(0, own - (maxResults - 1) / 2);
			window = all.GetRange(start, Math.Min(maxResults, all.Count - start));
		}
		SendScores(leaderboardId, window);
	}

	private static List<LeaderboardScore> ScoresOf(string leaderboardId)
	{
		List<LeaderboardScore> scores;
		if (leaderboardId == null || !s_Scores.TryGetValue(leaderboardId, out scores))
		{
			scores = new List<LeaderboardScore>();
		}
		return scores;
	}

	private static void SendScores(string leaderboardId, List<LeaderboardScore> scores)
	{
		Hashtable json = new Hashtable();
		json["leaderboardId"] = leaderboardId;
		json["displayName"] = leaderboardId;
		Leaderboard board = new Leaderboard();
		board.FromJSON(json);
		GooglePlayManager.RaiseScoresLoaded(STATUS_OK, new List<Leaderboard> { board }, new List<LeaderboardScore>(scores), 0);
	}
}
