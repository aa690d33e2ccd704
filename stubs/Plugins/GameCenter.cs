// Stand-in for the Prime31 iOS Game Center plug-in (GameCenterBinding, its event manager
// GameCenterManager, GameCenterLeaderboardTimeScope). Nobody is signed in unless a test signs in;
// a score report succeeds only while someone is signed in.
using System;
using System.Collections.Generic;

public enum GameCenterLeaderboardTimeScope
{
	Today,
	Week,
	AllTime
}

public class GameCenterManager
{
	public static event Action playerAuthenticated;
	public static event Action<string> playerFailedToAuthenticate;
	public static event Action<string> reportScoreFinished;
	public static event Action<string> reportScoreFailed;

	internal static void RaiseAuthenticated()
	{
		if (playerAuthenticated != null) playerAuthenticated();
	}

	internal static void RaiseReportScore(bool succeeded, string message)
	{
		Action<string> handler = succeeded ? reportScoreFinished : reportScoreFailed;
		if (handler != null) handler(message);
	}
}

public class GameCenterBinding
{
	private static string s_PlayerId;
	private static string s_PlayerAlias;

	/// <summary>Time scopes of the leaderboard screens the game asked to show.</summary>
	public static readonly List<GameCenterLeaderboardTimeScope> ShownLeaderboards = new List<GameCenterLeaderboardTimeScope>();

	/// <summary>Stand-in for tests: signs this player in to Game Center (raises playerAuthenticated).</summary>
	public static void StandInSignIn(string playerId, string alias)
	{
		s_PlayerId = playerId;
		s_PlayerAlias = alias;
		GameCenterManager.RaiseAuthenticated();
	}

	/// <summary>Stand-in for tests: signs out.</summary>
	public static void StandInSignOut()
	{
		s_PlayerId = null;
		s_PlayerAlias = null;
	}

	public static bool isPlayerAuthenticated()
	{
		return s_PlayerId != null;
	}

	public static string playerAlias()
	{
		return s_PlayerAlias;
	}

	public static string playerIdentifier()
	{
		return s_PlayerId;
	}

	/// <summary>Reports back: succeeds when signed in; the message names the leaderboard.</summary>
	public static void reportScore(long score, string leaderboardId)
	{
		if (isPlayerAuthenticated())
		{
			GameCenterManager.RaiseReportScore(true, "reported score " + score + " to " + leaderboardId);
		}
		else
		{
			GameCenterManager.RaiseReportScore(false, "not authenticated: score not reported to " + leaderboardId);
		}
	}

	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope)
	{
		ShownLeaderboards.Add(timeScope);
	}
}
