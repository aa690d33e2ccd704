/*
 * Caches leaderboard results from the game server and from Google Play Games, so that repeat
 * requests for the same region, leaderboard and aggregate type are answered from memory without
 * another network call. Each request kind has one pending slot: full list, own entry, team list,
 * single team, Google Play list and Google Play single. A slot holds the callback, the request key
 * and the ServerStateObject returned by the server call. A reply reaches the callback only when
 * its state object matches the slot (for Google Play, when its leaderboard id matches), and the
 * slot is reset after delivery. Server replies arrive through GameManager delegates subscribed in
 * OnEnable, are routed by UpdateLeaderboards or UpdateLeaderboardsAggregate into nested
 * dictionaries, and then go to the pending callback. Cache hits reuse the same delivery methods
 * with a null state object, which matches because each request method sets its slot's state object
 * to null first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardCache : MonoBehaviour 
{
	/// <summary>
	/// The spinner shown while a request in this class is waiting. Every request and delivery path
	/// calls SetActive on it, so it must be assigned before the component is enabled.
	/// </summary>
	public GameObject m_LoadingWheel;
	
	//A lot of the work being done in here is to allow for caching of results. We request all data from the server in one large list with ALL the results
	//and save the result. If we request top scorers by region again and that data is in our cache, then we don't need to call the server again and can just
	//serve the response out to the callback immediately. 
	
	public Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, LeaderboardEntry[]>> m_LeaderboardListCache = new Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, LeaderboardEntry[]>>();
	
	/// <summary>
	/// Own-entry results keyed only by leaderboard and filled by UpdateSingleDictionary. A stored
	/// value may be null when the server returned no row, and a null still counts as a cache hit in
	/// GetSingleLeaderboard.
	/// </summary>
	public Dictionary<ServerManager.LeaderboardId, LeaderboardEntry> m_SingleLeaderboardListCache = new Dictionary<ServerManager.LeaderboardId, LeaderboardEntry>();
	
	/// <summary>
	/// Maps region, then leaderboard, then aggregate type to one aggregate row.
	/// UpdateSingleLeaderboardAggregate fills it, and GetLeaderboardAggregateData,
	/// GetLeaderboardAggregateRank and GetHighestRankedRegion read it.
	/// </summary>
	public Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate>>> m_LeaderboardAggregateCache = new Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate>>>();
	
	/// <summary>
	/// Team-grouped aggregate lists, replaced wholesale for each region, leaderboard and type. The
	/// stored array can be empty after a server error, and such an empty array is still a cache
	/// hit.
	/// </summary>
	public Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate[]>>> m_LeaderboardAggregateFactionsCache = new Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate[]>>>();
	
	/// <summary>
	/// Per-team aggregates whose innermost key is the team id taken from the request. Values may be
	/// null when the server sent back no row for that team.
	/// </summary>
	public Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, Dictionary<string, LeaderboardAggregate>>>> m_SingleLeaderboardAggregateFactionsCache = new Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, Dictionary<string, LeaderboardAggregate>>>>();
	
	/// <summary>
	/// Google Play top-score lists keyed by the Google Play leaderboard id string, not by the
	/// game's leaderboard enum.
	/// </summary>
	public Dictionary<string, LeaderboardEntry[]> m_GoogleGamesLeaderboardListCache = new Dictionary<string, LeaderboardEntry[]>();	
	
	/// <summary>
	/// Google Play own-score entries under the same string keys. Only non-empty replies are stored
	/// here.
	/// </summary>
	public Dictionary<string, LeaderboardEntry> m_GoogleGamesSingleLeaderboardListCache = new Dictionary<string, LeaderboardEntry>();
	
	/// <summary>
	/// Pending slot for GetLeaderboards: the callback here plus the state object, region and
	/// leaderboard below. SendResultsToCallback resets them to null, Global and Max after delivery.
	/// </summary>
	private LeaderboardResponseDelegate m_LastCallback;	
	
	private ServerStateObject m_LastServerStateObject;
	
	private ServerManager.RegionName m_LastRegion;
	
	private ServerManager.LeaderboardId m_LastLeaderboardId;
	
	/// <summary>
	/// Pending slot for GetSingleLeaderboard, reset to null and Max after delivery.
	/// </summary>
	private SingleLeaderboardResponseDelegate m_LastSingleCallback;	
	
	private ServerStateObject m_LastSingleServerStateObject;
	
	private ServerManager.LeaderboardId m_LastSingleLeaderboardId;
	
	/// <summary>
	/// Pending slot for GetAllFactions. After delivery the region falls back to Global, the
	/// leaderboard to Max and the type to Sum.
	/// </summary>
	private LeaderboardFactionsResponseDelegate m_LastFactionsCallback;	
	
	private ServerManager.RegionName m_LastFactionsRegion;
	
	private ServerManager.LeaderboardId m_LastFactionsLeaderboardId;
	
	private ServerManager.AggregateType m_LastFactionsAggregateType;
	
	private ServerStateObject m_LastFactionsServerStateObject;
	
	/// <summary>
	/// Pending slot for GetSingleFaction, including the team name that keys the innermost cache.
	/// </summary>
	private SingleLeaderboardFactionResponseDelegate m_LastSingleFactionsCallback;
	
	private ServerManager.RegionName m_LastSingleFactionsRegion;
	
	private ServerManager.LeaderboardId m_LastSingleFactionsLeaderboardId;
	
	private ServerManager.AggregateType m_LastSingleFactionsAggregateType;
	
	private ServerStateObject m_LastSingleFactionsServerStateObject;
	
	private string m_LastSingleFactionName;	
	
	/// <summary>
	/// Pending Google Play callbacks. Google Play replies carry no state object, so staleness is
	/// judged only by comparing leaderboard ids with the two fields below.
	/// </summary>
	private LeaderboardResponseDelegate m_LastGoogleGamesCallback;	
	
	private SingleLeaderboardResponseDelegate m_LastGoogleGamesSingleCallback;	
	
	/// <summary>
	/// Max serves as the nothing-pending value after a Google Play delivery.
	/// </summary>
	private ServerManager.LeaderboardId m_LastGooglePlayLeaderboardRequested;
	
	private ServerManager.LeaderboardId m_LastGooglePlaySingleLeaderboardRequested;

	/// <summary>
	/// Set when a non-aggregate server request is sent and cleared in OnDisable. UpdateLeaderboards
	/// drops any list reply that arrives while it is false.
	/// </summary>
	private bool m_HasCalledServerForNonAggregate = false;

	public bool LoadedAllAggregateData
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Registers for server replies and errors before starting the eight aggregate requests, so
	/// that their replies have a handler. The Google Play handler is only attached in Google Games
	/// builds.
	/// </summary>
	public void OnEnable()
	{				
		DisableLoadingWheel();

		GameManager.Instance.UpdateLeaderboardsDelegate += UpdateLeaderboards;
		GameManager.Instance.UpdateLeaderboardsAggregateDelegate += UpdateLeaderboardsAggregate;
		GameManager.Instance.ServerResponseErrorDelegate += OnServerResponseError;
		
		GetAllLeaderboardAggregateData();

		if(Util.IsGoogleGamesBuild)
		{
			GooglePlayManager.OnLeaderboardScoresLoaded += OnGooglePlayLeaderboardResponse;
		}
	}

	public void OnDisable()
	{
		// GameManager may already be gone when this runs during teardown, so unsubscribing is
		// guarded.
		if(GameManager.Instance != null)
		{
	        GameManager.Instance.UpdateLeaderboardsDelegate -= UpdateLeaderboards;
			GameManager.Instance.UpdateLeaderboardsAggregateDelegate -= UpdateLeaderboardsAggregate;
			GameManager.Instance.ServerResponseErrorDelegate -= OnServerResponseError;
		}

		if(LeaderboardManager.Instance != null)
		{
			// Lets LeaderboardManager react to this component going away. The null check covers
			// the case where that manager is gone first.
			LeaderboardManager.Instance.OnLeaderboardsDisabled();
		}
		
		// List replies still in flight when the component is enabled again are ignored until a new
		// list request is sent.
		m_HasCalledServerForNonAggregate = false;

		// Removing a handler that was never added leaves the delegate unchanged, so this runs
		// without a build check.
		GooglePlayManager.OnLeaderboardScoresLoaded -= OnGooglePlayLeaderboardResponse;
	}

	/// <summary>
	/// On pause only a flag is set. On resume the cache is dropped if flagged, and the global and
	/// regional aggregates are requested again, so stats are refetched after time away.
	/// </summary>
	public void OnApplicationPause(bool paused)
	{
		if(!paused)
		{
			ClearCacheOnResume();
			GetAllLeaderboardAggregateData();
		}
		else
		{
			m_MustClearCacheOnResume = true;
		}
	}

	/// <summary>
	/// Fires eight aggregate requests: Total kills and Saves, each as Sum and as Average, once for
	/// the global result and once sorted by region. The seventh constructor argument is the only
	/// one that differs between the first four calls and the last four. The returned state objects
	/// are not kept, so these replies match no pending slot and UpdateLeaderboardsAggregate routes
	/// them only by the request data they carry. Each call asks for up to 25 rows.
	/// </summary>
	void GetAllLeaderboardAggregateData()
	{				
		//Total kills, global, sum
		ServerManager.RetrieveLeaderboardAggregateAsync(new LeaderboardAggregateRequest
		                                                (ServerManager.LeaderboardId.TotalKills, 
		                                                 string.Empty, 
		                                                 ServerManager.RegionName.Global, 
		                                                 ServerManager.AggregateType.Sum, 
		                                                 false, //no faction
		                                                 true, 
		                                                 false, 
		                                                 false,
		                                                 false,
		                 								 25));
			
		//Saves, global, sum
		ServerManager.RetrieveLeaderboardAggregateAsync(new LeaderboardAggregateRequest
		                                                (ServerManager.LeaderboardId.Saves, 
		                                                 string.Empty, 
		                                                 ServerManager.RegionName.Global, 
		                                                 ServerManager.AggregateType.Sum, 
		                                                 false, //no faction
		                                                 true, 
		                                                 false, 
		                                                 false,
		                                                 false,
		                 								 25));
										
		//Total kills, global, average
		ServerManager.RetrieveLeaderboardAggregateAsync(new LeaderboardAggregateRequest
		                                                (ServerManager.LeaderboardId.TotalKills, 
		                                                 string.Empty, 
		                                                 ServerManager.RegionName.Global, 
		                                                 ServerManager.AggregateType.Average, 
		                                                 false, //no faction
		                                                 true, 
		                                                 false,
		                                                 false,
		                                                 false,
		                 								 25));
		
		//Saves, global, average
		ServerManager.RetrieveLeaderboardAggregateAsync(new LeaderboardAggregateRequest
		                                                (ServerManager.LeaderboardId.Saves, 
		                                                 string.Empty, 
		                                                 ServerManager.RegionName.Global, 
		                                                 ServerManager.AggregateType.Average, 
		                                                 false, //no faction
		                                                 true, 
		                                                 false,
		                                                 false,
		                                                 false,
		                 								 25));
		
		//Total kills, sorted by region, sum
		ServerManager.RetrieveLeaderboardAggregateAsync(new LeaderboardAggregateRequest
		                                                (ServerManager.LeaderboardId.TotalKills, 
		                                                 string.Empty, 
		                                                 ServerManager.RegionName.Global, 
		                                                 ServerManager.AggregateType.Sum, 
		                                                 false, 
		                                                 true, 
		                                                 true,
		                                                 false,
		                                                 false,
		                 								 25));
		
		//Saves, sorted by region, sum
		ServerManager.RetrieveLeaderboardAggregateAsync(new LeaderboardAggregateRequest
		                                                (ServerManager.LeaderboardId.Saves, 
		                                                 string.Empty, 
		                                                 ServerManager.RegionName.Global, 
		                                                 ServerManager.AggregateType.Sum, 
		                                                 false, 
		                                                 true, 
		                                                 true,
		                                                 false,
		                                                 false,
		                 								 25));
		
		//Total kills, sorted by region, average
		ServerManager.RetrieveLeaderboardAggregateAsync(new LeaderboardAggregateRequest
		                                                (ServerManager.LeaderboardId.TotalKills, 
		                                                 string.Empty, 
		                                                 ServerManager.RegionName.Global, 
		                                                 ServerManager.AggregateType.Average, 
		                                                 false, 
		                                                 true, 
		                                                 true,
		                                                 false,
		                                                 false,
		                 								 25));
		
		//Saves, sorted by region, average
		ServerManager.RetrieveLeaderboardAggregateAsync(new LeaderboardAggregateRequest
		                                                (ServerManager.LeaderboardId.Saves, 
		                                                 string.Empty, 
		                                                 ServerManager.RegionName.Global, 
		                                                 ServerManager.AggregateType.Average, 
		                                                 false, 
		                                                 true, 
		                                                 true,
		                                                 false,
		                                                 false,
		                 								 25));
	}

	//We have resumed from the app pausing, so clear the cache if it was flagged on pause
	private bool m_MustClearCacheOnResume = true;
	/// <summary>
	/// Clears at most once per pause. The flag is reset before ClearCache, so a second resume call
	/// without a pause in between keeps the cache. The flag starts true, so the first call after
	/// the component is created also clears.
	/// </summary>
	public void ClearCacheOnResume()
	{
		if(m_MustClearCacheOnResume)
		{	
			Debug.LogWarning("Clearing cache on app resume NOW!");
			
			m_MustClearCacheOnResume = false;
			
			ClearCache();
		}		
	}
		
	//Totally clear the cache
	public void ClearCache()
	{
		// Each cache is replaced by a new dictionary rather than cleared, so a caller still
		// holding an inner dictionary from before keeps the old data. Pending slots are left
		// alone, so an in-flight reply still reaches its callback and is cached again in the new
		// dictionaries.
		m_LeaderboardListCache = new Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, LeaderboardEntry[]>>();
		m_SingleLeaderboardListCache = new Dictionary<ServerManager.LeaderboardId, LeaderboardEntry>();
		m_LeaderboardAggregateCache = new Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate>>>();
		m_LeaderboardAggregateFactionsCache = new Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate[]>>>();
		m_SingleLeaderboardAggregateFactionsCache = new Dictionary<ServerManager.RegionName, Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, Dictionary<string, LeaderboardAggregate>>>>();
		m_GoogleGamesLeaderboardListCache = new Dictionary<string, LeaderboardEntry[]>();
		m_GoogleGamesSingleLeaderboardListCache = new Dictionary<string, LeaderboardEntry>();
	}
	
	/// <summary>
	/// Entry point for every aggregate reply, including the empty arrays that OnServerResponseError
	/// substitutes for failures. The request object carried on the state object decides the route.
	/// Team-grouped requests go to the team caches and callbacks, and all others go to the
	/// per-region cache. LeaderboardManager is asked to refresh its stats after every reply,
	/// whichever branch ran.
	/// </summary>
	private void UpdateLeaderboardsAggregate(LeaderboardAggregate[] aggregates, ServerStateObject serverStateObject)
	{		
		LeaderboardAggregateRequest aggregateRequest = ((LeaderboardAggregateRequest)serverStateObject.RequestData);	
	
		if(aggregateRequest == null)
		{
			Debug.LogError("Aggregate request is null from server request of [" + serverStateObject.RequestString + "].");
			DisableLoadingWheel();
		}
		else if(aggregateRequest.m_GroupOnTeam)
		{				
			// A reply matching the pending GetAllFactions call is cached as a whole list and
			// delivered.
			if(m_LastFactionsServerStateObject == serverStateObject)
			{				
				UpdateFactionLeaderboardAggregate(aggregates, aggregateRequest);
				SendFactionsResultsToCallback(aggregates, serverStateObject);
			}
			else if(m_LastSingleFactionsServerStateObject == serverStateObject)
			{
				// For the pending single-team call, only the first row is used. An empty or null
				// reply caches null for that team and delivers null.
				if(aggregates != null && aggregates.Length > 0)
				{
					UpdateSingleFactionLeaderboardAggregate(aggregates[0], aggregateRequest);
					SendSingleFactionsResultsToCallback(aggregates[0], serverStateObject);
				}
				else
				{
					UpdateSingleFactionLeaderboardAggregate(null, aggregateRequest);
					SendSingleFactionsResultsToCallback(null, serverStateObject);
					DisableLoadingWheel();
				}
			}
			else if(aggregates != null)
			{
				// Replies that match no pending slot are still cached. This covers the first three
				// calls from LoadAllFactionDataForRegion, whose slot was overwritten. More than
				// one row, or a request with no team id, is treated as a full team list. Exactly
				// one row for a named team goes to the single-team cache. For example, zero rows
				// with an empty team id store an empty list, while zero rows with a team id store
				// null for that team. The Send calls then log and skip, because the state object
				// does not match.
				if(aggregates.Length > 1 ||
				   aggregateRequest.m_TeamID == null || aggregateRequest.m_TeamID == string.Empty)
				{
					UpdateFactionLeaderboardAggregate(aggregates, aggregateRequest);
					SendFactionsResultsToCallback(aggregates, serverStateObject);
				}
				else if(aggregates.Length == 1)
				{
					UpdateSingleFactionLeaderboardAggregate(aggregates[0], aggregateRequest);
					SendSingleFactionsResultsToCallback(aggregates[0], serverStateObject);
				}
				else
				{
					UpdateSingleFactionLeaderboardAggregate(null, aggregateRequest);
					SendSingleFactionsResultsToCallback(null, serverStateObject);
					DisableLoadingWheel();
				}
			}
			else
			{
				// A null array with no matching slot is not cached at all.
				DisableLoadingWheel();
			}
		}
		else
		{
			// Non-team replies are never delivered to a callback here. They only fill
			// m_LeaderboardAggregateCache for the getter methods.
			UpdateStandardLeaderboardAggregate(aggregates, aggregateRequest);			
		}

		if (LeaderboardManager.Instance != null)
		{
			LeaderboardManager.Instance.UpdateStats();
		}
	}
	
	/// <summary>
	/// Walks the rows in server order and shifts ranks so that the Global row does not take up a
	/// place among the regions. For example, rows ranked 1, 2, 3, 4 with the third being Global
	/// become 1, 2, 0, 3. The Global row is set to 0, and each later row moves up by one for every
	/// Global row before it.
	/// </summary>
	public void UpdateStandardLeaderboardAggregate(LeaderboardAggregate[] aggregates, LeaderboardAggregateRequest aggregateRequest)
	{
		if(aggregates != null && aggregates.Length > 0)
		{
			int shiftIndex = 0;
			foreach(LeaderboardAggregate thisAggregate in aggregates)
			{					
				// The shift is applied before the Global test, so it affects only rows that come
				// after a Global row.
				thisAggregate.RankInt -= shiftIndex;
				if( thisAggregate.Region == ServerManager.RegionName.Global )
				{
					thisAggregate.RankInt = 0; //Reset earlier rankings so that only 1 result is 0
					shiftIndex++;
				}
				
				// Rows are changed in place before caching, so callers holding the original array
				// see the adjusted ranks.
				UpdateSingleLeaderboardAggregate(thisAggregate, aggregateRequest);	
			}						
		}
	}
	
	/// <summary>
	/// Stores one row under its own region and leaderboard and the request's aggregate type,
	/// creating any missing nested dictionaries along the way. A null row is ignored.
	/// </summary>
	public void UpdateSingleLeaderboardAggregate(LeaderboardAggregate aggregate, LeaderboardAggregateRequest aggregateRequest)
	{
		if(aggregate != null)
		{
			//Check to make sure the results are valid for this request
			if(aggregateRequest.m_SortOnSegment1 && aggregate.Region == ServerManager.RegionName.Global)
			{
				// A Global row from a region-sorted request is logged and not cached, so the
				// Global slot only takes rows from requests that were not region-sorted.
				Debug.LogWarning("Just got a global response from a call that should be region-sorted. This value = [" + aggregate.ScoreInt + "] for leaderboard [" + aggregate.m_Leaderboard + "].");
			    return; 
			}
			
			if(m_LeaderboardAggregateCache.ContainsKey(aggregate.Region))
			{
				Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate>> innerCache = m_LeaderboardAggregateCache[aggregate.Region];
				if(innerCache.ContainsKey(aggregate.m_Leaderboard))
				{
					Dictionary<ServerManager.AggregateType, LeaderboardAggregate> averageCache = innerCache[aggregate.m_Leaderboard];
					ServerManager.AggregateType type = aggregateRequest.m_AggregateType;
					if(averageCache.ContainsKey(type))
					{					
						Debug.LogWarning("!!! SERVER ERROR !!! Aggregate already exists! Current score = " + m_LeaderboardAggregateCache[aggregate.Region][aggregate.m_Leaderboard][type].ScoreFloat + " || New score = " + aggregate.ScoreFloat + ".");	
						//Keep the higher of the two scores
						if( m_LeaderboardAggregateCache[aggregate.Region][aggregate.m_Leaderboard][type].ScoreFloat < aggregate.ScoreFloat )
						{
							// For example, with 40.5 cached and 38 arriving, 40.5 stays. With 38
							// cached and 40.5 arriving, the new row replaces it.
							m_LeaderboardAggregateCache[aggregate.Region][aggregate.m_Leaderboard][type] = aggregate;
						}
					}
					else
					{		
						m_LeaderboardAggregateCache[aggregate.Region][aggregate.m_Leaderboard].Add(aggregateRequest.m_AggregateType, aggregate);	
					}
				}
				else
				{				
					m_LeaderboardAggregateCache[aggregate.Region].Add(aggregate.m_Leaderboard, new Dictionary<ServerManager.AggregateType, LeaderboardAggregate>());
					m_LeaderboardAggregateCache[aggregate.Region][aggregate.m_Leaderboard].Add(aggregateRequest.m_AggregateType, aggregate);
				}
			}
			else
			{
				m_LeaderboardAggregateCache.Add(aggregate.Region, new Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate>>());
				m_LeaderboardAggregateCache[aggregate.Region].Add(aggregate.m_Leaderboard, new Dictionary<ServerManager.AggregateType, LeaderboardAggregate>());
				m_LeaderboardAggregateCache[aggregate.Region][aggregate.m_Leaderboard].Add(aggregateRequest.m_AggregateType, aggregate);
			}
		}
	}
	
	/// <summary>
	/// Keys come entirely from the request, not from the rows, so a team list is stored under the
	/// region that was asked for. An existing array is replaced rather than merged, and null or
	/// empty arrays are stored as given.
	/// </summary>
	public void UpdateFactionLeaderboardAggregate(LeaderboardAggregate[] aggregates, LeaderboardAggregateRequest aggregateRequest)
	{		
		if(m_LeaderboardAggregateFactionsCache.ContainsKey(aggregateRequest.Region))
		{
			Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate[]>> innerCache = m_LeaderboardAggregateFactionsCache[aggregateRequest.Region];
			if(innerCache.ContainsKey(aggregateRequest.m_Leaderboard))
			{
				Dictionary<ServerManager.AggregateType, LeaderboardAggregate[]> averageCache = innerCache[aggregateRequest.m_Leaderboard];
				ServerManager.AggregateType type = aggregateRequest.m_AggregateType;
				if(averageCache.ContainsKey(type))
				{				
					averageCache[type] = aggregates;
				}
				else
				{				
					averageCache.Add(type, aggregates);
				}
			}
			else
			{				
				innerCache.Add(aggregateRequest.m_Leaderboard, new Dictionary<ServerManager.AggregateType, LeaderboardAggregate[]>());
				innerCache[aggregateRequest.m_Leaderboard].Add(aggregateRequest.m_AggregateType, aggregates);
			}
		}
		else
		{			
			m_LeaderboardAggregateFactionsCache.Add(aggregateRequest.Region, new Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, LeaderboardAggregate[]>>());
			m_LeaderboardAggregateFactionsCache[aggregateRequest.Region].Add(aggregateRequest.m_Leaderboard, new Dictionary<ServerManager.AggregateType, LeaderboardAggregate[]>());
			m_LeaderboardAggregateFactionsCache[aggregateRequest.Region][aggregateRequest.m_Leaderboard].Add(aggregateRequest.m_AggregateType, aggregates);
		}
	}
	
	/// <summary>
	/// Stores one team's row under the request's team id, overwriting any earlier value. Null is
	/// stored too, so a later GetSingleFaction for that team is a cache hit that delivers null. The
	/// indexer is used for the innermost level, so storing the same team again replaces the value
	/// instead of throwing.
	/// </summary>
	public void UpdateSingleFactionLeaderboardAggregate(LeaderboardAggregate aggregate, LeaderboardAggregateRequest aggregateRequest)
	{			
		if(m_SingleLeaderboardAggregateFactionsCache.ContainsKey(aggregateRequest.Region))
		{
			Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, Dictionary<string, LeaderboardAggregate>>> outerCache = m_SingleLeaderboardAggregateFactionsCache[aggregateRequest.Region];
			if(outerCache.ContainsKey(aggregateRequest.m_Leaderboard))
			{
				Dictionary<ServerManager.AggregateType, Dictionary<string, LeaderboardAggregate>> innerCache = outerCache[aggregateRequest.m_Leaderboard];
				if(innerCache.ContainsKey(aggregateRequest.m_AggregateType))
				{
					innerCache[aggregateRequest.m_AggregateType][aggregateRequest.m_TeamID] = aggregate;
				}
				else
				{
					innerCache.Add(aggregateRequest.m_AggregateType, new Dictionary<string, LeaderboardAggregate>());
					innerCache[aggregateRequest.m_AggregateType][aggregateRequest.m_TeamID] = aggregate;
				}
			}
			else
			{
				outerCache.Add(aggregateRequest.m_Leaderboard, new Dictionary<ServerManager.AggregateType, Dictionary<string, LeaderboardAggregate>>());
				outerCache[aggregateRequest.m_Leaderboard].Add(aggregateRequest.m_AggregateType, new Dictionary<string, LeaderboardAggregate>());
				outerCache[aggregateRequest.m_Leaderboard][aggregateRequest.m_AggregateType][aggregateRequest.m_TeamID] = aggregate;
			}
		}
		else
		{		
			m_SingleLeaderboardAggregateFactionsCache.Add(aggregateRequest.Region, new Dictionary<ServerManager.LeaderboardId, Dictionary<ServerManager.AggregateType, Dictionary<string, LeaderboardAggregate>>>());
			m_SingleLeaderboardAggregateFactionsCache[aggregateRequest.Region].Add(aggregateRequest.m_Leaderboard, new Dictionary<ServerManager.AggregateType, Dictionary<string, LeaderboardAggregate>>());
			m_SingleLeaderboardAggregateFactionsCache[aggregateRequest.Region][aggregateRequest.m_Leaderboard].Add(aggregateRequest.m_AggregateType, new Dictionary<string, LeaderboardAggregate>());
			m_SingleLeaderboardAggregateFactionsCache[aggregateRequest.Region][aggregateRequest.m_Leaderboard][aggregateRequest.m_AggregateType][aggregateRequest.m_TeamID] = aggregate;
		}
	}
		
	/// <summary>
	/// Turns a failed server call into an empty result and sends it through the normal handler. If
	/// the failed call matches a pending slot, the callback still fires with an empty result, the
	/// loading wheel is released, and the empty result is cached like any other. Other message
	/// types are not handled here.
	/// </summary>
	void OnServerResponseError(ServerStateObject serverStateObject, string response, string errorMessage)
	{
		if(serverStateObject.MessageType == ServerMessageType.LeaderboardAggregateGet)
		{
			Debug.LogWarning("Just got a dud response for aggregates, flagging this set with an error and passing on dummy data!");
			LeaderboardAggregate[] emptyArray = new LeaderboardAggregate[0];
			UpdateLeaderboardsAggregate(emptyArray, serverStateObject);
		}
		else if(serverStateObject.MessageType == ServerMessageType.LeaderboardGet)
		{
			Debug.LogWarning("Just got a dud response for leaderboard get, flagging this set with an error and passing on dummy data!");
			LeaderboardEntry[] emptyArray = new LeaderboardEntry[0];
			UpdateLeaderboards(emptyArray, serverStateObject);
		}
	}
	
	//This is the callback sent when we receive a response from the SERVER ONLY    
	private void UpdateLeaderboards(LeaderboardEntry[] entries, ServerStateObject serverStateObject)
	{
		// The flag is only set by GetResultsFromServer and GetSingleResultsFromServer. List
		// replies for requests sent before either of those ran since the last enable are dropped
		// here without caching.
		if(!m_HasCalledServerForNonAggregate)
		{
			Debug.LogWarning("Just got a Leaderboard response, but nothing has been requested yet - probably a slow response from the main menu. Ignoring this!");
			return;
		}

		// A matched list reply is cached under the request's region and leaderboard and then
		// delivered.
		if(serverStateObject == m_LastServerStateObject)
		{
			UpdateDictionary(entries, serverStateObject);
			SendResultsToCallback(entries, serverStateObject);
		}
		else if(serverStateObject == m_LastSingleServerStateObject)
		{
			// A matched own-entry reply uses only the first row, and an empty reply caches null.
			if(entries != null && entries.Length > 0)
			{
				UpdateSingleDictionary(entries[0], serverStateObject);
				SendSingleResultsToCallback(entries[0], serverStateObject);
			}
			else
			{
				UpdateSingleDictionary(null, serverStateObject);
				SendSingleResultsToCallback(null, serverStateObject);
			}
		}
		else if(entries != null)
		{
			// Unmatched replies are sorted by shape. More than one row, or a single row belonging
			// to someone other than the signed-in user, counts as a list. A single row for the
			// user counts as an own entry. For example, one row with another player's userID is
			// cached as a one-element list for its region. Zero rows cache nothing. Delivery is
			// then skipped with a log because no slot matches.
			if(entries.Length > 1 ||
			   (entries.Length == 1 && entries[0].userID != GameManager.Instance.UserID))
			{			
				UpdateDictionary(entries, serverStateObject);
				SendResultsToCallback(entries, serverStateObject);
			}
			else if(entries.Length == 1)
			{			
				UpdateSingleDictionary(entries[0], serverStateObject);
				SendSingleResultsToCallback(entries[0], serverStateObject);
			}	
			
			DisableLoadingWheel();
		}
		else
		{
			DisableLoadingWheel();
		}
	}
	
	/// <summary>
	/// Returns the cached ScoreFloat, or 0 when any level of the key is missing, so a missing value
	/// and a real zero look the same to callers.
	/// </summary>
	public float GetLeaderboardAggregateData(ServerManager.RegionName region, ServerManager.LeaderboardId leaderboard, ServerManager.AggregateType aggregateType)
	{
		if(m_LeaderboardAggregateCache.ContainsKey(region) && 
		   m_LeaderboardAggregateCache[region].ContainsKey(leaderboard) &&
		   m_LeaderboardAggregateCache[region][leaderboard].ContainsKey(aggregateType))
		{
			return m_LeaderboardAggregateCache[region][leaderboard][aggregateType].ScoreFloat;
		}
		else
		{
			return 0.0f;
		}
	}

	/// <summary>
	/// Returns the cached rank. When the key is missing, it returns the number of regions currently
	/// cached. For example, with Global and three regions cached, a missing region reports 4. With
	/// an empty cache this is 0, the same value the Global row gets from
	/// UpdateStandardLeaderboardAggregate.
	/// </summary>
	public int GetLeaderboardAggregateRank(ServerManager.RegionName thisRegion, ServerManager.LeaderboardId leaderboard, ServerManager.AggregateType aggregateType)
	{
		if(m_LeaderboardAggregateCache.ContainsKey(thisRegion) && 
		   m_LeaderboardAggregateCache[thisRegion].ContainsKey(leaderboard) &&
		   m_LeaderboardAggregateCache[thisRegion][leaderboard].ContainsKey(aggregateType))
		{
			return m_LeaderboardAggregateCache[thisRegion][leaderboard][aggregateType].RankInt;
		}
		else
		{					
			return m_LeaderboardAggregateCache.Keys.Count;
		}
	}

	/// <summary>
	/// Returns the first region in Constants.ALL_NON_GLOBAL_REGIONS whose cached rank is exactly 1,
	/// so list order decides ties. The extra cache checks stop a fallback value from
	/// GetLeaderboardAggregateRank from passing as rank 1, which would happen when exactly one
	/// region is cached and the tested one is missing.
	/// </summary>
	public ServerManager.RegionName GetHighestRankedRegion(ServerManager.LeaderboardId leaderboard, ServerManager.AggregateType aggregateType)
	{
		foreach(ServerManager.RegionName thisRegion in Constants.ALL_NON_GLOBAL_REGIONS)
		{
			if(thisRegion == ServerManager.RegionName.Global)
			{
				continue;
			}
			
			int testRank = GetLeaderboardAggregateRank(thisRegion, leaderboard, aggregateType);
			if(testRank == 1 &&
			   m_LeaderboardAggregateCache.ContainsKey(thisRegion) &&
			   m_LeaderboardAggregateCache[thisRegion].ContainsKey(leaderboard) &&
			   m_LeaderboardAggregateCache[thisRegion][leaderboard].ContainsKey(aggregateType))
			{
				return thisRegion;
			}
		}
		
		//All regions could potentially have no players (empty tournament)
		return ServerManager.RegionName.Global;
	}

	/// <summary>
	/// Passes null callbacks, so replies are only cached. Each call overwrites the team-list slot,
	/// which also replaces any pending GetAllFactions callback. Only the last of the four calls can
	/// match the slot, and the rest reach the unmatched branch of UpdateLeaderboardsAggregate.
	/// Combinations already cached are not requested again.
	/// </summary>
	public void LoadAllFactionDataForRegion(ServerManager.RegionName region)
	{
		//Call the four different queries to load all of the faction data!
		GetAllFactions(region, ServerManager.LeaderboardId.TotalKills, ServerManager.AggregateType.Sum, null);
		GetAllFactions(region, ServerManager.LeaderboardId.Saves, ServerManager.AggregateType.Sum, null);
		GetAllFactions(region, ServerManager.LeaderboardId.TotalKills, ServerManager.AggregateType.Average, null);
		GetAllFactions(region, ServerManager.LeaderboardId.Saves, ServerManager.AggregateType.Average, null);
	}

	/// <summary>
	/// Looks first in the full team list for the row ranked 1. If there is none, it falls back to
	/// single-team results and picks the highest ScoreInt, where ties keep whichever the dictionary
	/// enumerates first. Returns null when neither cache has a usable row.
	/// </summary>
	public LeaderboardAggregate GetHighestRankedFaction(ServerManager.RegionName region, ServerManager.LeaderboardId leaderboard, ServerManager.AggregateType aggregateType)
	{
		//Grab all faction results
		if(m_LeaderboardAggregateFactionsCache.ContainsKey(region) && 
		   m_LeaderboardAggregateFactionsCache[region].ContainsKey(leaderboard) &&
		   m_LeaderboardAggregateFactionsCache[region][leaderboard].ContainsKey(aggregateType))
		{
			LeaderboardAggregate[] factionResults = m_LeaderboardAggregateFactionsCache[region][leaderboard][aggregateType];
			
			//Get rank one from these results
			if(factionResults != null && factionResults.Length > 0)
			{
				foreach(LeaderboardAggregate thisResult in factionResults)
				{
					if(thisResult.RankInt == 1)
					{
						return thisResult;
					}
				}
			}
		}

		if(m_SingleLeaderboardAggregateFactionsCache.ContainsKey(region) && 
		m_SingleLeaderboardAggregateFactionsCache[region].ContainsKey(leaderboard) &&
		m_SingleLeaderboardAggregateFactionsCache[region][leaderboard].ContainsKey(aggregateType))
		{
			Dictionary<string, LeaderboardAggregate> leaderboardAggregateDictionaries = m_SingleLeaderboardAggregateFactionsCache[region][leaderboard][aggregateType];
			
			LeaderboardAggregate bestFaction = null;
			foreach(string thisKey in leaderboardAggregateDictionaries.Keys)
			{
				LeaderboardAggregate thisAggregate = leaderboardAggregateDictionaries[thisKey];
				// Cached single-team values can be null when the server returned nothing. They
				// are skipped here.
				if(thisAggregate != null && (bestFaction == null || (thisAggregate.ScoreInt > bestFaction.ScoreInt)))
				{
					bestFaction = thisAggregate;
				}
			}
			
			if(bestFaction != null)
			{
				return bestFaction;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the cached array as stored, which may be empty. Null means nothing is cached for
	/// that key, not that there are no teams.
	/// </summary>
	public LeaderboardAggregate[] GetAllFactionsData(ServerManager.RegionName region, ServerManager.LeaderboardId leaderboard, ServerManager.AggregateType aggregateType)
	{
		//Grab all faction results
		if(m_LeaderboardAggregateFactionsCache.ContainsKey(region) && 
			m_LeaderboardAggregateFactionsCache[region].ContainsKey(leaderboard) &&
			m_LeaderboardAggregateFactionsCache[region][leaderboard].ContainsKey(aggregateType))
		{
			LeaderboardAggregate[] factionResults = m_LeaderboardAggregateFactionsCache[region][leaderboard][aggregateType];
			return factionResults;
		}
		else
		{
			return null;
		}		
	}

	/// <summary>
	/// Records the request in the team-list slot and sets its state object to null before checking
	/// the cache. This lets a cache hit delivered with a null state object match. It also means any
	/// earlier in-flight reply no longer matches the slot.
	/// </summary>
	public void GetAllFactions(ServerManager.RegionName region, ServerManager.LeaderboardId leaderboard, ServerManager.AggregateType aggregateType, LeaderboardFactionsResponseDelegate callback)
	{
		m_LastFactionsCallback = callback;
		m_LastFactionsRegion = region;
		m_LastFactionsLeaderboardId = leaderboard;
		m_LastFactionsAggregateType = aggregateType;
		m_LastFactionsServerStateObject = null;
		
		if(m_LeaderboardAggregateFactionsCache.ContainsKey(region) && 
		   m_LeaderboardAggregateFactionsCache[region].ContainsKey(leaderboard) &&
		   m_LeaderboardAggregateFactionsCache[region][leaderboard].ContainsKey(aggregateType))
		{
			SendFactionsResultsToCallback(m_LeaderboardAggregateFactionsCache[region][leaderboard][aggregateType], null);
		}
		else
		{
			GetFactionsDataFromServer();
		}
	}

	/// <summary>
	/// Uses the request stored in the slot by GetAllFactions, so that method must run first. Global
	/// team lists are requested without region sorting, and every other region sorts on segment. Up
	/// to 25 rows are asked for.
	/// </summary>
	private void GetFactionsDataFromServer()
	{
		EnableLoadingWheel();
		
		bool sortOnSegment = true;
		// This tests the team-list region set above.
		if(m_LastFactionsRegion == ServerManager.RegionName.Global)
		{
			sortOnSegment = false;
		}
		
		m_LastFactionsServerStateObject = ServerManager.RetrieveLeaderboardAggregateAsync(new LeaderboardAggregateRequest
		                                                                                  (m_LastFactionsLeaderboardId, 
		                                                                                   string.Empty, 
		                                                                                   m_LastFactionsRegion, 
		                                                                                   m_LastFactionsAggregateType, 
		                                                                                   true, 
		                                                                                   true, 
		                                                                                   sortOnSegment, 
		                                                                                   false, 
		                                                                                   false, 
		                                                                                   25));
	}
		
	/// <summary>
	/// Delivers only when the state object matches the slot, and then resets the slot so a late
	/// duplicate is skipped. The wheel is hidden even when the callback is null, but the slot is
	/// only reset when a callback ran.
	/// </summary>
	private void SendFactionsResultsToCallback(LeaderboardAggregate[] aggregates, ServerStateObject serverStateObject)
	{		
		if(serverStateObject == m_LastFactionsServerStateObject)
		{
			DisableLoadingWheel();
			
			if(m_LastFactionsCallback != null)
			{
				m_LastFactionsCallback(aggregates, m_LastFactionsRegion, m_LastFactionsLeaderboardId, m_LastFactionsAggregateType);
				m_LastFactionsCallback = null;
				m_LastFactionsRegion = ServerManager.RegionName.Global;
				m_LastFactionsLeaderboardId = ServerManager.LeaderboardId.Max;
				m_LastFactionsServerStateObject = null;
				m_LastFactionsAggregateType = ServerManager.AggregateType.Sum;
			}
		}
		else
		{
			Debug.Log("Just got a response for leaderboard entries, but it is for an old callback which is no longer valid. Skipping...");
		}
	}
	
	/// <summary>
	/// Follows the same pattern as GetAllFactions, with the team name as the last cache key. A
	/// cached null counts as a hit and is delivered.
	/// </summary>
	public void GetSingleFaction(ServerManager.RegionName region, ServerManager.LeaderboardId leaderboard, ServerManager.AggregateType aggregateType, string factionName, SingleLeaderboardFactionResponseDelegate callback)
	{
		m_LastSingleFactionsCallback = callback;
		m_LastSingleFactionsRegion = region;
		m_LastSingleFactionsLeaderboardId = leaderboard;
		m_LastSingleFactionsAggregateType = aggregateType;
		m_LastSingleFactionsServerStateObject = null;
		m_LastSingleFactionName = factionName;
		
		if(m_SingleLeaderboardAggregateFactionsCache.ContainsKey(region) && 
		   m_SingleLeaderboardAggregateFactionsCache[region].ContainsKey(leaderboard) &&
		   m_SingleLeaderboardAggregateFactionsCache[region][leaderboard].ContainsKey(aggregateType) &&
			m_SingleLeaderboardAggregateFactionsCache[region][leaderboard][aggregateType].ContainsKey(factionName))				
		{
			SendSingleFactionsResultsToCallback(m_SingleLeaderboardAggregateFactionsCache[region][leaderboard][aggregateType][factionName], null);
		}
		else
		{
			GetSingleFactionDataFromServer();
		}
	}
	
	/// <summary>
	/// Unlike the team-list request, this one is always region-sorted, even for Global, and passes
	/// the team name as the second argument.
	/// </summary>
	private void GetSingleFactionDataFromServer()
	{
		EnableLoadingWheel();
		
		bool sortOnSegment = true;
		
		m_LastSingleFactionsServerStateObject = ServerManager.RetrieveLeaderboardAggregateAsync(new LeaderboardAggregateRequest
		                                                                                        (m_LastSingleFactionsLeaderboardId, 
		                                                                                         m_LastSingleFactionName, 
		                                                                                         m_LastSingleFactionsRegion, 
		                                                                                         m_LastSingleFactionsAggregateType, 
		                                                                                         true, 
		                                                                                         true, 
		                                                                                         sortOnSegment, 
		                                                                                         false, 
		                                                                                         false, 
		                                                                                         25));
	}
	
	/// <summary>
	/// Mirrors SendFactionsResultsToCallback and also hands back the team name. After delivery the
	/// name is cleared to an empty string.
	/// </summary>
	private void SendSingleFactionsResultsToCallback(LeaderboardAggregate aggregate, ServerStateObject serverStateObject)
	{		
		if(serverStateObject == m_LastSingleFactionsServerStateObject)
		{
			DisableLoadingWheel();
			
			if(m_LastSingleFactionsCallback != null)
			{
				m_LastSingleFactionsCallback(aggregate, m_LastSingleFactionsRegion, m_LastSingleFactionsLeaderboardId, m_LastSingleFactionsAggregateType, m_LastSingleFactionName);
				m_LastSingleFactionsCallback = null;
				m_LastSingleFactionsRegion = ServerManager.RegionName.Global;
				m_LastSingleFactionsLeaderboardId = ServerManager.LeaderboardId.Max;
				m_LastSingleFactionsServerStateObject = null;
				m_LastSingleFactionsAggregateType = ServerManager.AggregateType.Sum;
				m_LastSingleFactionName = string.Empty;
			}
		}
		else
		{
			Debug.Log("Just got a response for leaderboard entries, but it is for an old callback which is no longer valid. Skipping...");
		}
	}

	/// <summary>
	/// Maps the game's leaderboard enum to the Google Play id, which keys the cache. The pending
	/// slot is set before the cache check, so a cache hit passes the id test in
	/// SendSingleResultsToGoogleGamesCallback.
	/// </summary>
	public void GetSingleGooglePlayLeaderboard(ServerManager.LeaderboardId a_LeaderboardId, GooglePlayBinding.TimeSpan a_TimeSpan, GooglePlayBinding.LeaderboardCollection a_Collection, SingleLeaderboardResponseDelegate a_Callback)
	{
		string l_LeaderboardId = GooglePlayHelper.GetGooglePlayLeaderboardId(a_LeaderboardId);

		m_LastGoogleGamesSingleCallback = a_Callback;
		m_LastGooglePlaySingleLeaderboardRequested = a_LeaderboardId;

		if(m_GoogleGamesSingleLeaderboardListCache.ContainsKey(l_LeaderboardId))
		{
			LeaderboardEntry l_CachedLeaderboardEntry = m_GoogleGamesSingleLeaderboardListCache[l_LeaderboardId];
			SendSingleResultsToGoogleGamesCallback(l_CachedLeaderboardEntry, a_LeaderboardId);
		}
		else
		{
			GetSingleGooglePlayLeaderboardFromServer(l_LeaderboardId, a_TimeSpan, a_Collection);
		}
	}

	private void GetSingleGooglePlayLeaderboardFromServer(string a_LeaderboardID, GooglePlayBinding.TimeSpan a_TimeSpan, GooglePlayBinding.LeaderboardCollection a_Collection)
	{
		// This asks for player-centred scores with a count of 1. The response handler keeps only
		// the first row as the single result.
		GooglePlayBinding.DoLoadPlayerCenteredScores(a_LeaderboardID, a_TimeSpan, a_Collection, 1, true);
	}

	/// <summary>
	/// Staleness is judged only by leaderboard id. A late reply for the same leaderboard as a newer
	/// request is therefore delivered to the newer callback. After delivery the id is set to Max,
	/// so a second reply is logged and skipped.
	/// </summary>
	private void SendSingleResultsToGoogleGamesCallback(LeaderboardEntry a_LeaderboardEntry, ServerManager.LeaderboardId a_LeaderboardId)
	{
		if( a_LeaderboardId == m_LastGooglePlaySingleLeaderboardRequested)
		{
			DisableLoadingWheel();
			if( m_LastGoogleGamesSingleCallback != null)
			{
				m_LastGoogleGamesSingleCallback(a_LeaderboardEntry, a_LeaderboardId);
				m_LastGoogleGamesSingleCallback = null;
				m_LastGooglePlaySingleLeaderboardRequested = ServerManager.LeaderboardId.Max;
			}
			else
			{
				Debug.LogWarning("GG - Trying to send results to last single callback but it is null!");
			}
		}
		else
		{
			Debug.LogWarning("GG - Just got a response for leaderboard entry single, but it is for an old callback which is no longer valid. Skipping");
		}
	}

	/// <summary>
	/// List counterpart of GetSingleGooglePlayLeaderboard. The slot is set before the cache check
	/// for the same reason.
	/// </summary>
	public void GetGooglePlayLeaderboards(ServerManager.LeaderboardId a_LeaderboardId, GooglePlayBinding.TimeSpan a_TimeSpan, GooglePlayBinding.LeaderboardCollection a_Collection, LeaderboardResponseDelegate a_Callback)
	{
		string l_LeaderboardId = GooglePlayHelper.GetGooglePlayLeaderboardId(a_LeaderboardId);
		
		m_LastGoogleGamesCallback = a_Callback;
		m_LastGooglePlayLeaderboardRequested = a_LeaderboardId;
		
		if(m_GoogleGamesLeaderboardListCache.ContainsKey(l_LeaderboardId))
		{
			LeaderboardEntry[] l_CachedLeaderboardEntries = m_GoogleGamesLeaderboardListCache[l_LeaderboardId];
			SendResultsToGoogleGamesCallback(l_CachedLeaderboardEntries, a_LeaderboardId);
		}
		else
		{
			GetGooglePlayLeaderboardsFromServer(l_LeaderboardId, a_TimeSpan, a_Collection);
		}
	}

	private void GetGooglePlayLeaderboardsFromServer(string a_LeaderboardID, GooglePlayBinding.TimeSpan a_TimeSpan, GooglePlayBinding.LeaderboardCollection a_Collection)
	{
		// Asks for the top 25 scores. The reply comes back through
		// OnGooglePlayLeaderboardResponse, not through a return value.
		GooglePlayBinding.DoLoadTopScores(a_LeaderboardID, a_TimeSpan, a_Collection, 25, true);
	}

	/// <summary>
	/// Always reports Global as the region, because these Google Play lists are not split by region
	/// here.
	/// </summary>
	private void SendResultsToGoogleGamesCallback(LeaderboardEntry[] a_Entries, ServerManager.LeaderboardId a_LeaderboardId)
	{
		if( a_LeaderboardId == m_LastGooglePlayLeaderboardRequested)
		{
			DisableLoadingWheel();
			if( m_LastGoogleGamesCallback != null)
			{
				m_LastGoogleGamesCallback(a_Entries, ServerManager.RegionName.Global, a_LeaderboardId);
				m_LastGoogleGamesCallback = null;
				m_LastGooglePlayLeaderboardRequested = ServerManager.LeaderboardId.Max;
			}
			else
			{
					Debug.LogWarning("GG - Trying to send results to last callback but it is null!");
			}
		}
		else
		{
			Debug.LogWarning("GG - Just got a response for leaderboard entries, but it is for an old callback which is no longer valid. Skipping");
		}
	}

	/// <summary>
	/// Handles every Google Play score load, whichever method started it. The leaderboard is taken
	/// from the first element of a_Leaderboards. The scores are converted into LeaderboardEntry
	/// rows, and the reply is then classed as a list or a single entry.
	/// </summary>
	private void OnGooglePlayLeaderboardResponse(int a_StatusCode, List<Leaderboard> a_Leaderboards, List<LeaderboardScore> a_Scores, int a_ScoreIndex)
	{
		Leaderboard l_Leaderboard = a_Leaderboards[0];
		ServerManager.LeaderboardId l_LeaderboardId = GooglePlayHelper.GetLeaderboardIdFromGooglePlayLeaderboard(l_Leaderboard.GetLeaderboardId());

		// One entry per score, in the order Google Play returned them. Each copies the display
		// name, player id, raw score as a double, rank cast to int, and the game's leaderboard
		// enum.
		LeaderboardEntry[] l_Entries = new LeaderboardEntry[a_Scores.Count];
		
		for(int i = 0; i < a_Scores.Count; i++)
		{
			LeaderboardEntry l_Entry = new LeaderboardEntry();
			LeaderboardScore l_Score = a_Scores[i];

			l_Entry.userName = l_Score.GetScoreHolderDisplayName();
			l_Entry.userID = l_Score.GetScoreHolder().GetPlayerId();
			l_Entry.ScoreDouble = l_Score.GetRawScore();
			l_Entry.rank = (int)l_Score.GetRank();
			l_Entry.leaderboard = l_LeaderboardId;

			l_Entries[i] = l_Entry;		
		}
		
		// A pending list request for this leaderboard wins over a pending single request for the
		// same one. For example, with both pending for Saves, the reply is treated as the list.
		// With neither pending, a one-row reply is treated as single.
		bool isSingleRequest = false;
		
		if(m_LastGoogleGamesCallback != null && m_LastGooglePlayLeaderboardRequested == l_LeaderboardId)
		{
			isSingleRequest = false;
		}
		else if(m_LastGoogleGamesSingleCallback != null && m_LastGooglePlaySingleLeaderboardRequested == l_LeaderboardId)
		{
			isSingleRequest = true;
		}
		else if(l_Entries != null && l_Entries.Length == 1)
		{
			isSingleRequest = true;
		}
		else
		{
			isSingleRequest = false;
		}

		if(isSingleRequest)
		{
			LeaderboardEntry l_Entry = null;

			// An empty single reply is not cached and delivers null.
			if(l_Entries != null && l_Entries.Length > 0)
			{
				l_Entry = l_Entries[0];
				
				if(l_Entries.Length > 1)
				{
					Debug.LogWarning("GG - Got more than one response for a single leaderboard request...");
				}

				// Cached under the Google Play string id so GetSingleGooglePlayLeaderboard can
				// find it.
				m_GoogleGamesSingleLeaderboardListCache[l_Leaderboard.GetLeaderboardId()] = l_Entry;
			}
			
			SendSingleResultsToGoogleGamesCallback(l_Entry, l_LeaderboardId);	
		}
		else
		{			
			// Lists are cached even when empty, so the next request for that leaderboard is served
			// from the cache.
			m_GoogleGamesLeaderboardListCache[l_Leaderboard.GetLeaderboardId()] = l_Entries;
			SendResultsToGoogleGamesCallback(l_Entries, l_LeaderboardId);
		}
	}
	
	/// <summary>
	/// Checks the cache by region, then by leaderboard, and a miss at either level fetches from the
	/// server. The slot fields are set first with a null state object, so cached delivery matches
	/// and any earlier in-flight request becomes stale.
	/// </summary>
	public void GetLeaderboards(ServerManager.RegionName region, ServerManager.LeaderboardId leaderboardId, LeaderboardResponseDelegate callback)
	{
		m_LastLeaderboardId = leaderboardId;
		m_LastRegion = region;
		m_LastCallback = callback;
		m_LastServerStateObject = null;

		if(m_LeaderboardListCache.ContainsKey(region))
		{
			Dictionary<ServerManager.LeaderboardId, LeaderboardEntry[]> idDictionary = m_LeaderboardListCache[region];
			if(idDictionary.ContainsKey(leaderboardId))
			{
				Debug.Log("Region OK, LeaderboardId OK - Returning cached results!");
				SendResultsToCallback(idDictionary[leaderboardId], null);
			}
			else
			{
				Debug.Log("Region OK, LeaderboardId Empty - Getting leaderboard entries from server to cache [" + region.ToString() + "], [" + leaderboardId.ToString() + "].");
				GetResultsFromServer();
			}		
		}
		else
		{
			Debug.Log("Region Empty -  Getting leaderboard entries from server to cache [" + region.ToString() + "], [" + leaderboardId.ToString() + "].");
			GetResultsFromServer();
		}
	}
		
	/// <summary>
	/// Sets the flag before sending so UpdateLeaderboards accepts the reply. Asks for 25 scores for
	/// the slot's leaderboard and region, with teams.
	/// </summary>
	private void GetResultsFromServer()
	{		
		EnableLoadingWheel();
		
		m_HasCalledServerForNonAggregate = true;
		m_LastServerStateObject = ServerManager.RetrieveAllScoresByRegionWithTeamsAsync(m_LastLeaderboardId, 25, m_LastRegion);
	}
	
	/// <summary>
	/// Prefers the region and leaderboard from the request carried on the state object, and falls
	/// back to the pending slot when there is none. This keeps unmatched replies under their own
	/// key even after the slot has moved on. Only the first requested leaderboard is used as the
	/// key, and an existing array is overwritten.
	/// </summary>
	private void UpdateDictionary(LeaderboardEntry[] entries, ServerStateObject sso)
	{		
		LeaderboardRetrievalRequest lrr = null;
		if(sso != null)
		{
			lrr = (LeaderboardRetrievalRequest)sso.m_ServerRequestData.m_RequestData;
		}
		
		ServerManager.RegionName region = m_LastRegion;
		ServerManager.LeaderboardId leaderboardId = m_LastLeaderboardId;
		
		if(lrr != null)
		{
			region = lrr.Region;
			
			if(lrr.m_Leaderboards != null && lrr.m_Leaderboards.Length > 0)
			{
				leaderboardId = lrr.m_Leaderboards[0];
			}
		}
		
		if(!m_LeaderboardListCache.ContainsKey(region))
		{
			m_LeaderboardListCache.Add(region, new Dictionary<ServerManager.LeaderboardId, LeaderboardEntry[]>());
		}
		Dictionary<ServerManager.LeaderboardId, LeaderboardEntry[]> innerDictionary = m_LeaderboardListCache[region];
		innerDictionary[leaderboardId] = entries;
	}
	
	//This is the callback sent when we know we are already retrieving results and we want to dish out the result to the callback
	private void SendResultsToCallback(LeaderboardEntry[] entries, ServerStateObject serverStateObject)
	{
		// Cache hits get through because null matches null. Server replies must be the exact
		// object returned by the latest request.
		if(serverStateObject == m_LastServerStateObject)
		{
			DisableLoadingWheel();
			
			if( m_LastCallback != null)
			{
				// The callback runs before the slot is reset, with the region and leaderboard
				// recorded at request time.
				m_LastCallback(entries, m_LastRegion, m_LastLeaderboardId);
				m_LastCallback = null;
				m_LastRegion = ServerManager.RegionName.Global;
				m_LastLeaderboardId = ServerManager.LeaderboardId.Max;
				m_LastServerStateObject = null;
			}
			else
			{
				Debug.LogWarning("Trying to send results to last callback but it is null!");
			}
		}
		else
		{
			Debug.LogWarning("Just got a response for leaderboard entries, but it is for an old callback which is no longer valid. Skipping");
		}			
	}
	
	/// <summary>
	/// Keyed only by leaderboard, so the same cached entry serves every region.
	/// </summary>
	public void GetSingleLeaderboard(ServerManager.LeaderboardId leaderboardId, SingleLeaderboardResponseDelegate callback)
	{
		m_LastSingleLeaderboardId = leaderboardId;
		m_LastSingleCallback = callback;
		m_LastSingleServerStateObject = null;
		
		if(m_SingleLeaderboardListCache.ContainsKey(leaderboardId))
		{
			Debug.Log("LeaderboardId OK - Returning single cached result!");
			SendSingleResultsToCallback(m_SingleLeaderboardListCache[leaderboardId], null);
		}
		else
		{
			Debug.Log("LeaderboardId Empty - Getting single leaderboard entry from server to cache [" + leaderboardId.ToString() + "].");
			GetSingleResultsFromServer();
		}
	}
		
	/// <summary>
	/// Sets the same flag as the list request, so UpdateLeaderboards accepts the reply.
	/// </summary>
	private void GetSingleResultsFromServer()
	{
		EnableLoadingWheel();
		
		m_HasCalledServerForNonAggregate = true;

		m_LastSingleServerStateObject = ServerManager.RetrieveMyScoresAsync(m_LastSingleLeaderboardId);
	}
	
	/// <summary>
	/// Chooses the key the same way as UpdateDictionary but without a region. Null entries are
	/// stored, and later lookups treat them as hits.
	/// </summary>
	private void UpdateSingleDictionary(LeaderboardEntry entry, ServerStateObject sso)
	{		
		LeaderboardRetrievalRequest lrr = null;
		if(sso != null)
		{
			lrr = (LeaderboardRetrievalRequest)sso.m_ServerRequestData.m_RequestData;
		}
		
		ServerManager.LeaderboardId leaderboardId = m_LastSingleLeaderboardId;
		
		if(lrr != null)
		{					
			if(lrr.m_Leaderboards != null && lrr.m_Leaderboards.Length > 0)
			{
				leaderboardId = lrr.m_Leaderboards[0];
			}
		}
			
		m_SingleLeaderboardListCache[leaderboardId] = entry;
	}
	
	//This is the callback sent when we know we are already retrieving results and we want to dish out the result to the callback
	private void SendSingleResultsToCallback(LeaderboardEntry entry, ServerStateObject serverStateObject)
	{		
		// Same matching rule as SendResultsToCallback: null matches null for cache hits, and
		// otherwise the reply must carry the latest state object.
		if(serverStateObject == m_LastSingleServerStateObject)
		{
			DisableLoadingWheel();
			
			if( m_LastSingleCallback != null)
			{
				m_LastSingleCallback(entry, m_LastSingleLeaderboardId);
				m_LastSingleCallback = null;
				m_LastSingleLeaderboardId = ServerManager.LeaderboardId.Max;
				m_LastSingleServerStateObject = null;
			}
			else
			{
				Debug.LogWarning("Trying to send results to last single callback but it is null!");
			}
		}
		else
		{
			Debug.LogWarning("Just got a response for leaderboard entry single, but it is for an old callback which is no longer valid. Skipping");
		}
	}
	
	public void EnableLoadingWheel()
	{
		m_LoadingWheel.SetActive(true);
	}
	
	/// <summary>
	/// All request kinds share one wheel, so the first delivery or error to finish hides it even if
	/// other requests are still waiting.
	/// </summary>
	public void DisableLoadingWheel()
	{
		m_LoadingWheel.SetActive(false);
	}
	
	//This is the delegate called when each ServerStateObject finishes downloading all results and in turn calls the original callback
	public delegate void LeaderboardFactionsResponseDelegate(LeaderboardAggregate[] leaderboards, ServerManager.RegionName region, ServerManager.LeaderboardId leaderboardId, ServerManager.AggregateType aggregateType);	
	/// <summary>
	/// Used for both server lists and Google Play lists. Google Play deliveries always pass Global
	/// as the region.
	/// </summary>
	public delegate void LeaderboardResponseDelegate(LeaderboardEntry[] leaderboards, ServerManager.RegionName region, ServerManager.LeaderboardId leaderboardId);
	/// <summary>
	/// factionName is the team id sent with the request and used as the innermost cache key. The
	/// aggregate may be null when nothing was found.
	/// </summary>
	public delegate void SingleLeaderboardFactionResponseDelegate(LeaderboardAggregate aggregate, ServerManager.RegionName region, ServerManager.LeaderboardId leaderboardId, ServerManager.AggregateType aggregateType, string factionName);
	/// <summary>
	/// The entry may be null when the server or Google Play returned no row for the player.
	/// </summary>
	public delegate void SingleLeaderboardResponseDelegate(LeaderboardEntry leaderboard, ServerManager.LeaderboardId leaderboardId);
}
