using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour listens to the events of Google play services.
/// </summary>
public class GooglePlayEventListener : MonoBehaviour 
{
	#region Private methods

	void Awake() 
	{
		// The listener must outlive scene loads, since the subscription made below lasts only
		// while this object exists.
		DontDestroyOnLoad (gameObject);

		// Subscribe to the OnLeaderboardScoresLoaded event.
		GooglePlayManager.OnLeaderboardScoresLoaded += OnLeaderboardScoresLoaded;
	}

	/// <summary>
	/// Unsubscribing matters because the event is static: without it the manager would keep a
	/// reference to this destroyed component and still call its handler.
	/// </summary>
	void OnDestroy()
	{
		// Unsubscribe from the OnLeaderboardScoresLoaded event.
		GooglePlayManager.OnLeaderboardScoresLoaded -= OnLeaderboardScoresLoaded;
	}

	/// <summary>
	/// Called when leaderboard scores are loaded.
	/// </summary>
	/// <param name="a_StatusCode">A status code indicating the result of the leaderboard scores loading.</param>
	/// <param name="a_Leaderboards">A list of <c>Leaderboard</c>s representing the loaded leaderboards.</param>
	/// <param name="a_Scores">A list of <c>LeaderboardScore</c> representing the loaded scores.</param>
	/// <param name="a_BufferIndex">A buffer index.</param>
	void OnLeaderboardScoresLoaded (int a_StatusCode, List<Leaderboard> a_Leaderboards, List<LeaderboardScore> a_Scores, int a_BufferIndex)
	{
		// Both lists are dereferenced without a null check, so a null list throws here before
		// anything is logged.
		Debug.Log ("OnLeaderboardScoresLoaded with status [" + a_StatusCode + "], [" + a_Leaderboards.Count + "] leaderboards, and [" + a_Scores.Count + "] scores. With buffer index [" + a_BufferIndex + "].");

		string leaderboardString = "Leaderboards:";
		foreach(Leaderboard board in a_Leaderboards)
		{
			// Each leaderboard goes on its own line so the whole list prints as one log entry.
			leaderboardString += "\n" + board.GetDisplayName() + " - " + board.GetLeaderboardId() + " - " + board.GetIconImagePath();
		}
		Debug.Log(leaderboardString);

		string scoreString = "Scores:";
		foreach(LeaderboardScore score in a_Scores)
		{
			scoreString += "\n" + score.GetScoreHolderDisplayName() + " - " + score.GetDisplayRank() + " - " + score.GetDisplayScore() + " - " + score.GetTimestampMillis();
		}
		Debug.Log (scoreString);
	}
		
	#endregion
}
