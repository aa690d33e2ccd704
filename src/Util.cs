/*
 * Holds the game's shared data types and static helpers. Index lookups turn weapon and unit
 * numbers into localized names. EnemyWave and HumanWave track how much of a wave has spawned and
 * how far apart spawns fall. PlayerDetails owns a LeaderboardScores cache that falls back to
 * locally saved scores, and PlayerTitle reads ranks and scores from it to pick a display title.
 * The medal balance is never stored: GetTotalMedalsCount rebuilds it on each call from challenge
 * status, skin and model purchases, and the purchased and converted lists kept in PlayerPrefs,
 * SecurePlayerPrefs and the iCloudBinding store. Key code text conversion, graphics platform
 * detection and moving keys into SecurePlayerPrefs complete the helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using UnityEngine;

public class Util
{
	/// <summary>
	/// Key for the purchased-medal record, a comma-separated list of receipt:count pairs.
	/// AddIAPMedalsPurchased appends to it and GetIAPMedals sums the counts, which are added to the
	/// balance.
	/// </summary>
	public const string PLAYER_PREFS_IAP_MEDALS = "PprefsIapMedals";
	/// <summary>
	/// Key for the converted-medal record, a comma-separated list of timestamp:count pairs.
	/// GetConvertedMedals sums the counts, which GetTotalMedalsCount subtracts from the balance.
	/// </summary>
	public const string PLAYER_PREFS_CONVERTED_MEDALS = "PprefsConvertedMedals";
	
	// Weapon names
	private static string[] WeaponNameTags = {"DATALOG_MINIGUN_SHORT_NAME" , "DATALOG_AUTOCANNON_SHORT_NAME" , "DATALOG_MORTAR_SHORT_NAME" , "GRENADES" , "DATALOG_ROCKET_SHORT_NAME" , "DATALOG_RAILGUN_SHORT_NAME" , "HELLFIRE" , "REDEEMER" , "WEAPON_ALIEN_WAVE" , "WEAPON_WALKER_DEATH_RAY", "WEAPON_BARREL" , "WEAPON_NOT_BOUGHT" };
	// Unit Names 
	private static string[] UnitNameTags = { "ALIEN_SINGULAR" , "ZOMBIE1_SINGULAR" , "ZOMBIE2_SINGULAR" , "HUMAN_SINGULAR" , "DRONE_SINGULAR" , "TELEPORTER_SINGULAR" , "DROPPOD_SINGULAR" , "DROPSHIP_SINGULAR" , "WALKER_SINGULAR" , "SNIPER_SINGULAR" , "SCYTHE_SINGULAR" , "CRAWLER_SINGULAR" , "UNIT_NONE"};
	/// <summary>
	/// Parallel to UnitNameTags: both arrays have thirteen entries, so one index selects matching
	/// singular and plural tags. Reordering one array without the other would mismatch the names.
	/// </summary>
	private static string[] UnitNamePluralTags = { "ALIEN_PLURAL" , "ZOMBIE1_SINGULAR" , "ZOMBIE2_PLURAL" , "HUMAN_PLURAL" , "DRONE_PLURAL" , "TELEPORTER_PLURAL" , "DROPPOD_PLURAL" , "DROPSHIP_PLURAL" , "WALKER_PLURAL" , "SNIPER_PLURAL" , "SCYTHE_PLURAL" , "CRAWLER_PLURAL" , "UNIT_NONE"};
	
	//Skins and stuff
	public static SkinCategory[] ALL_SKIN_CATEGORIES = {SkinCategory.DropshipSkin , SkinCategory.HazmatSkin};
	/// <summary>
	/// Every SkinType in enum order. GetShopSpendingsMedals crosses this list with
	/// ALL_SKIN_CATEGORIES, so a skin left out here is never charged against the medal balance.
	/// </summary>
	public static SkinType[] ALL_SKIN_TYPES = { SkinType.Standard , SkinType.Desert , SkinType.Jungle , SkinType.Navy , SkinType.SpecOps , SkinType.AirForce , SkinType.F1 , SkinType.Pink};
	/// <summary>
	/// GetGirlCostInMedals and GetGirlBonus branch on these two model types; any other value gets a
	/// cost and bonus of 0.
	/// </summary>
	public static GirlModelPurchaseButton.ModelType[] ALL_GIRL_MODELS = { GirlModelPurchaseButton.ModelType.BikiniGirl , GirlModelPurchaseButton.ModelType.Cheerleader};
	
	// 2D array [category][skinType] which determines how expensive each skin is in medals:
	public static int[,] SKIN_MEDAL_COSTS = new int[,] 
	{
		{0 , 5 , 7 , 15 , 15 , 20 , 30, 30}, // Standard , desert/army , jungle , navy , spec ops , air force , F1 , pink
		{0 , 3 , 5 , 10 , 10 , 15 , 20, 20}, // Standard , desert/army , jungle , navy , spec ops , air force , F1 , pink
	};
	
	/// <summary>
	/// Base storage keys, indexed by the int value of SkinCategory: 0 is DropshipSkin, 1 is
	/// HazmatSkin. The active skin is stored under the base key itself, and each purchase under
	/// base + ".bought." + skin index.
	/// </summary>
	public static string[] SkinsPlayerPrefs = { "Skins.Dropship" , "Skins.Biosuit"};

	public static bool IsTHDBuild
	{
		get { return jalvibexBuildHelper.HasDefine("THD"); }
	}
	
	public static bool IsNonTHDBuild
	{
		get { return jalvibexBuildHelper.HasDefine("NON_THD"); }
	}

	public static bool IsGoogleGamesBuild {
		get { return jalvibexBuildHelper.HasDefine("GOOGLE_GAMES"); }
	}

	/// <summary>
	/// Looks up the tag at this position in the twelve-entry weapon tag array and passes it to
	/// I18n.GetI18nStringFromTag. An index outside 0 to 11 throws IndexOutOfRangeException before
	/// any lookup.
	/// </summary>
	public static string GetWeaponName( int index )
	{
		return I18n.GetI18nStringFromTag(Util.WeaponNameTags[index]);
	}

	/// <summary>
	/// Valid indexes are 0 to 12, and they line up with UnitType. For example (int)UnitType.Sniper
	/// is 9 and selects SNIPER_SINGULAR, and NumEnemies (12) selects UNIT_NONE.
	/// </summary>
	public static string GetUnitName( int index )
	{
		return I18n.GetI18nStringFromTag(Util.UnitNameTags[index]);
	}

	/// <summary>
	/// Reads the same position in the plural array as GetUnitName reads in the singular one, so the
	/// same index range applies.
	/// </summary>
	public static string GetUnitNamePlural( int index )
	{
		return I18n.GetI18nStringFromTag(Util.UnitNamePluralTags[index]);
	}

	/// <summary>
	/// Pairs leaderboards[i] with scores[i] and stamps every submission with the same three
	/// segments from playerDetails. For example, two leaderboards and two scores give two
	/// submissions that share one region. Returns null rather than a partial array when the input
	/// is not valid.
	/// </summary>
	public static LeaderboardSubmit[] GetLeaderboardSubmissions( ServerManager.LeaderboardId[] leaderboards , string[] scores , PlayerDetails playerDetails )
	{
		// The arrays must be the same length because one index walks both. Lengths of 3 and 2 are
		// rejected here instead of throwing partway through the loop.
		if ( leaderboards == null || scores == null || playerDetails == null || leaderboards.Length != scores.Length )
		{
			Debug.LogWarning("Cannot create leaderboard submit as it has null fields or non-equal sized arrays! Leaderboards = [" + leaderboards + "]. Scores = [" + scores + "]. PlayerDetails = [" + playerDetails + "]");
			return null;
		}

		LeaderboardSubmit[] submissions = new LeaderboardSubmit[leaderboards.Length];
		for ( int i=0 ; i<submissions.Length ; i++ )
		{
			LeaderboardSubmit submit = new LeaderboardSubmit();
			submit.m_Leaderboard = leaderboards[i];
			submit.m_Score = scores[i];
			// Segment1 is read through the property because its backing field is private to
			// PlayerDetails. The other two segments are public fields.
			submit.m_Segment1 = playerDetails.Segment1;
			submit.m_Segment2 = playerDetails.m_Segment2;
			submit.m_Segment3 = playerDetails.m_Segment3;
			submissions[i] = submit;
		}

		return submissions;
	}

	/// <summary>
	/// Set up one enemy wave. The public counts are the setup; each private Spawned counter records
	/// how many of that type GetRandomUnitTypeToSpawn has handed out. Each Remaining property is
	/// count minus spawned, and Serializable allows the public fields to be serialized.
	/// </summary>
	[Serializable]
	public class EnemyWave
	{
		public float m_Difficulty;
		/// <summary>
		/// Seconds across which the whole wave is spread. UnitSpawnInterval divides it by the
		/// number of gaps between units.
		/// </summary>
		public float m_SpawnTimeTotal = 10f;
		
		public int m_NumAliens = 0;
		public float m_AlienHealthMultiplier = 1f;
		public float m_AlienSpeedMultiplier = 1f;
		private int m_NumAliensSpawned = 0;
		
		public int m_NumSnipers = 0;
		private int m_NumSnipersSpawned = 0;

		public int m_NumZombie1 = 0;
		private int m_NumZombie1Spawned = 0;

		public int m_NumZombie2 = 0;
		private int m_NumZombie2Spawned = 0;

		public int m_NumDrones = 0;
		private int m_NumDronesSpawned = 0;

		public int m_NumTeleporters = 0;
		private int m_NumTeleportersSpawned = 0;

		public int m_NumScythes = 0;
		private int m_NumScythesSpawned = 0;
		
		public int m_NumCrawlers = 0;
		private int m_NumCrawlersSpawned = 0;

		public EnemyWave () {}
		/// <summary>
		/// The copy constructor copies the wave setup. The spawned counters start at zero in the
		/// copy, so the copy is a fresh, unspawned wave.
		/// </summary>
		public EnemyWave( EnemyWave other )
		{
			m_SpawnTimeTotal = other.m_SpawnTimeTotal;
			m_Difficulty = other.m_Difficulty;
			m_NumAliens = other.m_NumAliens;
			m_AlienHealthMultiplier = other.m_AlienHealthMultiplier;
			m_AlienSpeedMultiplier = other.m_AlienSpeedMultiplier;
			m_NumSnipers = other.m_NumSnipers;
			m_NumZombie1 = other.m_NumZombie1;
			m_NumZombie2 = other.m_NumZombie2;
			m_NumDrones = other.m_NumDrones;
			m_NumTeleporters = other.m_NumTeleporters;
			m_NumScythes = other.m_NumScythes;
			m_NumCrawlers = other.m_NumCrawlers;
		}

		/// <summary>
		/// Draws uniformly among the unit types that still have stock, not in proportion to their
		/// counts. With 9 aliens and 1 sniper left, each type has a 50% chance. The matching
		/// Spawned counter is incremented before returning, so each call uses up one unit.
		/// </summary>
		public	UnitType	GetRandomUnitTypeToSpawn()
		{
			// Rebuilt on every call from the current Remaining values, so a type drops out as soon
			// as its last unit is handed out.
			List<UnitType>	possibleUnitsToSelect = new List<UnitType>();
			if (NumAliensRemaining > 0)
			{ 
				possibleUnitsToSelect.Add(UnitType.Alien); 
			}
			if (NumSnipersRemaining > 0)
			{ 
				possibleUnitsToSelect.Add(UnitType.Sniper); 
			}
			if (NumZombie1Remaining > 0)
			{ 
				possibleUnitsToSelect.Add(UnitType.Zombie1);
			}
			if (NumZombie2Remaining > 0)
			{ 
				possibleUnitsToSelect.Add(UnitType.Zombie2);
			}
			if ( NumDronesRemaining > 0 )
			{ 
				possibleUnitsToSelect.Add(UnitType.Drone);
			}
			if ( NumTeleportersRemaining > 0 )
			{ 
				// Teleporter stock is returned as UnitType.ChemicalWeapon. The switch below must
				// use the same mapping or the wrong counter would be incremented.
				possibleUnitsToSelect.Add(UnitType.ChemicalWeapon);
			}
			if ( NumScythesRemaining > 0 )
			{ 
				// Scythe stock is returned as UnitType.Fighter. The switch below uses the same
				// pairing.
				possibleUnitsToSelect.Add(UnitType.Fighter);
			}
			if ( NumCrawlersRemaining > 0 )
			{ 
				possibleUnitsToSelect.Add(UnitType.Crawler);
			}
			
			// Reached when every count has been used up. Callers should check HasUnitsRemaining
			// first, because NumEnemies is returned as a marker that is not an enemy type.
			if ( possibleUnitsToSelect.Count == 0 )
			{
				Debug.LogError("Trying to get a unit type from an enemy wave when there are no units left to spawn!");

				// Return an invalid unit type
				return Util.UnitType.NumEnemies;
			}

			// The integer overload of Random.Range excludes its upper bound, so the index runs
			// from 0 to Count-1.
			UnitType unitTypeToReturn = possibleUnitsToSelect[UnityEngine.Random.Range(0 , possibleUnitsToSelect.Count)];

			// This increment is what lowers the Remaining values. Without it the same stock could
			// be drawn forever.
			switch (unitTypeToReturn)
			{
				case UnitType.Alien:
				{
					m_NumAliensSpawned++;
					break;
				}
				case UnitType.Sniper:
				{
					m_NumSnipersSpawned++;
					break;
				}
				case UnitType.Zombie1:
				{
					m_NumZombie1Spawned++;
					break;
				}
				case UnitType.Zombie2:
				{
					m_NumZombie2Spawned++;
					break;
				}
				case UnitType.Drone:
				{
					m_NumDronesSpawned++;
					break;
				}
				case UnitType.ChemicalWeapon:
				{
					m_NumTeleportersSpawned++;
					break;
				}
				case UnitType.Fighter:
				{
					m_NumScythesSpawned++;
					break;
				}
				case UnitType.Crawler:
				{
					m_NumCrawlersSpawned++;
					break;
				}
				default:
				{
					Debug.LogError("Selected an invalid unit type in enemy wave!");
					break;
				}
			}

			return unitTypeToReturn;
		}

		/// <summary>
		/// Rewinds the wave to its unspawned state so it can be played again with the same setup.
		/// Spawned counters go back to 0, and the cached interval is discarded.
		/// </summary>
		public void	ResetWave()
		{
			m_NumAliensSpawned = 0;
			m_NumSnipersSpawned = 0;
			m_NumZombie1Spawned = 0;
			m_NumZombie2Spawned = 0;
			m_NumDronesSpawned = 0;
			m_NumTeleportersSpawned = 0;
			m_NumScythesSpawned = 0;
			m_NumCrawlersSpawned = 0;
			// Resetting the cache forces UnitSpawnInterval to recompute from the current counts.
			// Without it, counts edited after the first read would keep the old interval.
			m_SpawnInterval = -1f;
		}

		/// <summary>
		/// Sums the setup counts regardless of progress. TotalUnitsRemaining gives the amount not
		/// yet spawned.
		/// </summary>
		public int 	TotalWaveUnitCount
		{
			get
			{
				return m_NumAliens + m_NumSnipers + m_NumZombie1 + m_NumZombie2 + m_NumDrones + m_NumTeleporters + m_NumScythes + m_NumCrawlers;
			}
		}

		/// <summary>
		/// Negative means not computed yet. UnitSpawnInterval fills it on first read and keeps it
		/// until ResetWave.
		/// </summary>
		float	m_SpawnInterval = -1f;
		/// <summary>
		/// Computed once and cached. Count changes made after the first read have no effect until
		/// ResetWave clears the cache.
		/// </summary>
		public float UnitSpawnInterval
		{
			get { 
				if ( m_SpawnInterval < 0f )
				{
					int totalUnits = TotalWaveUnitCount;
					if ( totalUnits > 1 )
					{
						// Divides by the gaps, not the units. With 10 s and 5 units the interval
						// is 10/4 = 2.5 s, so five spawns 2.5 s apart span the full 10 s.
						m_SpawnInterval = m_SpawnTimeTotal / (totalUnits-1) ;
					}
					else
					{
						// With zero or one unit there is no gap to divide by, so the interval is
						// made effectively infinite instead of dividing by zero or a negative
						// number.
						m_SpawnInterval = float.MaxValue;
					}
				}
				return m_SpawnInterval;
			}
		}

		/// <summary>
		/// Adds the per-type Remaining values, so it falls by one with each
		/// GetRandomUnitTypeToSpawn call.
		/// </summary>
		public int	TotalUnitsRemaining
		{
			get
			{
				return NumAliensRemaining + NumSnipersRemaining + NumZombie1Remaining + NumZombie2Remaining + NumDronesRemaining + NumTeleportersRemaining + NumScythesRemaining + NumCrawlersRemaining;
			}
		}

		/// <summary>
		/// Guard for GetRandomUnitTypeToSpawn: while this is true, the candidate list inside it is
		/// not empty.
		/// </summary>
		public bool	HasUnitsRemaining 
		{
			get
			{
				return TotalUnitsRemaining > 0;
			}
		}

		/// <summary>
		/// Setup count minus units already handed out. ResetWave brings it back to m_NumAliens.
		/// </summary>
		public int	NumAliensRemaining
		{
			get	{ return m_NumAliens - m_NumAliensSpawned; }
		}

		public int	NumSnipersRemaining
		{
			get	{ return m_NumSnipers - m_NumSnipersSpawned; }
		}

		public int	NumZombie1Remaining
		{
			get	{ return m_NumZombie1 - m_NumZombie1Spawned; }
		}

		public int	NumZombie2Remaining
		{
			get	{ return m_NumZombie2 - m_NumZombie2Spawned; }
		}

		public int	NumDronesRemaining
		{
			get	{ return m_NumDrones - m_NumDronesSpawned; }
		}
		
		public int	NumTeleportersRemaining
		{
			get { return m_NumTeleporters - m_NumTeleportersSpawned; }
		}

		public int	NumScythesRemaining
		{
			get { return m_NumScythes - m_NumScythesSpawned; }
		}

		public int	NumCrawlersRemaining
		{
			get { return m_NumCrawlers - m_NumCrawlersSpawned; }
		}
	}

	/// <summary>
	/// A human wave has only a count. Unlike EnemyWave it keeps no spawned counters, so whatever
	/// spawns the humans tracks progress itself.
	/// </summary>
	[Serializable]
	public class HumanWave
	{
		public float m_Difficulty;
		public float m_SpawnTimeTotal = 10f;
		public int m_NumHumans = 0;

		public HumanWave () {}
		public HumanWave( HumanWave other )
		{
			m_SpawnTimeTotal = other.m_SpawnTimeTotal;
			m_Difficulty = other.m_Difficulty;
			m_NumHumans = other.m_NumHumans;
		}
		
		float	m_SpawnInterval = -1f;
		/// <summary>
		/// Same formula as UnitSpawnInterval: 10 s with 3 humans gives 10/2 = 5 s. There is no
		/// reset, so the value stays fixed for this instance once read. The copy constructor leaves
		/// the cache at -1, so a copy recomputes it.
		/// </summary>
		public float HumanSpawnInterval
		{
			get { 
				if ( m_SpawnInterval < 0f )
				{
					if ( m_NumHumans > 1 )
					{
						m_SpawnInterval = m_SpawnTimeTotal / (m_NumHumans-1) ;
					}
					else
					{
						m_SpawnInterval = float.MaxValue;
					}
				}
				return m_SpawnInterval;
			}
		}
	}
	
	/// <summary>
	/// Cache of the player's leaderboard entries, one per LeaderboardId. Score reads fall back to
	/// ServerManager's locally saved scores, but score writes only change entries already in the
	/// dictionary, with one exception described below.
	/// </summary>
	public class LeaderboardScores
	{
		/// <summary>
		/// Filled by UpdateLeaderboardEntry. The values are the entry objects themselves, so edits
		/// made through GetLeaderboardEntry change the cache.
		/// </summary>
		public Dictionary<ServerManager.LeaderboardId , LeaderboardEntry>	m_LeaderboardScoresDictionary = new Dictionary<ServerManager.LeaderboardId, LeaderboardEntry>();

		public LeaderboardScores () {}
		
		/// <summary>
		/// Returns the cached object itself, not a copy, or null with a warning when the
		/// leaderboard has no entry yet.
		/// </summary>
		public	LeaderboardEntry	GetLeaderboardEntry( ServerManager.LeaderboardId leaderboard  )
		{
			if ( m_LeaderboardScoresDictionary.ContainsKey(leaderboard) )
			{
				return m_LeaderboardScoresDictionary[leaderboard];
			}

			Debug.LogWarning ("No stored data for leaderboard [" + leaderboard.ToString() + "].");

			return null;
		}

		/// <summary>
		/// Checks the cache, then the locally saved entries, and returns -1 if neither has the
		/// leaderboard. Callers treat -1 as no score yet.
		/// </summary>
		public	int	GetLeaderboardScore( ServerManager.LeaderboardId leaderboard )
		{
			if ( m_LeaderboardScoresDictionary.ContainsKey(leaderboard) )
			{
				// Get from cache from last server response...
				return m_LeaderboardScoresDictionary[leaderboard].ScoreInt;
			}

			// Nothing yet from server... Get from saved data:
			Debug.Log ("Server hasnt responded yet, going to get locally stored value.");
			// Searched in order; the first entry whose leaderboard matches is used. A value found
			// here is only returned, not added to the cache.
			LeaderboardEntry[] entries = ServerManager.GetScoresLocally();

			foreach ( LeaderboardEntry entry in entries )
			{
				if ( entry.leaderboard == leaderboard )
				{
					return entry.ScoreInt;
				}
			}

			Debug.LogWarning ("No stored data for leaderboard [" + leaderboard.ToString() + "]!");

			return -1;
		}

		/// <summary>
		/// Adds the entry or replaces the existing one with this object, so the new object's score
		/// and rank become authoritative.
		/// </summary>
		public void	UpdateLeaderboardEntry(LeaderboardEntry entry)
		{
			if ( m_LeaderboardScoresDictionary.ContainsKey(entry.leaderboard) )
			{
				m_LeaderboardScoresDictionary[entry.leaderboard] = entry;
			}
			else
			{
				m_LeaderboardScoresDictionary.Add(entry.leaderboard , entry);
			}
		}

		/// <summary>
		/// Changes the score and keeps the cached rank. A leaderboard that is not yet cached is
		/// refused with a warning, except AccountUpgradedPlayerPrefs, which is created on first
		/// write.
		/// </summary>
		public void SetLeaderboardEntryScore(ServerManager.LeaderboardId leaderboard , int score )
		{
			Debug.Log ("Trying to set the score for leaderboard [" + leaderboard.ToString() + "] to the value of [" + score + "].");

			if ( m_LeaderboardScoresDictionary.ContainsKey(leaderboard) )
			{
				// Passes the current rank back in so the three-argument overload leaves it
				// unchanged.
				SetLeaderboardEntryScore(leaderboard , score  , m_LeaderboardScoresDictionary[leaderboard].rank);
			}
			else
			{
				if ( leaderboard == ServerManager.LeaderboardId.AccountUpgradedPlayerPrefs )
				{
					// Builds the new entry as a copy of the TotalKills entry, giving it that
					// entry's other fields, then overwrites the leaderboard, score and rank.
					LeaderboardEntry entry = new LeaderboardEntry(GetLeaderboardEntry(ServerManager.LeaderboardId.TotalKills));
					entry.leaderboard = leaderboard;
					entry.ScoreInt = score;
					// int.MaxValue marks the entry as unranked. PlayerTitle uses the same value
					// for an unknown rank.
					entry.rank = int.MaxValue;

					m_LeaderboardScoresDictionary.Add(leaderboard , entry);
				}
				else
				{
					Debug.LogWarning("No stored data for leaderboard [" + leaderboard.ToString() + "] - cannot update score.");
				}
			}
		}

		/// <summary>
		/// Overwrites score and rank on the cached entry in place. It has no create path, so an
		/// uncached leaderboard only logs a warning.
		/// </summary>
		public void SetLeaderboardEntryScore(ServerManager.LeaderboardId leaderboard , int score , int rank )
		{
			if ( m_LeaderboardScoresDictionary.ContainsKey(leaderboard) )
			{
				m_LeaderboardScoresDictionary[leaderboard].ScoreInt = score;
				m_LeaderboardScoresDictionary[leaderboard].rank = rank;
			}
			else
			{
				Debug.LogWarning("No stored data for leaderboard [" + leaderboard.ToString() + "] - cannot update score / rank.");
			}
		}

		/// <summary>
		/// Read-modify-write. With 40 cached, adding 5 stores 45. If the score came from the local
		/// fallback or was -1, the write goes to an uncached leaderboard and is refused unless it
		/// is AccountUpgradedPlayerPrefs.
		/// </summary>
		public void	UpdateLeaderboardEntryScore(ServerManager.LeaderboardId leaderboard, int scoreToAdd)
		{
			SetLeaderboardEntryScore(leaderboard, GetLeaderboardScore(leaderboard) + scoreToAdd);
		}

		/// <summary>
		/// Same addition as the two-argument form, but the given rank replaces the cached one.
		/// </summary>
		public void	UpdateLeaderboardEntryScore( ServerManager.LeaderboardId leaderboard , int scoreToAdd , int rank)
		{			
			SetLeaderboardEntryScore(leaderboard, GetLeaderboardScore(leaderboard) + scoreToAdd , rank);
		}
	}

	// Player data - stored locally with playerprefs in platform independent manner
	public class PlayerDetails
	{
		/// <summary>
		/// Set to true by UpdateLeaderboard whenever an entry is applied.
		/// </summary>
		public bool		m_SetLeaderboards = false;
		/// <summary>
		/// Set at the start of GetPlayerRanksCoroutine, before any request is sent.
		/// </summary>
		public bool		m_RequestedPlayerRankings = false;
		public string 	m_UserID = string.Empty;
		public string 	m_UserName = string.Empty;
		public string 	m_DeviceID = string.Empty; // for android build
		/// <summary>
		/// Private so that only the two Segment1 setters change it. Both refuse null, "*" and blank
		/// input, so such a value cannot replace what is stored.
		/// </summary>
		private	string	m_Segment1 = string.Empty;
		public string 	m_Segment2 = string.Empty;
		public string 	m_Segment3 = string.Empty;
		public string 	m_TeamID = string.Empty;
		public string 	m_TeamName = string.Empty;
		public string 	m_TeamPasscode = string.Empty;
		
		/// <summary>
		/// Owned by this object. The score wrappers further down all go through it.
		/// </summary>
		public LeaderboardScores	m_LeaderboardScores = new LeaderboardScores();
		
		public Dictionary<ServerManager.LeaderboardId , LeaderboardEntry[]>			m_PlayerRankCache = new Dictionary<ServerManager.LeaderboardId, LeaderboardEntry[]>();
		/// <summary>
		/// Rank per leaderboard, read by GetPlayerRank. A leaderboard with no key here reads as
		/// rank 0.
		/// </summary>
		public	Dictionary<ServerManager.LeaderboardId , int>						m_PlayerRanksDictionary = new Dictionary<ServerManager.LeaderboardId, int>();
		
		public	Dictionary<ServerManager.LeaderboardId , Dictionary<ServerManager.AggregateType , LeaderboardAggregate[]>>	m_FactionRankCache = new Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate[]>>();
		public	Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, int>>						m_FactionRankDictionary = new Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, int>>();

		public PlayerDetails() {
		}
		
		/// <summary>
		/// Leaves user name, segments and team fields empty until UpdateLeaderboard and
		/// UpdateTeamList fill them.
		/// </summary>
		public PlayerDetails( string userID , string deviceID )
		{
			m_UserID = userID;
			m_DeviceID = deviceID;
		}

		/// <summary>
		/// Invalid input is dropped silently and the current value is kept. Unlike the online
		/// setter, this never asks for a region popup.
		/// </summary>
		public void SetSegment1OfflineData( string segment1 )
		{
			if ( segment1 == null || segment1 == "*" || segment1.Trim().Length == 0 )
			{
				return;
			}
			else
			{
				m_Segment1 = segment1;
			}
		}

		/// <summary>
		/// Keeps the current value when the incoming one is null, "*" or blank. It asks GameManager
		/// for the region popup only if the current value is unusable by the same test, so a player
		/// who already has a region is not prompted.
		/// </summary>
		public void SetSegment1OnlineData(string segment1)
		{
			if ( segment1 == null || segment1 == "*" || segment1.Trim().Length == 0 )
			{
				Debug.LogWarning("### Trying to set segment1 data to global region not allowed, ignoring this and keeping your region set to [" + m_Segment1 + "]. Instead going to show a region update popup.");

				// Just in case, if region is NOT allowed, pop up the region popup...
				if ( m_Segment1 == null || m_Segment1 == "*" || m_Segment1.Trim().Length == 0 )
				{
					// Reached only when both the incoming and the stored region are unusable.
					GameManager.Instance.MustShowRegionPopup();
				}
			}
			else
			{
				m_Segment1 = segment1;
			}
		}

		/// <summary>
		/// Read-only, so region changes must go through the offline or online setter and their
		/// checks.
		/// </summary>
		public string Segment1
		{
			get
			{
				return m_Segment1;
			}
		}

		// Must be called from a monobehaviour!
		public IEnumerator GetPlayerRanksCoroutine()
		{
			// Set first, so the flag is already true while the requests are still being sent over
			// the following frames.
			m_RequestedPlayerRankings = true;

			foreach (ServerManager.LeaderboardId leaderboard in ServerManager.AllLeaderboards)
			{
				GameManager.Instance.GetPlayerRank(leaderboard);
				// Yields once per leaderboard, so each rank request goes out on its own frame
				// instead of all at once.
				yield return null;
			}

			// Four faction requests follow, one frame apart: Sum then Average for TotalKills, then
			// Sum then Average for Saves.
			GameManager.Instance.GetFactionRank(ServerManager.LeaderboardId.TotalKills , ServerManager.AggregateType.Sum);
			yield return null;

			GameManager.Instance.GetFactionRank(ServerManager.LeaderboardId.TotalKills , ServerManager.AggregateType.Average);
			yield return null;

			GameManager.Instance.GetFactionRank(ServerManager.LeaderboardId.Saves , ServerManager.AggregateType.Sum);
			yield return null;

			GameManager.Instance.GetFactionRank(ServerManager.LeaderboardId.Saves , ServerManager.AggregateType.Average);
			yield return null;
		}

		// Yeah this is for splitting the leaderboards...
		public void UpdateLeaderboard(LeaderboardEntry entry , bool isFromServer)
		{
			// Applies an entry to the profile. The user name and segments 2 and 3 are always
			// overwritten, while Segment1 goes through the checked setter chosen by isFromServer.
			// The name and region are then saved locally and the entry is cached.
			m_SetLeaderboards = true;
			m_UserName = entry.userName;

			// Server data can trigger the region popup; offline data is only filtered.
			if ( isFromServer )
			{
				// Server - update the online segment1...
				SetSegment1OnlineData( entry.segment1 );
			}
			else
			{
				// Offline - update the offline segment1...
				SetSegment1OfflineData( entry.segment1 );
			}
			
			m_Segment2 = entry.segment2;
			m_Segment3 = entry.segment3;
			
			// Update in playerprefs:
			ServerManager.SaveUsernameLocally(entry.userName );
			// Runs after the Segment1 update and reads the property, so the saved region is the
			// one actually kept, which is the previous region if the incoming value was refused.
			ServerManager.SaveRegionLocally( ServerManager.GetRegionFromString(Segment1 ));
			
			// Stores this entry object, replacing any earlier cached entry for the same
			// leaderboard.
			m_LeaderboardScores.UpdateLeaderboardEntry(entry);
		}
		
		/// <summary>
		/// A null response leaves the team fields untouched. With saveToPlayerPrefs false, only
		/// memory is updated.
		/// </summary>
		public void	UpdateTeamList( TeamResponse teamResponse , bool saveToPlayerPrefs = true )
		{
			if ( teamResponse != null )
			{
				m_TeamID = teamResponse.m_TeamID;
				m_TeamName = teamResponse.m_TeamName;
				m_TeamPasscode = teamResponse.m_Passcode;

				if ( saveToPlayerPrefs )
				{
					// Saved after the fields are set, so memory and local storage hold the same
					// team.
					ServerManager.SaveTeamDetailsLocally(teamResponse);
				}
			}
		}
		
		/// <summary>
		/// Always clears the team, whether teamResponse is null, matching or naming another team.
		/// The comparison only produces a warning.
		/// </summary>
		public void	LeaveTeam( TeamResponse teamResponse )
		{
			// Do some client side checking here...
			if ( teamResponse != null )
			{
				// A mismatch in either the ID or the name triggers the warning, but execution
				// continues to the clearing below.
				if ( teamResponse.m_TeamID != m_TeamID || teamResponse.m_TeamName != m_TeamName )
				{
					Debug.LogWarning("### Trying to delete a team that you are not a part of!!!");
				}
			}
			
			// Clearing to empty strings, not null, matches the initial field values, so later
			// comparisons against m_TeamID behave as they do for a new player.
			m_TeamID = string.Empty;
			m_TeamName = string.Empty;
			m_TeamPasscode = string.Empty;
			
			ServerManager.RemoveTeamDetailsLocally();
		}
		
		/// <summary>
		/// These wrappers forward to m_LeaderboardScores unchanged, so its null and -1 results, its
		/// local fallback and its create-only-for-AccountUpgradedPlayerPrefs rule all apply here.
		/// </summary>
		public	LeaderboardEntry	GetLeaderboardEntry( ServerManager.LeaderboardId leaderboard )
		{			
			return m_LeaderboardScores.GetLeaderboardEntry(leaderboard);
		}
		
		public	int	GetLeaderboardScore( ServerManager.LeaderboardId leaderboard )
		{
			// User data:
			return m_LeaderboardScores.GetLeaderboardScore(leaderboard);
		}
		
		// Use these if you dont know the param fields on LeaderboardEntry:
		public void SetLeaderboardEntryScore(ServerManager.LeaderboardId leaderboard , int score )
		{
			m_LeaderboardScores.SetLeaderboardEntryScore(leaderboard, score);			
		}
		
		public void SetLeaderboardEntryScore(ServerManager.LeaderboardId leaderboard , int score , int rank )
		{
			m_LeaderboardScores.SetLeaderboardEntryScore(leaderboard, score , rank);			
		}
		
		public void	UpdateLeaderboardEntryScore(ServerManager.LeaderboardId leaderboard, int scoreToAdd)
		{
			m_LeaderboardScores.UpdateLeaderboardEntryScore(leaderboard,scoreToAdd );
		}
		
		public void	UpdateLeaderboardEntryScore( ServerManager.LeaderboardId leaderboard , int scoreToAdd , int rank)
		{			
			m_LeaderboardScores.UpdateLeaderboardEntryScore(leaderboard,scoreToAdd , rank);
		}
		
		// Global highscore saving:
		public bool	UpdateHighscoreIfBetter(int newHighScore , GameLevel level)
		{
			// Maps each level to its own highscore leaderboard: Day1 to Highscore, Day2 to
			// Highscore2, Day3 to Highscore3 and nVidiaSpecial to Highscore4.
			switch ( level )
			{
			case GameLevel.Day1: return UpdateHighScoreIfBetter( newHighScore , ServerManager.LeaderboardId.Highscore );
			case GameLevel.Day2: return UpdateHighScoreIfBetter( newHighScore , ServerManager.LeaderboardId.Highscore2 );
			case GameLevel.Day3: return UpdateHighScoreIfBetter( newHighScore , ServerManager.LeaderboardId.Highscore3 );
			case GameLevel.nVidiaSpecial: return UpdateHighScoreIfBetter( newHighScore , ServerManager.LeaderboardId.Highscore4 );
			// GameLevel.Max and any other value fall through to a false result without touching
			// any score.
			default:
				Debug.LogWarning("Default case for level [" + level.ToString() + "].");
				break;
			}
			
			return false;
		}
		
		/// <summary>
		/// Compares against the stored score, so a missing score (-1) is beaten by any score of 0
		/// or more. A true result means only that the comparison passed; the write follows the
		/// SetLeaderboardEntryScore rules.
		/// </summary>
		public bool 	UpdateHighScoreIfBetter(int newHighScore , ServerManager.LeaderboardId highscoreLeaderboard)
		{
			int highscoreGot = m_LeaderboardScores.GetLeaderboardScore(highscoreLeaderboard);
			
			// Strictly greater, so equalling the best score returns false and writes nothing. For
			// example, 1200 against a stored 1200 is not a new high score.
			if ( newHighScore > highscoreGot )
			{
				m_LeaderboardScores.SetLeaderboardEntryScore(highscoreLeaderboard , newHighScore);
				
				Debug.LogWarning("!!!! New high score! Changed from [" + highscoreGot + "] up to [" + newHighScore + "] for leaderboard [" + highscoreLeaderboard.ToString() + "]!");
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns -1 for AccountUpgradedPlayerPrefs, the cached rank when there is one, and 0 when
		/// the rank is unknown.
		/// </summary>
		public	int	GetPlayerRank( ServerManager.LeaderboardId leaderboard )
		{
			// This leaderboard has no real rank and is answered before the dictionary is checked.
			if ( leaderboard == ServerManager.LeaderboardId.AccountUpgradedPlayerPrefs )
			{
				return -1;
			}
			
			if ( m_PlayerRanksDictionary.ContainsKey(leaderboard) )
			{
                return m_PlayerRanksDictionary[leaderboard];
			}
			
			// 0 is outside the valid range of ranks starting at 1, and PlayerTitle turns any rank
			// of 0 or less into int.MaxValue.
			Debug.LogWarning("Player rank dictionary not yet populated for leaderboard [" + leaderboard + "], returning rank of 0.");
			// Dont know
			return 0;
		}
	};
	
	/// <summary>
	/// Picks one display title for a player or leaderboard from a rank and a score. Ranks 1 to 3
	/// get fixed titles, and some leaderboards then fall back to score bands.
	/// </summary>
	public class PlayerTitle
	{
		private string	m_TitleString;

		/// <summary>
		/// Combines the TotalKills and Saves data. It writes the known ranks onto the cached
		/// entries, then picks the title from whichever leaderboard the comparison below selects.
		/// </summary>
		public PlayerTitle( PlayerDetails details )
		{
			LeaderboardEntry totalKillsDetails = details.GetLeaderboardEntry( ServerManager.LeaderboardId.TotalKills );
			LeaderboardEntry savesDetails = details.GetLeaderboardEntry( ServerManager.LeaderboardId.Saves );

			int totalKillsRank = details.GetPlayerRank( ServerManager.LeaderboardId.TotalKills );
			int savesRank = details.GetPlayerRank( ServerManager.LeaderboardId.Saves );

			// The entries are the objects held in the player's cache, so these rank assignments
			// also change what PlayerDetails holds afterwards.
			if ( totalKillsDetails != null )
			{
				if ( totalKillsRank > 0 )
				{
					totalKillsDetails.rank = totalKillsRank;
				}
				else
				{
					// Unknown ranks (0) and the -1 result become int.MaxValue, so a missing rank
					// compares as worse than any real one.
					totalKillsDetails.rank = int.MaxValue;
				}
			}

			if ( savesDetails != null )
			{
				if ( savesRank > 0 )
				{
					savesDetails.rank = savesRank;
				}
				else
				{
					savesDetails.rank = int.MaxValue;
				}
			}

			// With both entries present, their rank numbers decide which title is used. With only
			// one present, that one is used; with neither, NO_TITLE is set.
			if ( totalKillsDetails != null && savesDetails != null ) // Player has real info
			{
				// A greater or equal rank number for kills picks the kills title. For example,
				// kills rank 40 and saves rank 12 give the kills title, and equal ranks of 5 and 5
				// also give the kills title.
				if ( totalKillsDetails.rank >= savesDetails.rank ) // Use save rank if equal
				{
					TitleString = GetTotalKillsTitle(totalKillsDetails.rank , totalKillsDetails.ScoreInt );
				}
				else
				{
					TitleString = GetSavesTitle(savesDetails.rank , savesDetails.ScoreInt );
				}
			}
			else if ( totalKillsDetails != null )
			{
				TitleString = GetTotalKillsTitle(totalKillsDetails.rank , totalKillsDetails.ScoreInt);
			}
			else if ( savesDetails != null )
			{
				TitleString = GetSavesTitle(savesDetails.rank , savesDetails.ScoreInt);
			}
			else
			{
				TitleString = "NO_TITLE";
			}
		}

		/// <summary>
		/// Used when the leaderboard, rank and score are already known, with no lookups in
		/// PlayerDetails.
		/// </summary>
		public PlayerTitle( ServerManager.LeaderboardId leaderboardId , int globalRank , int score )
		{
			TitleString = GetPlayerTitleString(leaderboardId , globalRank , score);
		}

		public string TitleString
		{
			get { return m_TitleString; }
			set { m_TitleString = value; }
		}

		/// <summary>
		/// One title function per leaderboard. Leaderboards not listed here use GetGenericTitle.
		/// </summary>
		private string GetPlayerTitleString( ServerManager.LeaderboardId leaderboardId , int globalRank , int score )
		{
			switch (leaderboardId)
			{
				case ServerManager.LeaderboardId.TotalKills: return GetTotalKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.Saves: return GetSavesTitle( globalRank , score ); 
				case ServerManager.LeaderboardId.Highscore: return GetHighscore1Title( globalRank , score ); 
				case ServerManager.LeaderboardId.Highscore2: return GetHighscore2Title( globalRank , score ); 
				case ServerManager.LeaderboardId.Highscore3: return GetHighscore3Title( globalRank , score ); 
				case ServerManager.LeaderboardId.Highscore4: return GetHighscore4Title( globalRank , score );
				case ServerManager.LeaderboardId.HumanKills: return GetHumanKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.AlienKills: return GetAlienKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.ZombieKills: return GetZombieKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.DroneKills: return GetDroneKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.TeleporterKills: return GetTeleporterKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.WalkerKills: return GetWalkerKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.FighterKills: return GetScytheKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.Kills25mm: return GetMinigunKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.Kills40mm: return GetAutocannonKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.GrenadeLauncherKills: return GetGrenadesKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.MortarKills: return GetMortarKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.RailgunKills: return GetRailgunKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.RocketLauncherKills: return GetRocketsKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.RedeemerKills: return GetRedeemerKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.DragonFireKills: return GetHellfireKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.BarrelKills: return GetBarrelKillsTitle( globalRank , score );
				case ServerManager.LeaderboardId.CrawlerKills: return GetCrawlerKillsTitle( globalRank , score );
				default: return GetGenericTitle(globalRank , score);
			}
		}

		/// <summary>
		/// Rank 1 to 3 wins first, then score bands tested from the top with strict comparisons. A
		/// score of 1500 is not above 1500 but is above 750, so it gets the 750 band. A score of 0
		/// or below reaches the last line.
		/// </summary>
		private string GetTotalKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Elite General Bandito";
			
			if ( globalRank == 2 )
				return "Commander Shepherd";
			
			if ( globalRank == 3 )
				return "Mister Chief";
			
			if ( score > 5000 )
				return "Terminator";
			
			if ( score > 1500 )
				return "Beastly destructoriser";
			
			if ( score > 750 )
				return "Sniper";
			
			if ( score > 250 )
				return "Skilled shot";
			
			if ( score > 50 )
				return "Average killer";
			
			if ( score > 0 )
				return "Noob killer";
			
			return "Never touched a weapon";
		}
		
		/// <summary>
		/// Same shape as the kills titles, with bands above 5000, 1500, 500, 200, 50 and 0. For
		/// example, a score of 500 falls into the above-200 band.
		/// </summary>
		private string GetSavesTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Doctor Uno";
			
			if ( globalRank == 2 )
				return "Expert Surgeon";
			
			if ( globalRank == 3 )
				return "Ultimate human saver dude";
			
			if ( score > 5000 )
				return "Human meat shield";
			
			if ( score > 1500 )
				return "Crazed ambulance driver";
			
			if ( score > 500 )
				return "Experienced human survival expert";
			
			if ( score > 200 )
				return "Lotsa saves under his belt";
			
			if ( score > 50 )
				return "Medic in training";
			
			if ( score > 0 )
				return "General Ask-for-another-doctor";
			
			return "Admiral Kills-more-humans-than-he-saves";
		}
		
		/// <summary>
		/// Title depends only on rank. Below third place the result is an empty string, not null,
		/// and the score is ignored.
		/// </summary>
		private string GetHighscore1Title( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Protector of New York";
			
			if ( globalRank == 2 )
				return "Bronx Bully";
			
			if ( globalRank == 3 )
				return "Maid of Manhattan";
			
			return string.Empty;
		}
		private string GetHighscore2Title( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Colonel Blitz";
			
			if ( globalRank == 2 )
				return "Panzer Defender";
			
			if ( globalRank == 3 )
				return "Monster of Frankfurt";
			
			return string.Empty;
		}
		private string GetHighscore3Title( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Master of War";
			
			if ( globalRank == 2 )
				return "Red Ninja";
			
			if ( globalRank == 3 )
				return "Ward of Shenzen";
			
			return string.Empty;
		}
		private string GetHighscore4Title( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "First the worst";
			
			if ( globalRank == 2 )
				return "Second the best";
			
			if ( globalRank == 3 )
				return "Third the one with the hairy chest";
			
			return string.Empty;
		}

		private string GetHumanKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Human Hater";
			
			if ( globalRank == 2 )
				return "Double-agent";
			
			if ( globalRank == 3 )
				return "Trigger Happy";

			return string.Empty;
		}

		private string GetAlienKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Alien Destroyer";
			
			if ( globalRank == 2 )
				return "Exterminator";
			
			if ( globalRank == 3 )
				return "Xenophobe";
			
			return string.Empty;
		}

		private string GetZombieKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Zombie Smasher";
			
			if ( globalRank == 2 )
				return "Disinfectant";
			
			if ( globalRank == 3 )
				return "Undead Cleanser";
			
			return string.Empty;
		}

		private string GetDroneKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Drone's Bane";
			
			if ( globalRank == 2 )
				return "Anti-Mechanic";
			
			if ( globalRank == 3 )
				return "Engineer";
			
			return string.Empty;
		}

		private string GetTeleporterKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Teleport This!";
			
			if ( globalRank == 2 )
				return "Anti-Mechanic";
			
			if ( globalRank == 3 )
				return "Engineer";
			
			return string.Empty;
		}
		private string GetWalkerKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Giant Killer";
			
			if ( globalRank == 2 )
				return "Walks the walk";
			
			if ( globalRank == 3 )
				return "I Hate Bugs!";
			
			return string.Empty;
		}

		private string GetScytheKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Scythe Eater";
			
			if ( globalRank == 2 )
				return "AntiAir Turret";
			
			if ( globalRank == 3 )
				return "Fly Swatter";
			
			return string.Empty;
		}
		
		private string GetMinigunKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Sharapova's Lover";
			
			if ( globalRank == 2 )
				return "Mobster";
			
			if ( globalRank == 3 )
				return "Henchman";
			
			return string.Empty;
		}

		private string GetAutocannonKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "G-Banger";
			
			if ( globalRank == 2 )
				return "Quickshot";
			
			if ( globalRank == 3 )
				return "Gun Toter";
			
			return string.Empty;
		}
		
		private string GetGrenadesKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Bounce Guru";
			
			if ( globalRank == 2 )
				return "Physics Major";
			
			if ( globalRank == 3 )
				return "Cherry Bomber";
			
			return string.Empty;
		}

		private string GetMortarKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Perfectly Parabolic";
			
			if ( globalRank == 2 )
				return "Physics Major";
			
			if ( globalRank == 3 )
				return "Mortar and Pestle";
			
			return string.Empty;
		}
		
		private string GetRailgunKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Railgun Camper";
			
			if ( globalRank == 2 )
				return "First Sniper";
			
			if ( globalRank == 3 )
				return "Deadeye";
			
			return string.Empty;
		}

		private string GetRocketsKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Rocket Jumper";
			
			if ( globalRank == 2 )
				return "Rain of Pain";
			
			if ( globalRank == 3 )
				return "Bombman";
			
			return string.Empty;
		}

		private string GetRedeemerKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Supreme Controller";
			
			if ( globalRank == 2 )
				return "Remote Killer";
			
			if ( globalRank == 3 )
				return "UT Addict";
			
			return string.Empty;
		}
		
		private string GetHellfireKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Pyromaniac";
			
			if ( globalRank == 2 )
				return "Fire Breather";
			
			if ( globalRank == 3 )
				return "Fire starter";
			
			return string.Empty;
		}
		
		private string GetBarrelKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "King of the Environment";
			
			if ( globalRank == 2 )
				return "Explosives Expert";
			
			if ( globalRank == 3 )
				return "Ammo Conserver";
			
			return string.Empty;
		}
		
		private string GetCrawlerKillsTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "Crawler's Nightmare";
			
			if ( globalRank == 2 )
				return "Bug Squasher";
			
			if ( globalRank == 3 )
				return "Insecticide";
			
			return string.Empty;
		}

		/// <summary>
		/// Used by the default case. It matches GetHighscore4Title in behaviour: titles for ranks 1
		/// to 3 only, an empty string otherwise.
		/// </summary>
		private string GetGenericTitle( int globalRank , int score )
		{
			if ( globalRank == 1 )
				return "First the worst";
			
			if ( globalRank == 2 )
				return "Second the best";
			
			if ( globalRank == 3 )
				return "Third the one with the hairy chest";
			
			return string.Empty;
		}
	};
	
	/// <summary>
	/// Pairs a server state object with the leaderboard whose rank it asks for.
	/// </summary>
	public class PlayerRankRequest
	{
		public ServerStateObject			m_SSO;
		public	ServerManager.LeaderboardId		m_LeaderboardID;
	};
	/// <summary>
	/// Same as PlayerRankRequest, plus the aggregation used to rank the faction.
	/// </summary>
	public class FactionRankRequest
	{
		public ServerStateObject			m_SSO;
		public ServerManager.LeaderboardId		m_LeaderboardID;
		public ServerManager.AggregateType		m_AggregateType;
	};

	/// <summary>
	/// Max follows the last real level, so its value, 4, equals the number of levels.
	/// </summary>
	public enum GameLevel
	{
		Day1 = 0,
		Day2,
		Day3,
		nVidiaSpecial,
		Max
	};
	/// <summary>
	/// The int values index the rows of SKIN_MEDAL_COSTS and the entries of SkinsPlayerPrefs, so
	/// adding a category needs a row and a key at the same position.
	/// </summary>
	public enum SkinCategory
	{
		DropshipSkin = 0 ,
		HazmatSkin
	};
	
	/// <summary>
	/// The int values 0 to 7 index the columns of SKIN_MEDAL_COSTS and appear in the bought-key
	/// suffix, so reordering them would remap prices and stored purchases.
	/// </summary>
	public enum SkinType
	{
		Standard = 0,
		Desert,
		Jungle,
		Navy,
		SpecOps,
		AirForce,
		F1,
		Pink
	};

	/// <summary>
	/// Values 0 to 11 line up with the unit name tag arrays. NumEnemies is what
	/// GetRandomUnitTypeToSpawn returns when a wave has nothing left.
	/// </summary>
	public enum UnitType
	{
		Alien = 0 ,
		Zombie1 ,
		Zombie2 ,
		Human ,
		Drone ,
		ChemicalWeapon , // A chemical weapon that trickles around defenses
		DropPod ,
		Player ,
		Walker ,
		Sniper ,
		Fighter ,
		Crawler ,
		NumEnemies ,
	}
	
	// For account upgrades...
	public class AccountUpgradeDetails
	{
		/// <summary>
		/// Snapshot of an account's profile. The three m_Faction fields are filled from a
		/// TeamResponse by UpdateTeamList.
		/// </summary>
		public	string	m_UserID;
		public	string	m_UserName;
		public	string	m_DeviceID;
		public	string	m_Segment1;
		public	string	m_Segment2;
		public	string	m_Segment3;
		public	string	m_FactionID;
		public	string	m_FactionName;
		public	string	m_FactionPasscode;
		
		public	LeaderboardEntry[]	m_LeaderboardEntries;
		
		/// <summary>
		/// Takes the user ID and name from the first entry. Null or empty input yields an empty
		/// array and leaves the identity fields unchanged.
		/// </summary>
		public void SetLeaderboardData( LeaderboardEntry[] leaderboardEntries )
		{
			if ( leaderboardEntries == null || leaderboardEntries.Length == 0 )
			{
				Debug.LogWarning("Warning - leaderboard entries are null / empty for user [" + m_UserID + "]. Maybe its a new account?");
				
				// An empty array instead of null, so code that iterates m_LeaderboardEntries does
				// not need a null check.
				m_LeaderboardEntries = new LeaderboardEntry[0];
				
				return;
			}
			
			// Warns only when an ID was already set and differs from the first entry's; the data
			// is adopted either way.
			if ( m_UserID != null && m_UserID.Trim().Length > 0 && m_UserID != leaderboardEntries[0].userID )
			{
				Debug.LogWarning("Warning - leaderboard entries seem to be for the user [" + leaderboardEntries[0].userID + "], but this details is currently for the user [" + m_UserID + "]!");
			}
			
			m_LeaderboardEntries = leaderboardEntries;
			// Only the first entry's ID is checked and used; later entries are not compared.
			m_UserID = leaderboardEntries[0].userID;
			m_UserName = leaderboardEntries[0].userName;
		}
		
		/// <summary>
		/// A null response leaves the faction fields as they were.
		/// </summary>
		public void UpdateTeamList( TeamResponse teamResponse )
		{
			if ( teamResponse != null )
			{
				m_FactionID = teamResponse.m_TeamID;
				m_FactionName = teamResponse.m_TeamName;
				m_FactionPasscode = teamResponse.m_Passcode;
			}
		}
	}

	#region PlayerPrefs stuff

	/// <summary>
	/// Sums the counts in a "key:count,key:count" string. "r1:100,r2:50" gives 150, entries without
	/// a colon are skipped, and an unparsable count such as in "r3:x" adds nothing. Null or blank
	/// input gives 0.
	/// </summary>
	public static int GetMedalsCountFromPlayerPrefsString(string storedString)
	{
		int totalMedals = 0;

		if ( storedString == null || storedString.Trim().Length == 0 )
			return 0;

		// Keys must not contain ',' or ':', because those characters separate entries and fields
		// here and would shift which part is read as the count.
		string[] stringParts = storedString.Split(',');

		if ( stringParts == null || stringParts.Length == 0 )
		{
			return 0;
		}

		for ( int i=0 ; i<stringParts.Length ; i++ )
		{
			string[] dataParts = stringParts[i].Split(':');

			// A part with no colon, such as an empty piece from a trailing comma, is logged and
			// skipped rather than stopping the sum.
			if ( dataParts == null || dataParts.Length < 2 )
			{
				Debug.LogWarning("Args cannot be calculated from the string [" + stringParts[i] + "].");
				continue;
			}

			int medals = 0;
			// Only the second field counts, so "r:10:x" adds 10 and ignores the rest.
			if ( int.TryParse(dataParts[1] , out medals) )
			{
				totalMedals += medals;
			}
			else
			{
				Debug.LogWarning("%%% Error parsing int from string [" + dataParts[1] + "], i = " + i + ". totalString = [" + storedString + "].");
			}
		}

		return totalMedals;
	}

	// Store the medals converted into KIA on/off:
	public static string	GetMedalsConvertedStringData()
	{
		// Unlike the IAP read, the third argument here is false; both reads default to an empty
		// string.
		string playerPrefsString = SecurePlayerPrefs.GetString ( PLAYER_PREFS_CONVERTED_MEDALS , string.Empty , false );
		// The stored copy is fetched so both sources reach the merge step.
		string iCloudString = iCloudBinding.stringForKey ( PLAYER_PREFS_CONVERTED_MEDALS );

		// The merge returns the PlayerPrefs string, so the local copy decides the converted total.
		return MergeConvertedMedalStrings(playerPrefsString , iCloudString);
	}

	public static string	GetIAPMedalsStringData()
	{
		string playerPrefsString = SecurePlayerPrefs.GetString ( PLAYER_PREFS_IAP_MEDALS , string.Empty , true );
		string iCloudString = iCloudBinding.stringForKey ( PLAYER_PREFS_IAP_MEDALS );

		return MergeIAPMedalStrings(playerPrefsString , iCloudString);
	}

	/// <summary>
	/// Returns the local string; iCloudString takes no part in the result.
	/// </summary>
	public static string MergeIAPMedalStrings(string playerPrefsString , string iCloudString)
	{
		return playerPrefsString;
	}

	public static string MergeConvertedMedalStrings(string playerPrefsString , string iCloudString)
	{
		return playerPrefsString;
	}

	/// <summary>
	/// Appends one receipt:count pair and writes the whole list to both SecurePlayerPrefs and the
	/// iCloudBinding store. Starting from "a:100", adding receipt b with 50 gives "a:100,b:50".
	/// Returns the new list.
	/// </summary>
	public static string AddIAPMedalsPurchased( string receipt , int numMedals )
	{
		string currentData = GetIAPMedalsStringData();
		// The comma goes in only when there is existing data, so the first record is "b:50" with
		// no leading comma.
		if ( currentData != null && currentData.Trim().Length > 0 )
		{
			currentData += ",";
		}
		// Written in the format GetMedalsCountFromPlayerPrefsString expects, so the new count
		// takes part in the next balance calculation.
		currentData += receipt + ":" + numMedals;

		// The record is rebuilt from the merged read and then written to both stores, so both end
		// up with the same full list.
		Util.SetSecurePlayerPrefsAndiCloudValueString(PLAYER_PREFS_IAP_MEDALS , currentData);

		return currentData;
	}

	/// <summary>
	/// Same append as AddIAPMedalsPurchased, using a timestamp as the key. Its counts lower the
	/// balance rather than raising it.
	/// </summary>
	public static string AddMedalsConverted( string timeStamp , int numMedalsConverted )
	{
		string currentData = GetMedalsConvertedStringData();
		if ( currentData != null && currentData.Trim().Length > 0 )
		{
			currentData += ",";
		}
		currentData += timeStamp + ":" + numMedalsConverted;

		Util.SetSecurePlayerPrefsAndiCloudValueString(PLAYER_PREFS_CONVERTED_MEDALS , currentData);

		return currentData;
	}

	/// <summary>
	/// Reads only the local PlayerPrefs, which returns 0 for a missing key. The setters below also
	/// write the iCloudBinding store, but that copy is not consulted here.
	/// </summary>
	public static int			GetValueFromPlayerPrefsAndiCloud(string playerPrefsKey)
	{
		return PlayerPrefs.GetInt(playerPrefsKey);
	}

	// Only used for high purchased level...
	public static void			SetPlayerPrefsAndiCloudValueInt(string playerPrefsKey , int valueToSet )
	{
		// Writes locally first, then the same value to the iCloudBinding store under the same key.
		PlayerPrefs.SetInt(playerPrefsKey , valueToSet);

		iCloudBinding.setInt(valueToSet , playerPrefsKey);
	}

	/// <summary>
	/// String version of the dual write, using plain PlayerPrefs.
	/// </summary>
	public static void			SetPlayerPrefsAndiCloudValueString(string playerPrefsKey , string valueToSet )
	{
		PlayerPrefs.SetString(playerPrefsKey , valueToSet);

		iCloudBinding.setString(valueToSet , playerPrefsKey);
	}
	
	/// <summary>
	/// Uses SecurePlayerPrefs locally, matching the SecurePlayerPrefs reads in the medal record
	/// getters.
	/// </summary>
	public static void SetSecurePlayerPrefsAndiCloudValueString( string playerPrefsKey , string valueToSet )
	{
		SecurePlayerPrefs.SetString(playerPrefsKey , valueToSet);
		iCloudBinding.setString(valueToSet , playerPrefsKey);
	}

	/// <summary>
	/// Removes the key from both stores so neither copy survives.
	/// </summary>
	public static void			DeletePlayerPrefsAndiCloudKey(string playerPrefsKey)
	{
		PlayerPrefs.DeleteKey ( playerPrefsKey );
		iCloudBinding.removeObjectForKey ( playerPrefsKey );
	}
	
	#endregion

	#region Skins stuff

	/// <summary>
	/// Reads SKIN_MEDAL_COSTS[category, skinType]. An out-of-range cast value makes the array
	/// access throw, which is logged and priced at 0.
	/// </summary>
	public static int GetSkinCostInMedals(SkinCategory category , SkinType skinType)
	{
		try
		{
			// Row is the category and column is the skin type. For example, HazmatSkin (1) with
			// Navy (3) costs 10, and DropshipSkin (0) with Standard (0) costs 0.
			return SKIN_MEDAL_COSTS[(int)category , (int)skinType];
		}
		catch (Exception e)
		{
			Debug.LogWarning("Cannot get cost of skin [" + category + "] with skinType [" + skinType + "]. Error was:\n" + e.ToString());
			// A price of 0 lets GetShopSpendingsMedals keep summing instead of failing on one bad
			// pair.
			return 0;
		}
	}

	/// <summary>
	/// Fixed prices: 50 for BikiniGirl and 100 for Cheerleader. GetShopSpendingsMedals adds them
	/// when the matching purchase flag is set.
	/// </summary>
	public static int GetGirlCostInMedals(GirlModelPurchaseButton.ModelType modelType )
	{
		if ( modelType == GirlModelPurchaseButton.ModelType.BikiniGirl )
		{
			return 50;
		}
		else if ( modelType == GirlModelPurchaseButton.ModelType.Cheerleader )
		{
			return 100;
		}

		return 0;
	}

	/// <summary>
	/// Checks BikiniGirl before Cheerleader, so if GameManager reported both in use, the 0.2 bonus
	/// would win. With neither in use the bonus is 0.
	/// </summary>
	public static float GetGirlBonus()
	{
		if ( GameManager.Instance.IsUsingBikiniGirl )
		{
			return GetGirlBonus(GirlModelPurchaseButton.ModelType.BikiniGirl);
		}
		else if ( GameManager.Instance.IsUsingCheerleader )
		{
			return GetGirlBonus(GirlModelPurchaseButton.ModelType.Cheerleader);
		}

		return 0;
	}

	/// <summary>
	/// The result is a fraction: 0.2 means 20%. Any other model type gets 0.
	/// </summary>
	public static float GetGirlBonus( GirlModelPurchaseButton.ModelType modelType )
	{
		if ( modelType == GirlModelPurchaseButton.ModelType.BikiniGirl )
		{
			return 0.2f; // 20% bonus
		}
		else if ( modelType == GirlModelPurchaseButton.ModelType.Cheerleader )
		{
			return 0.35f; // 35% bonus
		}

		return 0;
	}
	
	/// <summary>
	/// Returns the current skin index that is currently activated
	/// </summary>
	/// <returns>
	/// The current skin index activated.
	/// </returns>
	/// <param name='category'>
	/// Category.
	/// </param>
	public static int GetCurrentSkinIndexActivated(SkinCategory category)
	{
		// A missing key reads as 0, which is SkinType.Standard.
		return SecurePlayerPrefs.GetInt(GetSkinTypeActivatedPlayerPrefsString(category) , 0 , true );
	}
	
	/// <summary>
	/// Returns the current skin type activated for this category
	/// </summary>
	/// <returns>
	/// The current skin type activated.
	/// </returns>
	/// <param name='category'>
	/// Category.
	/// </param>
	public static SkinType GetCurrentSkinTypeActivated(SkinCategory category)
	{
		// Casts the stored int straight to SkinType with no range check.
		return (SkinType)GetCurrentSkinIndexActivated(category);
	}
	
	/// <summary>
	/// Sets the current skin type activated for this  category
	/// </summary>
	/// <param name='category'>
	/// Category.
	/// </param>
	/// <param name='skinType'>
	/// Skin type.
	/// </param>
	public static void SetCurrentSkinTypeActivated(SkinCategory category, SkinType skinType)
	{
		// Writes under the category's base key, the same key GetCurrentSkinIndexActivated reads.
		SecurePlayerPrefs.SetInt(GetSkinTypeActivatedPlayerPrefsString(category), (int)skinType);
	}
	
	/// <summary>
	/// Returns the player prefs string which denotes the current skin type for the given category
	/// </summary>
	/// <returns>
	/// The skin type activated player prefs string.
	/// </returns>
	/// <param name='category'>
	/// Category.
	/// </param>
	public static string GetSkinTypeActivatedPlayerPrefsString(SkinCategory category)
	{
		return SkinsPlayerPrefs[(int)category];
	}
	
	/// <summary>
	/// Builds the per-skin purchase key. For example, DropshipSkin with Navy gives
	/// "Skins.Dropship.bought.3".
	/// </summary>
	public static string GetSkinBoughtPlayerPrefsString(SkinCategory category, SkinType skinType)
	{
		return SkinsPlayerPrefs[(int)category] + ".bought." + (int)skinType;
	}

	/// <summary>
	/// Returns the integer value denoting whether or not this skin has been bought. 
	/// 1 - bought, 0 - NOT bought
	/// </summary>
	/// <returns>
	/// The skin bought.
	/// </returns>
	/// <param name='category'>
	/// Category.
	/// </param>
	/// <param name='skinType'>
	/// Skin type.
	/// </param>
	public static int GetSkinBought(SkinCategory category, SkinType skinType)
	{
		// Standard skins are marked bought on every call. After that, the iCloudBinding value is
		// used when that store is available and holds the key, and the local secure value (default
		// 0) is used otherwise.
		string playerPrefsString = GetSkinBoughtPlayerPrefsString(category, skinType);
		
		// Get the status of this skin
		
		// Backwards compatibility - if the player hasn't bought a skin, but is using it, say they bought it!
		if(skinType == SkinType.Standard && (category == SkinCategory.DropshipSkin || category == SkinCategory.HazmatSkin))
		{
			// Standard costs 0 in both rows, so marking it bought never changes the medal balance.
			SecurePlayerPrefs.SetInt(playerPrefsString , 1);

			if ( iCloudBinding.isiCloudAvailable() )
			{
				iCloudBinding.setInt(1,playerPrefsString);
			}
		}

		// The stored copy takes priority over the local one when both exist.
		if ( iCloudBinding.isiCloudAvailable() && iCloudBinding.hasKey(playerPrefsString) )
		{
			return iCloudBinding.intForKey(playerPrefsString);
		}
		else
		{
			return SecurePlayerPrefs.GetInt(playerPrefsString, 0 , true);
		}
	}
	
	/// <summary>
	/// Only a stored value of exactly 1 means bought.
	/// </summary>
	public static bool HasBoughtSkin(SkinCategory category, SkinType skinType)
	{
		return GetSkinBought(category, skinType) == 1;
	}

	#endregion

	#region Medals

	/// <summary>
	/// Balance = challenge rewards + purchased medals - shop spending - converted medals, clamped
	/// at 0. For example, 120 + 50 - 75 - 20 = 75.
	/// </summary>
	public static int GetTotalMedalsCount()
	{
		int totalChallengeMedalCount = GetChallengeRewardsMedals();
		int totalMedalsSpent = GetShopSpendingsMedals();
		int totalIAPMedalsSpent = GetIAPMedals();

		int totalMedalsConverted = GetConvertedMedals();

		// Computed fresh on every call, so any change to a record is reflected the next time this
		// runs.
		int totalMedals = totalChallengeMedalCount + totalIAPMedalsSpent - totalMedalsSpent - totalMedalsConverted;
		if ( totalMedals < 0 )
		{
			Debug.LogError("Somehow you have a negative medals count! Setting to 0.");
			totalMedals = 0;
		}

		// Logs the unclamped sum, so a negative value shown here is the figure before the clamp.
		Debug.Log("Challenges ("+totalChallengeMedalCount+") + IAP ("+totalIAPMedalsSpent+") - Shop ("+totalMedalsSpent+") - Converted ("+totalMedalsConverted+") = [" + (totalChallengeMedalCount+totalIAPMedalsSpent-totalMedalsSpent-totalMedalsConverted) + "].");

		return totalMedals;
	}

	/// <summary>
	/// Sums rewardAmount for each medal-reward challenge whose stored status has reached args[0].
	/// Returns 0 with a warning if the challenge list is not loaded yet.
	/// </summary>
	public static int GetChallengeRewardsMedals()
	{
		if ( GameManager.Instance.m_AllChallenges == null )
		{
			Debug.LogWarning("AllChallenges not yet loaded into GameManager...");
			return 0;
		}

		int totalChallengesMedalsValue = 0;
		string playerPrefsKey;
		for (int i = 0; i < GameManager.Instance.m_AllChallenges.Count; ++i)
		{
			Challenge challengeData = GameManager.Instance.m_AllChallenges[i];
			// These two types are placeholders with no reward and are skipped.
			if ( challengeData.type == ChallengeManager.ChallengeType.NoMoreChallenges || challengeData.type == ChallengeManager.ChallengeType.NumChallengeTypes )
				continue;

			// Get player prefs state
			playerPrefsKey = "ChallengeMgr.challengeStatus" + i;

			// The key uses the list index i, so reordering m_AllChallenges changes which stored
			// status belongs to which challenge.
			int challengeState = GetValueFromPlayerPrefsAndiCloud(playerPrefsKey);

			// A challenge counts as done once its stored progress is at least its first argument.
			// For example, status 10 with args[0] 10 pays the reward.
			if ( challengeState >= challengeData.args[0] && challengeData.reward == Challenge.ChallengeRewardType.medals )
			{
				totalChallengesMedalsValue += challengeData.rewardAmount;
			}
		}

		return totalChallengesMedalsValue;
	}

	/// <summary>
	/// Prices every bought skin across the 2 categories and 8 types (16 checks), then adds the two
	/// model prices when their purchase flags are set.
	/// </summary>
	public static int GetShopSpendingsMedals()
	{
		int totalMedalsSpent = 0;

		foreach ( SkinCategory category in ALL_SKIN_CATEGORIES )
		{
			foreach ( SkinType skinType in ALL_SKIN_TYPES )
			{
				// HasBoughtSkin also writes the Standard skins as bought, which adds 0 here
				// because Standard costs nothing.
				if ( HasBoughtSkin(category , skinType) )
				{
					totalMedalsSpent += Util.GetSkinCostInMedals(category , skinType);
				}
			}
		}

		// The two model checks are independent, so owning both adds 150.
		if ( GameManager.Instance.HasPurchasedBikiniGirl )
		{
			totalMedalsSpent += Util.GetGirlCostInMedals(GirlModelPurchaseButton.ModelType.BikiniGirl);
		}

		if ( GameManager.Instance.HasPurchasedCheerleader )
		{
			totalMedalsSpent += Util.GetGirlCostInMedals(GirlModelPurchaseButton.ModelType.Cheerleader);
		}

		return totalMedalsSpent;
	}

	/// <summary>
	/// Sums the converted-medal record as it reads after the merge.
	/// </summary>
	public static int GetConvertedMedals()
	{
		return GetMedalsCountFromPlayerPrefsString(GetMedalsConvertedStringData());
	}

	/// <summary>
	/// Sums the purchased-medal record as it reads after the merge.
	/// </summary>
	public static int GetIAPMedals()
	{
		return GetMedalsCountFromPlayerPrefsString(GetIAPMedalsStringData());
	}

	#endregion

	#region Misc android stuff

	/// <summary>
	/// -1 means not detected yet. Detection only returns 0 to 4, so once filled the cache is used
	/// until ResetAndroidTegraPlatform.
	/// </summary>
	private static int androidPlatform = -1;

	//
	// Method : GetAndroidTegraPlatformIndex
	// Desc   : Gets the Android Platform Version and provides cached access.
	//
	public static int GetAndroidTegraPlatformIndex()
	{
		// The first call does the detection, including the PlayerPrefs override reads; later calls
		// return the cached value.
		if (androidPlatform < 0)
		{
			androidPlatform = _getAndroidPlatform();
		}
		
		return androidPlatform;
	}
	
	//
	// Method   : ResetAndroidTegraPlatform
	// Desc     : Resets the Cached value of the Android Version.
	//            Connecting up to the shell object, you will need to call this between launchings...
	//
	public static void ResetAndroidTegraPlatform()
	{
		// The next GetAndroidTegraPlatformIndex call detects again, for example after an override
		// key has been changed.
		androidPlatform = -1;
	}

	//
	// Method : _getAndroidPlatform
	// Desc   : Returns the kind of Tegra HW platform we are on: Tegra 2 or Tegra 3
	//
	private static int _getAndroidPlatform()
	{				
		// The override keys are checked in a fixed order and the first one set to 1 wins. For
		// example, with overrideTegra2 and overrideTegra3 both set, 2 is returned. The graphics
		// name is checked only on Android.
		if (Application.platform == RuntimePlatform.Android)
		{
			// Overrides for tegra testing
			if ( PlayerPrefs.GetInt("overrideNonTegra" , 0) == 1 )
			{
				Debug.Log("TEGRA Version override non tegra!");
				return 0;
			}
			if ( PlayerPrefs.GetInt("overrideTegra2" , 0) == 1 )
			{
				Debug.Log("TEGRA Version override TEGRA 2!");
				return 2;
			}
			if ( PlayerPrefs.GetInt("overrideTegra3" , 0) == 1 )
			{
				Debug.Log("TEGRA Version override tegra 3!");
				return 3;
			}
			if ( PlayerPrefs.GetInt("overrideTegraSHIELD" , 0) == 1 )
			{
				Debug.Log("TEGRA Version override tegra SHIELD!");
				return 4;
			}

			// The platform is read from the graphics device name reported by Unity.
			String deviceName = SystemInfo.graphicsDeviceName;
			Debug.Log("TEGRA VErsion = [" + deviceName + "].");

 			// Matching is case-insensitive for the chip tag, but the digits are then looked for in
 			// the original name in the order 2, 3, 4, so a name containing both "2" and "3"
 			// reports 2. A match with no digit returns 1.
 			Boolean isTegra = (deviceName.ToLower().Contains("tegra"));

			// IF TEGRA THEN GET VERSION
			if (isTegra)
			{
				//
				// Tegra 2 announces itself as Tegra Harmony and Tegra 3 announces itself as Tegra Hyrda
				//

				if (deviceName.Contains("2"))
				{
					// Tegra 2 Android
					return 2;
				}

				if (deviceName.Contains("3"))
				{
					// Tegra 3 Android
					return 3;
				}
				
				if (deviceName.Contains("4"))
				{
					// Tegra 4 Android
					return 4;
				}

				// Has Tegra, can't get version
				return 1;
			}
			else
			{
				// NON TEGRA
				return 0;
			}
			
		}
		else
		{
			// Checking if overrides...?
			if ( PlayerPrefs.GetInt("overrideNonTegra" , 0) == 1 )
			{
				// Outside Android only the overrides apply, so with none set the result is always
				// 0.
				return 0;
			}
			if ( PlayerPrefs.GetInt("overrideTegra2" , 0) == 1 )
			{
				return 2;
			}
			if ( PlayerPrefs.GetInt("overrideTegra3" , 0) == 1 )
			{
				return 3;
			}
			if ( PlayerPrefs.GetInt("overrideTegraSHIELD" , 0) == 1 )
			{
				return 4;
			}

			// NON TEGRA
			return 0;
		}
	}

	#endregion

	#region Key Binding stuff

	/// <summary>
	/// Every key held down this frame (read through MogaInput, like the rest of the controller
	/// input), in KeyCode order. Empty when no key is held.
	/// </summary>
	public static List<KeyCode> GetAllKeysPressed()
	{
		// Tests every KeyCode value through MogaInput.GetKey, so the cost grows with the enum size
		// on every call.
		List<KeyCode> keys = new List<KeyCode>();
		foreach (KeyCode keyCode in Enum.GetValues(typeof(KeyCode)))
		{
			// Enum.GetValues lists a value once per member name that has it, so the Contains check
			// stops a key with two names from being added twice. KeyCode.None is never reported.
			if (keyCode != KeyCode.None && MogaInput.GetKey(keyCode) && !keys.Contains(keyCode))
			{
				keys.Add(keyCode);
			}
		}
		return keys;
	}

	/// <summary>
	/// Digit keys become "0" to "9" and arrow keys become direction words; every other key uses its
	/// enum name, such as "Space".
	/// </summary>
	public static string GetStringFromKeyCode(KeyCode keyCode)
	{
		// Number keys and arrow keys get a bit more complicated
		switch(keyCode)
		{
		case KeyCode.Alpha0:
			return "0";
		case KeyCode.Alpha1:
			return "1";
		case KeyCode.Alpha2:
			return "2";
		case KeyCode.Alpha3:
			return "3";
		case KeyCode.Alpha4:
			return "4";
		case KeyCode.Alpha5:
			return "5";
		case KeyCode.Alpha6:
			return "6";
		case KeyCode.Alpha7:
			return "7";
		case KeyCode.Alpha8:
			return "8";
		case KeyCode.Alpha9:
			return "9";
		case KeyCode.UpArrow:
			return "Up";
		case KeyCode.DownArrow:
			return "Down";
		case KeyCode.LeftArrow:
			return "Left";
		case KeyCode.RightArrow:
			return "Right";
		default:
			return keyCode.ToString();
		}
	}

	/// <summary>
	/// Only the first character matters. It is uppercased and mapped to an Alpha key if it is a
	/// digit, or parsed as a KeyCode name otherwise. For example, "w" gives KeyCode.W and "7" gives
	/// KeyCode.Alpha7. Empty input gives KeyCode.None.
	/// </summary>
	public static KeyCode GetKeyCodeFromString(string keyString)
	{
		// Whitespace-only input counts as empty, so "  " returns None without reaching the parse
		// step.
		if ( keyString.Trim().Length == 0 )
			return KeyCode.None;
		
		// Longer input is cut to its first character.
		if ( keyString.Trim().Length > 1 )
			keyString = keyString.Substring( 0 , 1 );
		
		keyString = keyString.ToUpper();

		int keyNumber = -1;
		try 
		{
			// A letter makes int.Parse throw; the empty catch below then falls through to the enum
			// parse.
			keyNumber = int.Parse(keyString);
			Debug.Log ("KeyNumber = [" + keyNumber + "] from keyString [" + keyString + "].");
			
			if ( keyNumber >= 0 )
			{
				if ( keyNumber == 0 )
					return KeyCode.Alpha0;
				else if ( keyNumber == 1 )
					return KeyCode.Alpha1;
				else if ( keyNumber == 2 )
					return KeyCode.Alpha2;
				else if ( keyNumber == 3 )
					return KeyCode.Alpha3;
				else if ( keyNumber == 4 )
					return KeyCode.Alpha4;
				else if ( keyNumber == 5 )
					return KeyCode.Alpha5;
				else if ( keyNumber == 6 )
					return KeyCode.Alpha6;
				else if ( keyNumber == 7 )
					return KeyCode.Alpha7;
				else if ( keyNumber == 8 )
					return KeyCode.Alpha8;
				else if ( keyNumber == 9 )
					return KeyCode.Alpha9;
			}
		}
		catch (Exception)
		{
		}
		
		// None is the fallback if the enum parse below fails, for example for "-" or "?", which
		// are not KeyCode names.
		KeyCode parsedKeyCode = KeyCode.None;
		try
		{
			// Enum.Parse is case-sensitive by default, which is why the character was uppercased
			// first: "W" matches KeyCode.W.
			parsedKeyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode) , keyString);
		}
		catch (Exception e)
		{
			Debug.LogWarning("Exception caught trying to parse keystring value of [" + keyString + "]! Exception is:\n" + e.ToString());
		}
		
		return parsedKeyCode;
	}

	#endregion

	#region Secure playerprefs upgrading to new playerprefs wrapper

	public static void UpdatePlayerPrefsToSecurePlayerPrefs()
	{
	}

	/// <summary>
	/// Switches a player prefs key from regular player prefs to SecurePlayerPrefs
	/// </summary>
	/// <returns>
	/// True if this was a successful update
	/// </returns>
	/// <param name='playerPrefsKey'>
	/// Player prefs key.
	/// </param>
	public static bool SwitchPlayerPrefsKeyToSecureString(string playerPrefsKey)
	{
		// Moves one string value from PlayerPrefs into SecurePlayerPrefs and returns true only
		// when a copy happened. If the secure key already exists, the plain key is deleted and the
		// secure value kept. If neither store has the key, false is returned.
		if ( SecurePlayerPrefs.HasKey(playerPrefsKey) )
		{
			string securePrefsValue = SecurePlayerPrefs.GetString(playerPrefsKey, string.Empty , false);
			string normalPrefsValue = PlayerPrefs.GetString(playerPrefsKey);
			Debug.LogError("!!! [STRING] Player prefs will not upgrade key [" + playerPrefsKey + "] as it already exists in secure player prefs! Secure value = [" + securePrefsValue + "], normalValue = [" + normalPrefsValue + "]. Deleting normal key...");
			
			// The secure value wins: the plain copy is removed without being written over the
			// secure one.
			PlayerPrefs.DeleteKey(playerPrefsKey);
			return false;
		}
		else
		{
			if ( PlayerPrefs.HasKey(playerPrefsKey) )
			{
				string existingPrefsValue = PlayerPrefs.GetString(playerPrefsKey);
				// Writing the secure copy before deleting the plain one means the value is never
				// absent from both stores between the two calls.
				SecurePlayerPrefs.SetString(playerPrefsKey, existingPrefsValue);
				
				PlayerPrefs.DeleteKey(playerPrefsKey);
				Debug.Log("!!! [STRING] Player prefs upgraded key [" + playerPrefsKey + "] with the stored value of [" + existingPrefsValue + "] to use SecurePlayerPrefs !!!");
				
				return true;
			}
			else
			{
				Debug.LogWarning("!!! [STRING] Player prefs cannot upgrade key [" + playerPrefsKey + "] as it doesn't exist !!!");
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Same flow as SwitchPlayerPrefsKeyToSecureString, for float values.
	/// </summary>
	public static bool SwitchPlayerPrefsKeyToSecureFloat(string playerPrefsKey)
	{
		if ( SecurePlayerPrefs.HasKey(playerPrefsKey) )
		{
			float securePrefsValue = SecurePlayerPrefs.GetFloat(playerPrefsKey, 0 , false);
			float normalPrefsValue = PlayerPrefs.GetFloat(playerPrefsKey);
			Debug.LogError("!!! [FLOAT] Player prefs will not upgrade key [" + playerPrefsKey + "] as it already exists in secure player prefs! Secure value = [" + securePrefsValue + "], normalValue = [" + normalPrefsValue + "]. Deleting normal key...");
			
			PlayerPrefs.DeleteKey(playerPrefsKey);
			
			return false;
		}
		else
		{
			if ( PlayerPrefs.HasKey(playerPrefsKey) )
			{
				float existingPrefsValue = PlayerPrefs.GetFloat(playerPrefsKey);
				SecurePlayerPrefs.SetFloat(playerPrefsKey, existingPrefsValue);
				
				PlayerPrefs.DeleteKey(playerPrefsKey);
				Debug.Log("!!! [FLOAT] Player prefs upgraded key [" + playerPrefsKey + "] with the stored value of [" + existingPrefsValue + "] to use SecurePlayerPrefs !!!");
				
				return true;
			}
			else
			{
				Debug.LogWarning("!!! [FLOAT] Player prefs cannot upgrade key [" + playerPrefsKey + "] as it doesn't exist !!!");
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Same flow as SwitchPlayerPrefsKeyToSecureString, for int values. An existing secure key
	/// again wins and the plain copy is deleted.
	/// </summary>
	public static bool SwitchPlayerPrefsKeyToSecureInt(string playerPrefsKey)
	{
		if ( SecurePlayerPrefs.HasKey(playerPrefsKey) )
		{
			int securePrefsValue = SecurePlayerPrefs.GetInt(playerPrefsKey, 0 , false);
			int normalPrefsValue = PlayerPrefs.GetInt(playerPrefsKey);
			Debug.LogError("!!! [INT] Player prefs will not upgrade key [" + playerPrefsKey + "] as it already exists in secure player prefs! Secure value = [" + securePrefsValue + "], normalValue = [" + normalPrefsValue + "]. Deleting normal key...");
			
			PlayerPrefs.DeleteKey(playerPrefsKey);
			
			return false;
		}
		else
		{
			if ( PlayerPrefs.HasKey(playerPrefsKey) )
			{
				int existingPrefsValue = PlayerPrefs.GetInt(playerPrefsKey);
				SecurePlayerPrefs.SetInt(playerPrefsKey, existingPrefsValue);
				
				PlayerPrefs.DeleteKey(playerPrefsKey);
				Debug.Log("!!! [INT] Player prefs upgraded key [" + playerPrefsKey + "] with the stored value of [" + existingPrefsValue + "] to use SecurePlayerPrefs !!!");
				
				return true;
			}
			else
			{
				Debug.LogWarning("!!! [INT] Player prefs cannot upgrade key [" + playerPrefsKey + "] as it doesn't exist !!!");
			}
		}
		
		return false;
	}
	#endregion
};
