/*
 * Holds leaderboard entries, aggregate results, aggregate query settings, score submissions,
 * server errors, team replies and message lists as plain data. Numbers are kept as strings, and
 * typed properties convert them: setters store value.ToString(), and getters parse the text and
 * return -1 when it won't parse. Region properties map segment1 to and from
 * ServerManager.RegionName through ServerManager's string helpers. The classes don't call one
 * another; they only repeat this string-backed pattern.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardEntry
{
    // Leaderboard entry fields
    public string userID;
    public string userName;
    public string score;
    public int rank;
    public ServerManager.LeaderboardId leaderboard;
    public string teamName;
    public string segment1;
    public string segment2;
    public string segment3;

    public LeaderboardEntry()
    {
    }

    /// <summary>
    /// Copies every field one by one, and since these are strings, an int and an enum, reassigning
    /// a field on either object later leaves the other unchanged.
    /// </summary>
    public LeaderboardEntry(LeaderboardEntry other)
    {
        userID = other.userID;
        userName = other.userName;
        score = other.score;
        rank = other.rank;
        leaderboard = other.leaderboard;
        teamName = other.teamName;
        segment1 = other.segment1;
        segment2 = other.segment2;
        segment3 = other.segment3;
    }

    public int ScoreInt
    {
        set { score = value.ToString(); }
        get
        {
            float result;
            // Parses as float and then truncates toward zero, so "12.7" reads as 12 and "-3.9" as
            // -3, while null, empty or non-numeric text gives -1.
            if (float.TryParse(score, out result))
            {
                return (int)result;
            }
            return -1;
        }
    }

    public float ScoreFloat
    {
        set { score = value.ToString(); }
        get
        {
            float result;
            if (float.TryParse(score, out result))
            {
                return result;
            }
            return -1.0f;
        }
    }

    public double ScoreDouble
    {
        set { score = value.ToString(); }
        get
        {
            double result;
            if (double.TryParse(score, out result))
            {
                return result;
            }
            // The -1.0f fallback widens to -1.0 as a double.
            return -1.0f;
        }
    }

    public ServerManager.RegionName Region
    {
        // Read-only here, so the region can only change by assigning segment1 directly.
        get { return ServerManager.GetRegionFromString(segment1); }
    }
}

/// <summary>
/// One aggregate result row, with the rank and the aggregate value both stored as text.
/// </summary>
public class LeaderboardAggregate
{
    // Leaderboard entry fields
    public ServerManager.LeaderboardId m_Leaderboard;
    public string m_TeamName;
    public string m_Segment1;
    public string m_Segment2;
    public string m_Segment3;
    public string m_AggregateResult;
    public string m_Rank;

    public ServerManager.RegionName Region
    {
        set { m_Segment1 = ServerManager.GetStringFromRegionName(value); }
        get { return ServerManager.GetRegionFromString(m_Segment1); }
    }

    public int RankInt
    {
        set { m_Rank = value.ToString(); }
        get
        {
            // Like the score getters, "3" reads as 3 and "3.9" truncates to 3, while unparseable
            // text, including a null m_Rank, gives -1.
            float result;
            if (float.TryParse(m_Rank, out result))
            {
                return (int)result;
            }
            return -1;
        }
    }

    public int ScoreInt
    {
        set { m_AggregateResult = value.ToString(); }
        get
        {
            float result;
            if (float.TryParse(m_AggregateResult, out result))
            {
                return (int)result;
            }
            return -1;
        }
    }

    public float ScoreFloat
    {
        set { m_AggregateResult = value.ToString(); }
        get
        {
            float result;
            if (float.TryParse(m_AggregateResult, out result))
            {
                return result;
            }
            return -1.0f;
        }
    }

    public double ScoreDouble
    {
        set { m_AggregateResult = value.ToString(); }
        get
        {
            double result;
            if (double.TryParse(m_AggregateResult, out result))
            {
                return result;
            }
            return -1.0f;
        }
    }
}

/// <summary>
/// Collects the settings for an aggregate leaderboard query.
/// </summary>
public class LeaderboardAggregateRequest
{
    public ServerManager.LeaderboardId m_Leaderboard;
    public string m_TeamID;
    public string m_Segment1;
    public string m_Segment2;
    public string m_Segment3;
    public ServerManager.AggregateType m_AggregateType;

    /// <summary>
    /// Only the parameterless constructor relies on this default of 25, because the other
    /// constructors always assign numResults.
    /// </summary>
    public int m_NumResults = 25;
    public bool m_GroupOnTeam;
    public bool m_SortDescending;
    /// <summary>
    /// Bit mask built from the three sort flags: segment1 adds 4, segment2 adds 2 and segment3 adds
    /// 1.
    /// </summary>
    public int m_SegmentSorting;
    public bool m_SortOnSegment1;
    public bool m_SortOnSegment2;
    public bool m_SortOnSegment3;

    public LeaderboardAggregateRequest()
    {
    }

    // Constructor for segments not local to the user
    public LeaderboardAggregateRequest(ServerManager.LeaderboardId leaderboard, string teamID, ServerManager.RegionName region,
        ServerManager.AggregateType aggregateType, bool groupOnTeam = false, bool sortDescending = true,
        bool sortOnSegment1 = true, bool sortOnSegment2 = false, bool sortOnSegment3 = false, int numResults = 25)
        : this(leaderboard, teamID, ServerManager.GetStringFromRegionName(region), "*", "*", aggregateType, groupOnTeam,
        sortDescending, sortOnSegment1, sortOnSegment2, sortOnSegment3, numResults)
    {
    }

    /// <summary>
    /// Stores each argument as given; the region overload above forwards here with the region's
    /// string as segment1 and "*" for segments 2 and 3.
    /// </summary>
    public LeaderboardAggregateRequest(ServerManager.LeaderboardId leaderboard, string teamID, string segment1, string segment2, string segment3,
        ServerManager.AggregateType aggregateType, bool groupOnTeam = false, bool sortDescending = true,  bool sortOnSegment1 = true,
        bool sortOnSegment2 = false, bool sortOnSegment3 = false, int numResults = 25)
    {
        m_Leaderboard = leaderboard;
        m_TeamID = teamID;
        m_Segment1 = segment1;
        m_Segment2 = segment2;
        m_Segment3 = segment3;
        m_AggregateType = aggregateType;
        m_GroupOnTeam = groupOnTeam;
        m_SortDescending = sortDescending;
        m_SortOnSegment1 = sortOnSegment1;
        m_SortOnSegment2 = sortOnSegment2;
        m_SortOnSegment3 = sortOnSegment3;
        m_NumResults = numResults;

        // The mask starts at 0 and is built only here, so changing the m_SortOnSegment flags later
        // doesn't update it; with the defaults it is 4, and with segment1 and segment3 both set it
        // is 4 + 1 = 5.
        if (sortOnSegment1)
        {
            m_SegmentSorting += 4;
        }

        if (sortOnSegment2)
        {
            m_SegmentSorting += 2;
        }

        if (sortOnSegment3)
        {
            m_SegmentSorting += 1;
        }
    }

    /// <summary>
    /// Assigning Region rewrites only m_Segment1 and leaves m_SegmentSorting untouched.
    /// </summary>
    public ServerManager.RegionName Region
    {
        get { return ServerManager.GetRegionFromString(m_Segment1); }
        set { m_Segment1 = ServerManager.GetStringFromRegionName(value); }
    }
}

/// <summary>
/// A score to submit, with segment1 doubling as the region through the Region property.
/// </summary>
public class LeaderboardSubmit
{
    public ServerManager.LeaderboardId m_Leaderboard;

    public string m_Score;
    public string m_Segment1;
    public string m_Segment2;
    public string m_Segment3;

    public int ScoreInt
    {
        set { m_Score = value.ToString(); }
        get
        {
            float result;
            if (float.TryParse(m_Score, out result))
            {
                return (int)result;
            }
            return -1;
        }
    }

    public float ScoreFloat
    {
        set { m_Score = value.ToString(); }
        get
        {
            float result;
            if (float.TryParse(m_Score, out result))
            {
                return result;
            }
            return -1.0f;
        }
    }

    public double ScoreDouble
    {
        set { m_Score = value.ToString(); }
        get
        {
            double result;
            if (double.TryParse(m_Score, out result))
            {
                return result;
            }
            return -1.0f;
        }
    }

    /// <summary>
    /// Parses straight as a long, so "12.5" gives -1 here while ScoreInt truncates it to 12.
    /// </summary>
    public long ScoreLong
    {
        set { m_Score = value.ToString(); }
        get
        {
            long result;
            if (long.TryParse(m_Score, out result))
            {
                return result;
            }
            return -1;
        }
    }

    public ServerManager.RegionName Region
    {
        set { m_Segment1 = ServerManager.GetStringFromRegionName(value); }
        get { return ServerManager.GetRegionFromString(m_Segment1); }
    }
}

/// <summary>
/// An error reported by the server, with each code kept as text.
/// </summary>
public class ServerError
{
    /// <summary>
    /// Non-zero indicates an error
    /// </summary>
    public string m_ResultCode = String.Empty;
    public string m_ErrorID = String.Empty;
    public string m_ErrorMessage = String.Empty;

    /// <summary>
    /// m_ErrorID starts empty, so ErrorID reads -1 until a value is set.
    /// </summary>
    public int ErrorID
    {
        get
        {
            float result;
            if (float.TryParse(m_ErrorID, out result))
            {
                return (int)result;
            }
            return -1;
        }
        set { m_ErrorID = value.ToString(); }
    }
}

/// <summary>
/// A team reply whose ID and passcode are stored as text.
/// </summary>
public class TeamResponse
{
    public string m_TeamID;
    public string m_TeamName;
    public string m_Passcode;

    public int TeamIDInt
    {
        set { m_TeamID = value.ToString(); }
        get
        {
            float result;
            if (float.TryParse(m_TeamID, out result))
            {
                return (int)result;
            }
            return -1;
        }
    }

    /// <summary>
    /// Reading through the int drops leading zeros, so "0042" reads as 42, and setting that value
    /// back stores "42".
    /// </summary>
    public int PasscodeInt
    {
        set { m_Passcode = value.ToString(); }
        get
        {
            float result;
            if (float.TryParse(m_Passcode, out result))
            {
                return (int)result;
            }
            return -1;
        }
    }
}

/// <summary>
/// A list of message strings together with a timestamp string.
/// </summary>
public class ApplicationMessages
{
    public string m_Timestamp;
    /// <summary>
    /// Created here, so the list is empty rather than null until something reassigns it.
    /// </summary>
    public List<string> m_Messages = new List<string>();
}
