using UnityEngine;

/// <summary>
/// Times level loads with real time; the first load cannot be timed because it starts before this
/// exists.
/// </summary>
public class LoadProfiler : MonoBehaviour {

    private static LoadProfiler m_LevelLoadProfiler;
    public float loadEndTime,scriptInitTime;
    public float timeToInitScripts;
    private float levelLoadStart,levelLoadEnd;
    public float lastLevelLoadTime; 

    private long levelLoadStartMemoryUse, levelLoadEndMemoryUse;
    public long lastLevelLoadMemoryDifference;

    private bool bLoading;
    private string lastLevelName;

    /// <summary>
    /// Unlike Instance, this returns null without logging an error.
    /// </summary>
    public static LoadProfiler InstanceCheck() 
    {
        return m_LevelLoadProfiler;
    }

    public static LoadProfiler Instance 
    {    
        get
        {
            //level load profile should always be present
            if (m_LevelLoadProfiler == null)
            {
                Debug.LogError("level load profiler is null");
            }

            return m_LevelLoadProfiler;
        }
    }//////////////////////

    void Awake()
    {
        // Every new instance replaces the static reference.
        m_LevelLoadProfiler = this;
        //first timestamp initializes this so we know when level loading was over 
        loadEndTime = Time.time;

        lastLevelName = "no level";
        bLoading = false;
        Debug.Log("LOAD PROFILER AWAKE: Time = " + Time.time + " realtime = " + Time.realtimeSinceStartup + " time since level loaded = " + Time.timeSinceLevelLoad);
    }////////////////////////////////////


    void Start()
    {
        //get current time and how long it has been since the last time, to see how long it took to 
        //init scripts.
        scriptInitTime = Time.time;
        // Time.time is frozen within a frame, so when Awake and Start run in the same frame this
        // is 0.
        timeToInitScripts = scriptInitTime - loadEndTime;
        //if not loading, this is the first time we have ever been here - we cant profile the first load,
        //because we miss the level load start time...so just mark the level as loaded now.
        if (!bLoading)
        {
            loadEndTime = Time.time;
            lastLevelName = "no level";
            Debug.Log("LOAD PROFILER START: first load. Time = " + Time.time + " realtime = " + Time.realtimeSinceStartup + " time since level loaded = " + Time.timeSinceLevelLoad);
        }

        Debug.Log("LOAD PROFILER START: time to load = " + loadEndTime + " time to Init Scripts = " + timeToInitScripts + " realtime = " + Time.realtimeSinceStartup);
    }//////////////////////////////////


    /// <summary>
    /// called by script doing the level loading
    /// </summary>
    public void StartLevelLoadTimer(string levelName)
    {
        bLoading = true;

        lastLevelName = levelName;
        levelLoadStartMemoryUse = 0;
        Debug.Log("LOAD PROFILER StartLevelLoadTimer(). Loading level: " + levelName);
        // realtimeSinceStartup keeps counting while a load blocks the frame, where Time.time would
        // not.
        levelLoadStart = Time.realtimeSinceStartup;
    }//////////////////////

    public void StopLevelLoadTimer()
    {
        bLoading = false;

        levelLoadEnd = Time.realtimeSinceStartup;
        // With no earlier StartLevelLoadTimer, the start is 0 and this equals the time since
        // startup.
        lastLevelLoadTime = levelLoadEnd - levelLoadStart;

        // Memory figures are always 0, so the logged memory change is always 0.
        levelLoadEndMemoryUse = 0;
        lastLevelLoadMemoryDifference = 0;

        Debug.Log("LOAD PROFILER: last level (" + lastLevelName + ") took " + lastLevelLoadTime + " seconds to load, " +
            "and had a gross memory change of (" + lastLevelLoadMemoryDifference + ") bytes total memory now (" + levelLoadEndMemoryUse + ") bytes");
    }////////////////

    private void OnDestroy()
    {
        Debug.Log("LOAD PROFILER WAS DESTROYED!");
    }

	void Update () 
    {
	
	}

}//class LoadProfiler
