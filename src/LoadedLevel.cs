using UnityEngine;


public class LoadedLevel : MonoBehaviour {

    public static string m_LoadedLevelName;

    /// <summary>
    /// sometimes the app's loadedLevelName will come back as null or empty, so fall back to m_LoadedLevelName.
    /// </summary>
    public static string loadedLevelName
    {
        get
        {
            // Uses the engine name unless it is null or whitespace only; otherwise the stored
            // name, which may itself be null.
            if (Application.loadedLevelName != null && Application.loadedLevelName.Trim().Length > 0)
                return Application.loadedLevelName;
            return m_LoadedLevelName;
        }
    }
}
