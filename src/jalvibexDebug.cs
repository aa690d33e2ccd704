/*
 * Routes logging through one gate and a shared formatter, and offers simple stopwatch timing. Each
 * Log, LogWarning and LogError overload prints only when SHOW_DEBUG is on, the level is at or
 * below DEBUG_LEVEL and the group is listed in DEBUG_GROUPS, then prefixes the message with the
 * local time, level and group. StartLogTime and EndLogTime share one list of start times, so the
 * index returned by the first must be passed to the second.
 */
#region Usings
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

/// <summary>
/// All debug logging should route through here.
/// </summary>
public static class jalvibexDebug
{
    /// <summary>
    /// Start times are only ever appended, so every returned index stays valid while the list grows
    /// with each StartLogTime call.
    /// </summary>
    static List<float> m_LogStartingTimesList = new List<float>();

    static bool ShowDebug
    {
        get
        {
            return jalvibexBuildInfo.SHOW_DEBUG;
        }
    }

    static bool IsInDebugLevel(int debugLevel)
    {
        // With DEBUG_LEVEL 10, the default level 3 passes and level 11 is filtered out.
        return (debugLevel <= jalvibexBuildInfo.DEBUG_LEVEL);
    }

    static bool HasDebugGroup(string debugGroup)
    {
        // The match is exact, so UNGROUPED must itself be listed for calls that name no group to
        // print.
        for (int i = 0; i < jalvibexBuildInfo.DEBUG_GROUPS.Length; i++)
        {
            if (debugGroup == jalvibexBuildInfo.DEBUG_GROUPS[i])
                return true;
        }
        return false;
    }

    static string FullLogMessage(object message, int debugLevel, string debugGroup)
    {
        // For example, level 3 in group UNGROUPED yields the local time, then " - 3 [UNGROUPED] -
        // " and the message.
        return DateTime.Now.ToLongTimeString() + " - " + debugLevel + " [" + debugGroup + "] - " + message;
    }

    public static void Log(object message, int debugLevel = 3, string debugGroup = "UNGROUPED")
    {
        if (ShowDebug && IsInDebugLevel(debugLevel) && HasDebugGroup(debugGroup))
        {
            Debug.Log(FullLogMessage(message, debugLevel, debugGroup));
        }
    }

    public static void Log(object message, UnityEngine.Object context, int debugLevel = 3, string debugGroup = "UNGROUPED")
    {
        if (ShowDebug && IsInDebugLevel(debugLevel) && HasDebugGroup(debugGroup))
        {
            Debug.Log(FullLogMessage(message, debugLevel, debugGroup), context);
        }
    }

    public static void LogWarning(object message, int debugLevel = 3, string debugGroup = "UNGROUPED")
    {
        if (ShowDebug && IsInDebugLevel(debugLevel) && HasDebugGroup(debugGroup))
        {
            Debug.LogWarning(FullLogMessage(message, debugLevel, debugGroup));
        }
    }

    public static void LogWarning(object message, UnityEngine.Object context, int debugLevel = 3, string debugGroup = "UNGROUPED")
    {
        if (ShowDebug && IsInDebugLevel(debugLevel) && HasDebugGroup(debugGroup))
        {
            Debug.LogWarning(FullLogMessage(message, debugLevel, debugGroup), context);
        }
    }

    public static void LogError(object message, int debugLevel = 3, string debugGroup = "UNGROUPED")
    {
        if (ShowDebug && IsInDebugLevel(debugLevel) && HasDebugGroup(debugGroup))
        {
            Debug.LogError(FullLogMessage(message, debugLevel, debugGroup));
        }
    }

    public static void LogError(object message, UnityEngine.Object context, int debugLevel = 3, string debugGroup = "UNGROUPED")
    {
        if (ShowDebug && IsInDebugLevel(debugLevel) && HasDebugGroup(debugGroup))
        {
            Debug.LogError(FullLogMessage(message, debugLevel, debugGroup), context);
        }
    }

    public static int StartLogTime()
    {
        m_LogStartingTimesList.Add(Time.realtimeSinceStartup);
        return m_LogStartingTimesList.Count - 1;
    }
    public static float EndLogTime(int index)
    {
        if (index >= 0 && index < m_LogStartingTimesList.Count)
        {
            return Time.realtimeSinceStartup - m_LogStartingTimesList[index];
        }
        // -1 flags an index StartLogTime never returned, since a real elapsed time is not
        // negative.
        return -1.0f;
    }
}
