using UnityEngine;

/// <summary>
/// Shows the scores at the end of a level. m_HasShownScores records that the scores of the level
/// just played have been shown; StatsManager clears it when a new level's kills are counted, so the
/// next level's scores are shown again.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	public static bool m_HasShownScores = false;
}
