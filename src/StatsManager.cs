/*
 * Records play statistics. StatsManager keeps lifetime totals and per-level counters, while
 * LevelStats holds one level's latest values plus the best seen. StatsManager is a singleton that
 * survives scene loads, and Start sizes the lifetime arrays. Loading a scene whose name contains
 * Master resets the level counters and allocates the level arrays from those sizes, so LoadStats
 * must run first. Gameplay code calls the Increase methods, and UpdateLevelStats then copies the
 * level counters into the m_AllLevelStats entry for the loaded level. Building, window and pickup
 * increments raise Check afterwards.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// A value type, so reading it from the dictionary returns a copy and changes must be stored back
/// (see UpdateLevelStats). Every setter also raises the matching best field when the new value is
/// larger.
/// </summary>
[System.Serializable]
public struct LevelStats
{
	public string m_LevelName;
	int m_NumTimesPlayed;
	float m_TimeTaken;
	float m_BestTimeTaken;
	int m_NumKills;
	int m_BestNumKills;
	int m_NumSaves;
	int m_BestNumSaves;
	int m_NumberOfRoundsFired;
	int m_BestNumRoundsFired;
	int[] m_NumKillsPerWeapon;
	int[] m_BestNumKillsPerWeapon;
	int[] m_NumUnitsKilled;
	int[] m_BestNumUnitsKilled;
	int[] m_NumShotsPerWeapon;
	int[] m_BestNumShotsPerWeapon;
	int m_NumBuildingsDestroyed;
	int m_BestNumBuildingsDestroyed;
	int m_NumWindowsBroken;
	int m_BestNumWindowsBroken;
	int m_NumPickupsCollected;
	int m_BestNumPickupsColected;
	int m_MoneyCollected;
	int m_BestAmountOfMoneyCollected;

	public int NumberOfTimeLevelPlayed
	{
		get
		{
			return m_NumTimesPlayed;
		}

		set
		{
			m_NumTimesPlayed = value;
		}
	}

	public float TimeTaken
	{
		get
		{
			return m_TimeTaken;
		}

		set
		{
			m_TimeTaken = value;
			// The best time keeps the largest time set so far, by the same rule as the counts.
			if(m_BestTimeTaken < m_TimeTaken)
			{
				m_BestTimeTaken = m_TimeTaken;
			}
		}
	}

	public int NumberOfKills
	{
		get
		{
			return m_NumKills;
		}

		set
		{
			m_NumKills = value;
			if(m_BestNumKills < m_NumKills)
			{
				m_BestNumKills = m_NumKills;
			}
		}
	}

	public int NumberOfSaves
	{
		get
		{
			return m_NumSaves;
		}

		set
		{
			m_NumSaves = value;
			if(m_BestNumSaves < m_NumSaves)
			{
				m_BestNumSaves = m_NumSaves;
			}
		}
	}

	public int NumbeOfRoundsFired
	{
		get
		{
			return m_NumberOfRoundsFired;
		}

		set
		{
			m_NumberOfRoundsFired = value;
			if(m_BestNumRoundsFired < m_NumberOfRoundsFired)
			{
				m_BestNumRoundsFired = m_NumberOfRoundsFired;
			}
		}
	}

	public int[] NumberOfKillsPerWeapon
	{
		get
		{
			return m_NumKillsPerWeapon;
		}

		set
		{
			m_NumKillsPerWeapon = value;

			// The first assignment makes the best field refer to the same array object as the
			// current one. Later assignments raise each best slot, looping over the new array's
			// length: best {3,1} and new {2,4} give best {3,4}.
			if(m_BestNumKillsPerWeapon == null)
			{
				m_BestNumKillsPerWeapon = m_NumKillsPerWeapon;
			}
			else
			{
				for(int i = 0; i < m_NumKillsPerWeapon.Length; i++)
				{
					if(m_BestNumKillsPerWeapon[i] < m_NumKillsPerWeapon[i])
					{
						m_BestNumKillsPerWeapon[i] = m_NumKillsPerWeapon[i];
					}
				}
			}
		}
	}

	public int[] NumberOfUnitkilled
	{
		get
		{
			return m_NumUnitsKilled;
		}

		set
		{
			m_NumUnitsKilled = value;

			if(m_BestNumUnitsKilled == null)
			{
				m_BestNumUnitsKilled = m_NumUnitsKilled;
			}
			else
			{
				for(int i = 0; i < m_NumUnitsKilled.Length; i++)
				{
					if(m_BestNumUnitsKilled[i] < m_NumUnitsKilled[i])
					{
						m_BestNumUnitsKilled[i] = m_NumUnitsKilled[i];
					}
				}
			}
		}
	}

	public int[] NumberOfShotsPerWeapon
	{
		get
		{
			return m_NumShotsPerWeapon;
		}

		set
		{
			m_NumShotsPerWeapon = value;

			if(m_BestNumShotsPerWeapon == null)
			{
				m_BestNumShotsPerWeapon = m_NumShotsPerWeapon;
			}
			else
			{
				for(int i = 0; i < m_NumShotsPerWeapon.Length; i++)
				{
					if(m_BestNumShotsPerWeapon[i] < m_NumShotsPerWeapon[i])
					{
						m_BestNumShotsPerWeapon[i] = m_NumShotsPerWeapon[i];
					}
				}
			}
		}
	}

	public int NumberOfBuildingDestroyed
	{
		get
		{
			return m_NumBuildingsDestroyed;
		}

		set
		{	
			m_NumBuildingsDestroyed = value;
			if(m_BestNumBuildingsDestroyed < m_NumBuildingsDestroyed)
			{
				m_BestNumBuildingsDestroyed = m_NumBuildingsDestroyed;
			}
		}
	}

	public int NumberOfWindowsBroken
	{
		get
		{
			return m_NumWindowsBroken;
		}

		set
		{
			m_NumWindowsBroken = value;
			if(m_BestNumWindowsBroken < m_NumWindowsBroken)
			{
				m_BestNumWindowsBroken = m_NumWindowsBroken;
			}

		}
	}

	public int NumberOfPickupsCollected
	{
		get
		{
			return m_NumPickupsCollected;
		}

		set
		{
			m_NumPickupsCollected = value;
			if(m_BestNumPickupsColected < m_NumPickupsCollected)
			{
				m_BestNumPickupsColected = m_NumPickupsCollected;
			}
		}
	}

	public int MoneyCollected
	{
		get
		{
			return m_MoneyCollected;
		}

		set
		{
			m_MoneyCollected = value;
			if(m_BestAmountOfMoneyCollected < m_MoneyCollected)
			{
				m_BestAmountOfMoneyCollected = m_MoneyCollected;
			}
		}
	}
}


public class StatsManager : MonoBehaviour 
{
    /// <summary>
    /// Handlers receive the StatsManager's GameObject.
    /// </summary>
    public delegate void CheckAchievements(GameObject a_Sender);
	private static StatsManager m_instance;
	/// <summary>
	/// Keyed by level name. Values are struct copies.
	/// </summary>
	public Dictionary<string, LevelStats> m_AllLevelStats = new Dictionary<string, LevelStats>();
	string m_PreviousLevelName;
	int m_TotalNumKills;
	int m_LevelNumKills;
	int m_TotalNumSaves;
	int m_LevelNumSaves;
	int m_TotalNumLevelsPlayed;	
	int m_TotalNumShots;
	int m_LevelNumShots;
	int[] m_TotalNumKillsPerWeapon;
	int[] m_LevelNumKillsPerWeapon;
	int[] m_TotalNumUnitsKilled;
	int[] m_LevelNumUnitsKilled;
	int[] m_TotalNumShotPerWeapon;
	int[] m_LevelNumShotsPerWeapon;
	int m_TotalNumBuildingsDestroyed;
	int m_LevelNumBuildingsDestroyed;
	int m_TotalNumWindowsBroken;
	int m_LevelNumWindosBroken;
	int m_TotalNumPickupsCollected;
	int m_LevelNumPickupsCollected;
	float m_TotalTimePlayed;
	float m_StartTime;
	/// <summary>
	/// Per-level despite its name: OnLevelWasLoaded zeroes it, and UpdateLevelStats stores it as
	/// the level's money.
	/// </summary>
	int m_MoneyCollected;

    public event CheckAchievements Check;

	public static StatsManager Instance
	{
		get
		{
			return m_instance;
		}
	}

	/// <summary>
	/// Float division: with no levels played, this is NaN for zero saves or infinity otherwise, not
	/// an exception.
	/// </summary>
	public float AverageNumSaves
	{
		get
		{
			return ((float)m_TotalNumSaves / (float)m_TotalNumLevelsPlayed);
		}
	}
	public float AvergaeNumKills
	{
		get
		{
			return ((float)m_TotalNumKills / (float)m_TotalNumLevelsPlayed);
		}
	}

	public string PreviousLevelName
	{
		get
		{
			return m_PreviousLevelName;
		}
		set
		{
			m_PreviousLevelName = value;
		}
	}
	
	public int TotalNumKills
	{
		get
		{
			return m_TotalNumKills;
		}
	}
	
	public int TotalNumSaves
	{
		get
		{
			return m_TotalNumSaves;
		}
	}
	
	public int TotalNumLevelPlayed
	{
		get
		{
			return m_TotalNumLevelsPlayed;
		}
	}
	
	public int TotalNumShots
	{
		get
		{
			return m_TotalNumShots;
		}
	}

	public int[] TotalNumKillsPerWeapon
	{
		get
		{
			return m_TotalNumKillsPerWeapon;
		}
	}

	/// <summary>
	/// No bounds check, so the index must lie in 0 to 10, the array length set in LoadStats.
	/// </summary>
	public int GetTotalNumKillsPerWeapon(int a_Index)
	{
		return m_TotalNumKillsPerWeapon[a_Index];
	}

	public int[] TotalNumUnitsKilled
	{
		get
		{
			return m_TotalNumUnitsKilled;
		}
	}

	public int GetTotalNumUnitsKilled(int a_Index)
	{
		return m_TotalNumUnitsKilled[a_Index];
	}
	
	public int[] TotalNumShotsPerWeapaon
	{
		get
		{
			return m_TotalNumShotPerWeapon;
		}
	}
	
	public int GetTotalNumShotsForWeapon(int a_Index)
	{
		return m_TotalNumShotPerWeapon[a_Index];
	}
	
	public int TotalNumberOfBuildingsDestroyed
	{
		get
		{
			return m_TotalNumBuildingsDestroyed;
		}
	}
	
	public int TotalNumberWindowsBroken
	{
		get
		{
			return m_TotalNumWindowsBroken;
		}
	}

	public int TotalNumberPickupsCollected
	{
		get
		{
			return m_TotalNumPickupsCollected;
		}
	}
	
	void Awake()
	{
		// A second instance destroys its whole GameObject, leaving the first one as Instance.
		if (m_instance != null && Instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		
		m_instance = this;
		
		DontDestroyOnLoad(this.gameObject);
	}
	
	// Use this for initialization
	void Start () 
	{	
		LoadStats();
	}
	
	public void LoadStats()
	{
		// Fixed sizes: 11 slots for weapon kills and shots, and 12 unit slots. These lengths also
		// size the per-level arrays and the array built by the dictionary overload of
		// IncreaseNumOfKills.
		m_TotalNumKillsPerWeapon = new int[11];
		m_TotalNumUnitsKilled = new int[12];
		m_TotalNumShotPerWeapon = new int[11];
	}
	
	public void SaveStats()
	{
	}
	
	void Update () 
	{
	}
	
	public void IncreaseNumOfKills(Dictionary<Util.UnitType , int> a_NumUnitKillsDictionary)
	{
		// Each unit type's enum value is its index, and types absent from the dictionary stay 0.
		int[] numkills = new int[m_TotalNumUnitsKilled.Length];
		
		foreach(Util.UnitType type in a_NumUnitKillsDictionary.Keys)
		{
			numkills[(int)type] = a_NumUnitKillsDictionary[type];
		}

		IncreaseNumOfKills(numkills);
	}
	
	public void IncreaseNumOfKills(int[] a_NumKills)
	{
		// need to reset this here so that new scores will be shown upon completing a level again.
		// maybe would be better elsewhere.
		ScoreManager.m_HasShownScores = false;
		// Time since the scene loaded is added even when the lengths below do not match.
		m_TotalTimePlayed += Time.timeSinceLevelLoad;
		
		Debug.Log("Total time played: " + m_TotalTimePlayed + " secs");
		
		// Only a length match updates kills and counts a level as played. For example, kills
		// {2,0,3,0,...} add each slot to m_TotalNumUnitsKilled and 5 to both kill totals.
		if(a_NumKills.Length != m_TotalNumUnitsKilled.Length)
		{
			Debug.LogError("Number of kills array (Length = " + a_NumKills.Length + ") and total number of units killed array (Length = " + 
				m_TotalNumUnitsKilled.Length + ") do not match up.");
		}
		else
		{
			int kills = 0;
			for(int i = 0; i < m_TotalNumUnitsKilled.Length; i++)
			{
				m_TotalNumUnitsKilled[i] += a_NumKills[i];
				kills += a_NumKills[i];
				Debug.Log(((Util.UnitType)i).ToString() + " was killed " + a_NumKills[i] + " times");
			}
			
			m_TotalNumKills += kills;
			m_LevelNumKills += kills;
			// The caller's array itself is kept as the level's unit kills.
			m_LevelNumUnitsKilled = a_NumKills;
			Debug.Log("Total num kills: " + m_TotalNumKills);
			m_TotalNumLevelsPlayed += 1;
			Debug.Log("Total num Levels played: " + m_TotalNumLevelsPlayed);		
		}
	}
	
	public void IncreaseNumOfShotsPerWeapon(WeaponTypes a_Type, int a_NumShots)
	{
		// The per-level array exists only after a Master scene has loaded.
		m_TotalNumShotPerWeapon[(int)a_Type] += a_NumShots;
		m_LevelNumShots += a_NumShots;
		m_TotalNumShots += a_NumShots;
		m_LevelNumShotsPerWeapon[(int)a_Type] += a_NumShots;
	}
	
	public void IncreaseNumOfShotsPerWeapon(WeaponTypes a_Type)
	{
		IncreaseNumOfShotsPerWeapon(a_Type, 1);	
	}
	
	public void IncreaseNumOfKillsPerWeapon(Dictionary<WeaponTypes , int> a_NumUnitKillsWithWeaponsDictionary)
	{
		foreach(WeaponTypes type in a_NumUnitKillsWithWeaponsDictionary.Keys)
		{
			// Each weapon's count goes through the single-weapon overload.
			IncreaseNumOfKillsPerWeapon(type , a_NumUnitKillsWithWeaponsDictionary[type]);
		}
	}

	public void IncreaseNumOfKillsPerWeapon(WeaponTypes a_Type, int a_NumKills)
	{
		m_TotalNumKillsPerWeapon[(int)a_Type] += a_NumKills;
		m_LevelNumKillsPerWeapon[(int)a_Type] += a_NumKills;
		Debug.Log(a_Type.ToString() + " + " + a_NumKills + " = " + m_TotalNumKillsPerWeapon[(int)a_Type]);
	}
	
	public void IncreaseNumOfKillsPerWeapon(WeaponTypes a_Type)
	{
		IncreaseNumOfKillsPerWeapon(a_Type, 1);
	}
	
	public void IncreaseTotalNumOfSaves(int a_NumSaves)
	{
		m_TotalNumSaves += a_NumSaves;
		m_LevelNumSaves += a_NumSaves;	
	}
	
	public void IncreaseNumOfBuildingsDestroyed()
	{
		IncreaseNumOfBuildingsDestroyed(1);
	}
	
	public void IncreaseNumOfBuildingsDestroyed(int a_NumOfBuildingsDestroyed)
	{
		m_TotalNumBuildingsDestroyed += a_NumOfBuildingsDestroyed;
		m_LevelNumBuildingsDestroyed += a_NumOfBuildingsDestroyed;

        // Check is raised after the counters change, so handlers see the new totals.
        if (Check != null)
        {
            Check(gameObject);
        }
	}
	
	public void IncreaseNumOfWindowsBroken()
	{
		IncreaseNumOfWindowsBroken(1);
	}
	
	public void IncreaseNumOfWindowsBroken(int a_NumOfWindowsBroken)
	{
		m_TotalNumWindowsBroken += a_NumOfWindowsBroken;
		m_LevelNumWindosBroken += a_NumOfWindowsBroken;

        if (Check != null)
        {
            Check(gameObject);
        }
	}

	public void IncreaseNumOfPickups()
	{
		IncreaseNumOfPickups(1);
	}

	public void IncreaseNumOfPickups(int a_NumOfPickupsCollected)
	{
		// Both the lifetime total and the level pickup count go up here.
		m_TotalNumPickupsCollected += a_NumOfPickupsCollected;
		m_LevelNumPickupsCollected += a_NumOfPickupsCollected;

        if (Check != null)
        {
            Check(gameObject);
        }
	}

	public void IncreaseAmountOfMoneyFound(int a_AmountToAdd)
	{
		m_MoneyCollected += a_AmountToAdd;
	}

	public void UpdateLevelStats()
	{
		LevelStats level;
		if(m_AllLevelStats.ContainsKey(LoadedLevel.loadedLevelName) == false)
		{
			level = new LevelStats();
			level.m_LevelName = LoadedLevel.loadedLevelName;
			m_AllLevelStats.Add(level.m_LevelName, level);
		}
		else
		{
			level = m_AllLevelStats[LoadedLevel.loadedLevelName];
		}

		level.NumberOfPickupsCollected = m_LevelNumPickupsCollected;
		level.TimeTaken = scrTimeKeeper.Instance.GetGameTimeF();
		level.NumberOfKillsPerWeapon = m_LevelNumKillsPerWeapon;
		level.NumberOfUnitkilled = m_LevelNumUnitsKilled;
		level.NumberOfKills = m_LevelNumKills;
		level.NumberOfWindowsBroken = m_LevelNumWindosBroken;
		level.NumberOfBuildingDestroyed = m_LevelNumBuildingsDestroyed;
		level.NumberOfSaves = m_LevelNumSaves;
		level.NumberOfShotsPerWeapon = m_LevelNumShotsPerWeapon;
		level.NumbeOfRoundsFired = m_LevelNumShots;
		level.MoneyCollected = m_MoneyCollected;

		// Needed because level is a copy of the dictionary value.
		m_AllLevelStats[level.m_LevelName] = level;
		return;
	}
	
	void OnLevelWasLoaded(int a_level)
	{
		// Only scenes whose name contains Master reset the level counters. Other scene loads keep
		// adding into the current level's counters.
		if(LoadedLevel.loadedLevelName.Contains("Master"))
		{
			m_PreviousLevelName = LoadedLevel.loadedLevelName;
			m_LevelNumBuildingsDestroyed = 0;
			m_LevelNumKills = 0;
			m_LevelNumKillsPerWeapon= new int[m_TotalNumKillsPerWeapon.Length];
			m_LevelNumPickupsCollected = 0;
			m_LevelNumSaves = 0;
			m_LevelNumShots= 0;
			// Sized from the kill-per-weapon length, which LoadStats makes equal to the shot
			// length of 11.
			m_LevelNumShotsPerWeapon = new int[m_TotalNumKillsPerWeapon.Length];
			m_LevelNumUnitsKilled = new int[m_TotalNumUnitsKilled.Length];
			m_LevelNumWindosBroken = 0;
			m_MoneyCollected = 0;
		}
	}
}
