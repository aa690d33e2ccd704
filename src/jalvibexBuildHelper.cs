/*
 * Answers build questions by an exact, case-sensitive search of jalvibexBuildInfo's define list or
 * scene list; null or blank input returns false before any search.
 */
#region Usings
using System;
using UnityEngine;
#endregion

public static class jalvibexBuildHelper
{
    public static bool HasDefine(string define)
    {
        // With OTHER_DEFINES empty, every call returns false.
        if (define == null || define.Trim().Length == 0) 
            return false;
        for (int i = 0; i < jalvibexBuildInfo.OTHER_DEFINES.Length; i++)
        {
            if (define == jalvibexBuildInfo.OTHER_DEFINES[i])
                return true;
        }
        return false;
    }

    public static bool HasSceneInBuild(string sceneName)
    {
        if (sceneName == null || sceneName.Trim().Length == 0)
            return false;
        // Names must match whole, so "LoadingScene01 " with a trailing space fails.
        for (int i = 0; i < jalvibexBuildInfo.SCENES_IN_BUILD.Length; i++)
        {
            if (sceneName == jalvibexBuildInfo.SCENES_IN_BUILD[i])
                return true;
        }
        return false;
    }
}
