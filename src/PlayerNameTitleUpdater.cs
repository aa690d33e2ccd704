/*
 * Keeps a player info panel in step with GameManager's player details. It shows the name and title
 * line and the team name, and it spawns a gold, silver or bronze medal object for every player or
 * faction leaderboard rank from 1 to 3. OnEnable subscribes to GameManager delegates and builds
 * the initial medals. Each rank response rebuilds one medal set, lays the rows out again and
 * refreshes the text. Medals are held in six tier lists, and the add paths keep each key in at
 * most one tier. Once any player medal exists, the faction label and the faction medal row both
 * shift down.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerNameTitleUpdater : MonoBehaviour {

	/// <summary>
	/// Filled by UpdateText as the user name, a dash and the title string, with the same bracketed
	/// prefix tag that the faction line uses.
	/// </summary>
	public SpriteText m_PlayerNameAndTitle;
	public SpriteText m_PlayerFaction;
	/// <summary>
	/// Optional: when it is left null, OnEnable neither subscribes to rank responses nor builds any
	/// medals, so only the name and faction text update.
	/// </summary>
	public SpriteText m_PlayerBonuses;

	/// <summary>
	/// Each prefab is cloned once per medal of its tier and parented under this object, and the
	/// clone is destroyed when that medal is removed.
	/// </summary>
	public GameObject m_GoldMedalPrefab;
	public GameObject m_SilverMedalPrefab;
	public GameObject m_BronzeMedalPrefab;

	/// <summary>
	/// Base local position for m_PlayerFaction, which UpdateText reapplies on every call and lowers
	/// by m_ExtraFactionYOffset when player medals exist.
	/// </summary>
	public Vector3 m_StartingPositionFactionText;
	/// <summary>
	/// Left end of the player medal row: each following medal steps right by
	/// m_DistanceBetweenPlayerMedals and forward in z by 0.5.
	/// </summary>
	public Vector3 m_StartingPositionPlayerMedals;
 	public Vector3 m_StartingPositionFactionMedals;

	/// <summary>
	/// Raised by the Add methods and by the rank-above-3 branch to ask for a player re-layout, then
	/// cleared at the end of UpdatePlayerMedals.
	/// </summary>
	private bool m_MedalsChangedPlayer = false;
	/// <summary>
	/// Raised whenever the faction medal set may have changed, and it triggers
	/// PositionAllMedalsFaction.
	/// </summary>
	private bool m_MedalsChangedFaction = false;
	/// <summary>
	/// Becomes true once any player rank from 1 to 3 is seen, and nothing here resets it.
	/// </summary>
	private bool m_HasPlayerMedals = false;
	/// <summary>
	/// Lets player medal updates also re-lay the faction row, whose y depends on m_HasPlayerMedals.
	/// </summary>
	private bool m_HasFactionMedals = false;

	public float m_DistanceBetweenPlayerMedals = 6.0f;
	public float m_DistanceBetweenFactionMedals = 6.0f;

	/// <summary>
	/// One shown medal, with its spawned object, its rank from 1 to 3 and its key. Player medals
	/// match on m_Leaderboard alone, while faction medals also match on m_AggregateType. Instances
	/// built only for removal carry just the key.
	/// </summary>
	private class MedalObject
	{
		public GameObject m_GameObject;
		public int m_Rank;
		public ServerManager.LeaderboardId m_Leaderboard;
		public ServerManager.AggregateType m_AggregateType;
	}

	/// <summary>
	/// Player medals by tier: the row shows gold first, then silver, then bronze, and keeps
	/// insertion order within each tier.
	/// </summary>
	private List<MedalObject> m_GoldMedalsPlayerRank = new List<MedalObject>();
	private List<MedalObject> m_SilverMedalsPlayerRank = new List<MedalObject>();
	private List<MedalObject> m_BronzeMedalsPlayerRank = new List<MedalObject>();

	/// <summary>
	/// Faction counterparts, keyed by the leaderboard and aggregate type pair.
	/// </summary>
	private List<MedalObject> m_GoldMedalsFactionRank = new List<MedalObject>();
	private List<MedalObject> m_SilverMedalsFactionRank = new List<MedalObject>();
	private List<MedalObject> m_BronzeMedalsFactionRank = new List<MedalObject>();

	/// <summary>
	/// How far the faction text and the faction medal row drop when player medals exist: with the
	/// default of 10, a start y of 20 becomes 10.
	/// </summary>
	public float m_ExtraFactionYOffset = 10.0f;

	/// <summary>
	/// Subscribes before building the medals so that later responses are not missed. The text is
	/// filled at once only when the details exist and m_SetLeaderboards is set; otherwise it waits
	/// for OnPlayerDetailsUpdated.
	/// </summary>
	void OnEnable () {
		if( GameManager.Instance != null )
		{
			GameManager.Instance.PlayerDetailsUpdatedDelegate += OnPlayerDetailsUpdated;

			if( m_PlayerBonuses != null )
			{
				GameManager.Instance.PlayerRankResponseDelegate += OnPlayerRankResponse;			
				GameManager.Instance.FactionRankResponseDelegate += OnFactionRankResponse;

				// Player medals come first because that call sets m_HasPlayerMedals, which the
				// faction row placement reads to apply its downward offset.
				UpdatePlayerMedals();
				UpdateFactionMedals();
			}

			if( GameManager.Instance.m_PlayerDetails != null && 
				GameManager.Instance.m_PlayerDetails.m_SetLeaderboards == true )
			{	
				UpdateText ();
			}
		}
	}

	/// <summary>
	/// Removes all three handlers even if the rank ones were never added, which is a no-op for C#
	/// delegates.
	/// </summary>
	void OnDisable()
	{
		if( GameManager.Instance != null )
		{
			GameManager.Instance.PlayerDetailsUpdatedDelegate -= OnPlayerDetailsUpdated;
			GameManager.Instance.PlayerRankResponseDelegate -= OnPlayerRankResponse;			
			GameManager.Instance.FactionRankResponseDelegate -= OnFactionRankResponse;
		}
	}

	/// <summary>
	/// Uses the details it is given rather than re-reading GameManager's copy.
	/// </summary>
	public void OnPlayerDetailsUpdated( Util.PlayerDetails updatedDetails )
	{
		UpdateText ( updatedDetails );
	}

	void UpdateText()
	{
		UpdateText ( GameManager.Instance.m_PlayerDetails );
	}

	/// <summary>
	/// A null or whitespace-only user name logs a warning and returns, leaving both labels as they
	/// were.
	/// </summary>
	void UpdateText ( Util.PlayerDetails playerDetails )
	{
		if( playerDetails.m_UserName == null || playerDetails.m_UserName.Trim().Length == 0 )			
		{
			Debug.LogWarning ( "Username is empty in playerDetails!" );
			return;
		}

		Util.PlayerTitle playerTitle = new Util.PlayerTitle( playerDetails );
		m_PlayerNameAndTitle.Text = "[#B2DFFF] " + playerDetails.m_UserName + "[#B2DFFF] - " + 
			playerTitle.TitleString;

		// account for medals
		Vector3 factionPosition = m_StartingPositionFactionText;

		// For example, a start y of 0 becomes -10 with the default offset.
		if( m_HasPlayerMedals == true )
		{
			factionPosition.y -= m_ExtraFactionYOffset;
		}

		// Always set from the stored start position, so calling this again does not add the offset
		// a second time.
		m_PlayerFaction.transform.localPosition = factionPosition;

		// An empty or whitespace-only team name clears the label.
		if( playerDetails.m_TeamName != null && playerDetails.m_TeamName.Trim().Length > 0 )
		{
			m_PlayerFaction.Text = "[#B2DFFF] [" + playerDetails.m_TeamName + "]";
		} 
		else
		{
			m_PlayerFaction.Text = string.Empty;
		}
	}

	/// <summary>
	/// Ignores its arguments and rescans the whole rank dictionary, then refreshes the text so that
	/// the faction label picks up any new offset.
	/// </summary>
	void OnPlayerRankResponse ( int rank, ServerManager.LeaderboardId leaderboardID )
	{
		UpdatePlayerMedals();		
		UpdateText ();
	}

	void OnFactionRankResponse ( int rank, ServerManager.LeaderboardId leaderboardID, ServerManager.AggregateType aggregateType )
	{
		UpdateFactionMedals();		
		UpdateText ();
	}

	/// <summary>
	/// Ranks 1 to 3 become candidates, ranks above 3 destroy any medal for that leaderboard, and
	/// ranks of 0 or below are left alone. For example, {A:1, B:5} spawns gold for A and removes
	/// any medal for B.
	/// </summary>
	void UpdatePlayerMedals ()
	{
		if( GameManager.Instance.m_PlayerDetails != null )
		{		
			// rank field
			List<MedalObject> medalsToCheck = new List<MedalObject>();

			foreach( ServerManager.LeaderboardId leaderboardID in GameManager.Instance.m_PlayerDetails.m_PlayerRanksDictionary.Keys )
			{
				int rank = GameManager.Instance.m_PlayerDetails.GetPlayerRank( leaderboardID );

				if( rank > 0 && rank <= 3 )
				{
					m_HasPlayerMedals = true;

					MedalObject newMedal = new MedalObject();
					newMedal.m_Leaderboard = leaderboardID;
					newMedal.m_Rank = rank;

					medalsToCheck.Add ( newMedal );
				}
				else if( rank > 3 )
				{
					// Only the leaderboard is set, since the player removals match on it alone.
					MedalObject oldMedal = new MedalObject();
					oldMedal.m_Leaderboard = leaderboardID;

					RemoveMedalFromGoldPlayer( oldMedal );
					RemoveMedalFromSilverPlayer( oldMedal );
					RemoveMedalFromBronzePlayer( oldMedal );

					// Raised even when no medal was found to remove, which forces a re-layout.
					m_MedalsChangedPlayer = true;
				}
			}
					
			foreach( MedalObject newMedalToAdd in medalsToCheck )
			{
				// Also clears the other tiers for the same leaderboard, so a change from rank 1 to
				// rank 2 destroys the gold medal and spawns a silver one.
				AddNewMedalPlayer( newMedalToAdd );			
			}

			// The faction row is laid out again too, because its y offset depends on
			// m_HasPlayerMedals.
			if( m_MedalsChangedPlayer == true )
			{
				// we changed that medals, so update the aggregate type ranks as well (to modify positioning if necessary)
				PositionAllMedalsPlayer ();

				if( m_HasFactionMedals == true )
				{
					PositionAllMedalsFaction();
				}
			}

			if( m_PlayerBonuses != null )
			{			
				// Rebuilt on every call from the current top-3 ranks only. For example, with A at
				// rank 2 it reads "You are ranked highly in A(2), and will get bonus cash as a
				// result!", using the enum name and the dictionary value.
				if( medalsToCheck.Count == 0 )
				{
					m_PlayerBonuses.Text = string.Empty;
				} 
				else
				{
					string playerBonuses = "You are ranked highly in ";

					foreach( MedalObject newMedal in medalsToCheck )
					{
						playerBonuses += "" + newMedal.m_Leaderboard + "(" + GameManager.Instance.m_PlayerDetails.m_PlayerRanksDictionary[newMedal.m_Leaderboard] + "), ";
					}

					playerBonuses += "and will get bonus cash as a result!";

					m_PlayerBonuses.Text = playerBonuses;
				}
			}
		}

		// Cleared even when the details are null, so the next call lays out again only after a new
		// change.
		m_MedalsChangedPlayer = false;
	}

	/// <summary>
	/// Same flow as UpdatePlayerMedals over a nested leaderboard to aggregate type to rank
	/// dictionary, where each pair gets its own medal.
	/// </summary>
	void UpdateFactionMedals ()
	{
		if( GameManager.Instance.m_PlayerDetails != null )
		{		
			// rank field
			List<MedalObject> medalsToCheck = new List<MedalObject>();

			foreach( ServerManager.LeaderboardId leaderboardID in GameManager.Instance.m_PlayerDetails.m_FactionRankDictionary.Keys )
			{
				foreach( ServerManager.AggregateType aggType in GameManager.Instance.m_PlayerDetails.m_FactionRankDictionary[leaderboardID].Keys )
				{
					int rank = GameManager.Instance.m_PlayerDetails.m_FactionRankDictionary[leaderboardID][aggType];

					if( rank > 0 && rank <= 3 )
					{
						m_HasFactionMedals = true;

						MedalObject newMedal = new MedalObject();
						newMedal.m_Leaderboard = leaderboardID;
						newMedal.m_AggregateType = aggType;
						newMedal.m_Rank = rank;

						medalsToCheck.Add ( newMedal );
					}
					else if( rank > 3 )
					{
						MedalObject oldMedal = new MedalObject();
						oldMedal.m_Leaderboard = leaderboardID;
						oldMedal.m_AggregateType = aggType;

						RemoveMedalFromGoldFaction( oldMedal );
						RemoveMedalFromSilverFaction( oldMedal );
						RemoveMedalFromBronzeFaction( oldMedal );

						m_MedalsChangedFaction = true;
					}
				}
			}

			foreach( MedalObject newMedalToAdd in medalsToCheck )
			{
				AddNewMedalFaction( newMedalToAdd );			
			}

			if( m_MedalsChangedFaction == true )
			{
				PositionAllMedalsFaction ();
			}
		}
	}

	/// <summary>
	/// Picks the tier from the rank and removes the same leaderboard from the other two tiers, and
	/// ranks outside 1 to 3 do nothing. If the tier already holds the key, the stored medal is kept
	/// and medalToAdd is dropped.
	/// </summary>
	void AddNewMedalPlayer( MedalObject medalToAdd )
	{
		if( medalToAdd.m_Rank == 1 )
		{
			AddMedalToGoldPlayer( medalToAdd );

			// and just to be safe
			RemoveMedalFromSilverPlayer( medalToAdd );
			RemoveMedalFromBronzePlayer( medalToAdd );
		}
		else if( medalToAdd.m_Rank == 2 )
		{
			// will not gain here
			RemoveMedalFromGoldPlayer( medalToAdd );
			AddMedalToSilverPlayer( medalToAdd );
			RemoveMedalFromBronzePlayer( medalToAdd );
		}
		else if( medalToAdd.m_Rank == 3 )
		{
			// will not gain here
			RemoveMedalFromGoldPlayer( medalToAdd );
			RemoveMedalFromSilverPlayer( medalToAdd );
			AddMedalToBronzePlayer( medalToAdd );
		}
	}

	/// <summary>
	/// Returns early when this tier already holds the leaderboard, so repeated responses spawn no
	/// duplicate and do not raise the change flag.
	/// </summary>
	void AddMedalToGoldPlayer( MedalObject medalToAdd )
	{
		foreach( MedalObject goldMedal in m_GoldMedalsPlayerRank )
		{
			if( goldMedal.m_Leaderboard == medalToAdd.m_Leaderboard )
			{
				// should never really get here, would only be here in large disparity between our values and the servers
				return;
			}
		}

		GameObject obj = (GameObject) Instantiate ( m_GoldMedalPrefab );
		// The final localPosition is assigned later by PositionAllMedalsPlayer.
		obj.transform.parent = transform;

		medalToAdd.m_GameObject = obj;

		m_MedalsChangedPlayer = true;
		m_GoldMedalsPlayerRank.Add( medalToAdd );
	}

	void AddMedalToSilverPlayer( MedalObject medalToAdd )
	{
		foreach( MedalObject silverMedal in m_SilverMedalsPlayerRank )
		{
			if( silverMedal.m_Leaderboard == medalToAdd.m_Leaderboard )
			{
				// should never really get here, would only be here in large disparity between our values and the servers
				return;
			}
		}

		GameObject obj = (GameObject) Instantiate ( m_SilverMedalPrefab );
		obj.transform.parent = transform;
		
		medalToAdd.m_GameObject = obj;
		
		m_MedalsChangedPlayer = true;
		m_SilverMedalsPlayerRank.Add( medalToAdd );
	}

	void AddMedalToBronzePlayer( MedalObject medalToAdd )
	{
		foreach( MedalObject bronzeMedal in m_BronzeMedalsPlayerRank )
		{
			if( bronzeMedal.m_Leaderboard == medalToAdd.m_Leaderboard )
			{
				// should never really get here, would only be here in large disparity between our values and the servers
				return;
			}
		}
		
		GameObject obj = (GameObject) Instantiate ( m_BronzeMedalPrefab );
		obj.transform.parent = transform;
		
		medalToAdd.m_GameObject = obj;
		
		m_MedalsChangedPlayer = true;
		m_BronzeMedalsPlayerRank.Add( medalToAdd );
	}

	/// <summary>
	/// Removes and destroys only the first match, and breaking right after RemoveAt avoids walking
	/// the shifted indices; when there is no match nothing happens.
	/// </summary>
	void RemoveMedalFromGoldPlayer( MedalObject medalToRemove )
	{
		for( int i = 0; i < m_GoldMedalsPlayerRank.Count; ++i )
		{
			if( m_GoldMedalsPlayerRank[i].m_Leaderboard == medalToRemove.m_Leaderboard )
			{
				MedalObject medalRemove = m_GoldMedalsPlayerRank[i];
				m_GoldMedalsPlayerRank.RemoveAt ( i );

				Destroy( medalRemove.m_GameObject );
	
				break;
			}
		}
	}

	void RemoveMedalFromSilverPlayer( MedalObject medalToRemove )
	{
		for( int i = 0; i < m_SilverMedalsPlayerRank.Count; ++i )
		{
			if( m_SilverMedalsPlayerRank[i].m_Leaderboard == medalToRemove.m_Leaderboard )
			{
				MedalObject medalRemove = m_SilverMedalsPlayerRank[i];
				m_SilverMedalsPlayerRank.RemoveAt ( i );
				
				Destroy( medalRemove.m_GameObject );

				break;
			}
		}
	}

	void RemoveMedalFromBronzePlayer( MedalObject medalToRemove )
	{
		for( int i = 0; i < m_BronzeMedalsPlayerRank.Count; ++i )
		{
			if( m_BronzeMedalsPlayerRank[i].m_Leaderboard == medalToRemove.m_Leaderboard )
			{
				MedalObject medalRemove = m_BronzeMedalsPlayerRank[i];
				m_BronzeMedalsPlayerRank.RemoveAt ( i );
				
				Destroy( medalRemove.m_GameObject );

				break;
			}
		}
	}

	/// <summary>
	/// Places the medals in one row; for example, from (0,0,0) with a spacing of 6, the third medal
	/// lands at (12,0,1).
	/// </summary>
	void PositionAllMedalsPlayer()
	{
		// from left just positioned the gold, silver, and bronzes
		Vector3 lastPosition = m_StartingPositionPlayerMedals;

		foreach( MedalObject medal in m_GoldMedalsPlayerRank )
		{
			medal.m_GameObject.transform.localPosition = lastPosition;
			
			// left to right
			lastPosition.x += m_DistanceBetweenPlayerMedals;
			lastPosition.z += 0.5f;
		}
		
		foreach( MedalObject medal in m_SilverMedalsPlayerRank )
		{
			medal.m_GameObject.transform.localPosition = lastPosition;
			
			// left to right
			lastPosition.x += m_DistanceBetweenPlayerMedals;
			lastPosition.z += 0.5f;
		}
		
		foreach( MedalObject medal in m_BronzeMedalsPlayerRank )
		{
			medal.m_GameObject.transform.localPosition = lastPosition;
			
			// left to right
			lastPosition.x += m_DistanceBetweenPlayerMedals;
			lastPosition.z += 0.5f;
		}
	}

	/// <summary>
	/// Faction counterpart of AddNewMedalPlayer, matching on both the leaderboard and the aggregate
	/// type.
	/// </summary>
	void AddNewMedalFaction( MedalObject medalToAdd )
	{
		if( medalToAdd.m_Rank == 1 )
		{
			AddMedalToGoldFaction( medalToAdd );
			
			// and just to be safe
			RemoveMedalFromSilverFaction( medalToAdd );
			RemoveMedalFromBronzeFaction( medalToAdd );
		}
		else if( medalToAdd.m_Rank == 2 )
		{
			// will not gain here
			RemoveMedalFromGoldFaction( medalToAdd );
			AddMedalToSilverFaction( medalToAdd );
			RemoveMedalFromBronzeFaction( medalToAdd );
		}
		else if( medalToAdd.m_Rank == 3 )
		{
			// will not gain here
			RemoveMedalFromGoldFaction( medalToAdd );
			RemoveMedalFromSilverFaction( medalToAdd );
			AddMedalToBronzeFaction( medalToAdd );
		}
	}
	
	/// <summary>
	/// The duplicate check needs both key fields to match, so one leaderboard can hold gold for
	/// several aggregate types.
	/// </summary>
	void AddMedalToGoldFaction( MedalObject medalToAdd )
	{
		foreach( MedalObject goldMedal in m_GoldMedalsFactionRank )
		{
			if( goldMedal.m_Leaderboard == medalToAdd.m_Leaderboard &&
			    goldMedal.m_AggregateType == medalToAdd.m_AggregateType )
			{
				// should never really get here, would only be here in large disparity between our values and the servers
				return;
			}
		}
		
		GameObject obj = (GameObject) Instantiate ( m_GoldMedalPrefab );
		obj.transform.parent = transform;
		
		medalToAdd.m_GameObject = obj;
		
		m_MedalsChangedFaction = true;
		m_GoldMedalsFactionRank.Add( medalToAdd );
	}
	
	void AddMedalToSilverFaction( MedalObject medalToAdd )
	{
		foreach( MedalObject silverMedal in m_SilverMedalsFactionRank )
		{
			if( silverMedal.m_Leaderboard == medalToAdd.m_Leaderboard &&
			    silverMedal.m_AggregateType == medalToAdd.m_AggregateType )
			{
				// should never really get here, would only be here in large disparity between our values and the servers
				return;
			}
		}
		
		GameObject obj = (GameObject) Instantiate ( m_SilverMedalPrefab );
		obj.transform.parent = transform;
		
		medalToAdd.m_GameObject = obj;
		
		m_MedalsChangedFaction = true;
		m_SilverMedalsFactionRank.Add( medalToAdd );
	}
	
	void AddMedalToBronzeFaction( MedalObject medalToAdd )
	{
		foreach( MedalObject bronzeMedal in m_BronzeMedalsFactionRank )
		{
			if( bronzeMedal.m_Leaderboard == medalToAdd.m_Leaderboard &&
			    bronzeMedal.m_AggregateType == medalToAdd.m_AggregateType )
			{
				// should never really get here, would only be here in large disparity between our values and the servers
				return;
			}
		}
		
		GameObject obj = (GameObject) Instantiate ( m_BronzeMedalPrefab );
		obj.transform.parent = transform;
		
		medalToAdd.m_GameObject = obj;
		
		m_MedalsChangedFaction = true;
		m_BronzeMedalsFactionRank.Add( medalToAdd );
	}
	
	/// <summary>
	/// Destroys the spawned object of the first entry whose leaderboard and aggregate type both
	/// match.
	/// </summary>
	void RemoveMedalFromGoldFaction( MedalObject medalToRemove )
	{
		for( int i = 0; i < m_GoldMedalsFactionRank.Count; ++i )
		{
			if( m_GoldMedalsFactionRank[i].m_Leaderboard == medalToRemove.m_Leaderboard &&
			    m_GoldMedalsFactionRank[i].m_AggregateType == medalToRemove.m_AggregateType )
			{
				MedalObject medalRemove = m_GoldMedalsFactionRank[i];
				m_GoldMedalsFactionRank.RemoveAt ( i );
	
				Destroy( medalRemove.m_GameObject );
	
				break;
			}
		}
	}
	
	void RemoveMedalFromSilverFaction( MedalObject medalToRemove )
	{
		for( int i = 0; i < m_SilverMedalsFactionRank.Count; ++i )
		{
			if( m_SilverMedalsFactionRank[i].m_Leaderboard == medalToRemove.m_Leaderboard &&
			    m_SilverMedalsFactionRank[i].m_AggregateType == medalToRemove.m_AggregateType )
			{
				MedalObject medalRemove = m_SilverMedalsFactionRank[i];
				m_SilverMedalsFactionRank.RemoveAt ( i );
				
				Destroy( medalRemove.m_GameObject );
				
				break;
			}
		}
	}
	
	void RemoveMedalFromBronzeFaction( MedalObject medalToRemove )
	{
		for( int i = 0; i < m_BronzeMedalsFactionRank.Count; ++i )
		{
			if( m_BronzeMedalsFactionRank[i].m_Leaderboard == medalToRemove.m_Leaderboard &&
			    m_BronzeMedalsFactionRank[i].m_AggregateType == medalToRemove.m_AggregateType )
			{
				MedalObject medalRemove = m_BronzeMedalsFactionRank[i];
				m_BronzeMedalsFactionRank.RemoveAt ( i );
				
				Destroy( medalRemove.m_GameObject );
			
				break;
			}
		}
	}

	/// <summary>
	/// Same layout as PositionAllMedalsPlayer, starting from the faction start position and dropped
	/// by m_ExtraFactionYOffset when player medals exist.
	/// </summary>
	void PositionAllMedalsFaction()
	{
		Vector3 lastPosition = m_StartingPositionFactionMedals;
		// adjust downward if necessary			
		
		if( 	m_HasPlayerMedals == true )
		{
			lastPosition.y -= m_ExtraFactionYOffset;
		}

		foreach( MedalObject medal in m_GoldMedalsFactionRank )
		{
			medal.m_GameObject.transform.localPosition = lastPosition;
			
			// left to right
			lastPosition.x += m_DistanceBetweenFactionMedals;
			lastPosition.z += 0.5f;
		}
		
		foreach( MedalObject medal in m_SilverMedalsFactionRank )
		{
			medal.m_GameObject.transform.localPosition = lastPosition;
			
			// left to right
			lastPosition.x += m_DistanceBetweenFactionMedals;
			lastPosition.z += 0.5f;
		}
		
		foreach( MedalObject medal in m_BronzeMedalsFactionRank )
		{
			medal.m_GameObject.transform.localPosition = lastPosition;
			
			// left to right
			lastPosition.x += m_DistanceBetweenFactionMedals;
			lastPosition.z += 0.5f;
		}
	}
}
