using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The one persistent manager of the game: it holds the player's account (user ID, name, region and
/// faction), starts the server client, drains the ServerResponseQueue on the main thread and hands
/// every reply to the delegates the menus subscribe to. It also keeps the model purchase flags, the
/// build flags and the pause and fullscreen state.
/// </summary>
public class GameManager : MonoBehaviour
{
	#region Delegates

	public delegate void ServerResponseHandler( ServerStateObject serverStateObject, string response );
	public delegate void ServerResponseErrorHandler( ServerStateObject serverStateObject, string response, string errorMessage );
	public delegate void UpdateLeaderboardsHandler( LeaderboardEntry[] entries, ServerStateObject serverStateObject );
	public delegate void UpdateLeaderboardsAggregateHandler( LeaderboardAggregate[] aggregates, ServerStateObject serverStateObject );
	public delegate void PlayerDetailsUpdatedHandler( Util.PlayerDetails playerDetails );
	public delegate void PlayerRankResponseHandler( int rank, ServerManager.LeaderboardId leaderboardID );
	public delegate void FactionRankResponseHandler( int rank, ServerManager.LeaderboardId leaderboardID, ServerManager.AggregateType aggregateType );
	public delegate void ApplicationMessagesUpdatedHandler( ApplicationMessages previousMessages, ApplicationMessages newMessages );

	/// <summary>
	/// Raised with every successful server reply, whatever its message type.
	/// </summary>
	public ServerResponseHandler ServerResponseDelegate;

	/// <summary>
	/// Raised with every failed request: an error reply, or no reply at all (the response is then empty).
	/// </summary>
	public ServerResponseErrorHandler ServerResponseErrorDelegate;

	/// <summary>
	/// Raised with the parsed rows of every leaderboard reply (L2 and L6). The rows are null when the
	/// reply could not be parsed.
	/// </summary>
	public UpdateLeaderboardsHandler UpdateLeaderboardsDelegate;

	/// <summary>
	/// Raised with the parsed rows of every aggregate reply (L5), null when it could not be parsed.
	/// </summary>
	public UpdateLeaderboardsAggregateHandler UpdateLeaderboardsAggregateDelegate;

	public PlayerDetailsUpdatedHandler PlayerDetailsUpdatedDelegate;
	public PlayerRankResponseHandler PlayerRankResponseDelegate;
	public FactionRankResponseHandler FactionRankResponseDelegate;

	/// <summary>
	/// Raised with the messages held before and the messages just received.
	/// </summary>
	public ApplicationMessagesUpdatedHandler ApplicationMessagesUpdatedDelegate;

	#endregion

	#region Fields

	private static GameManager m_Instance = null;

	/// <summary>
	/// Set when the application quits, so the managers that unsubscribe while shutting down find no
	/// instance instead of creating a new one.
	/// </summary>
	private static bool m_ApplicationIsQuitting = false;

	/// <summary>
	/// True while the player is in the game itself, false while a menu (pause, weapon select) is up.
	/// </summary>
	private static bool m_IsStateInGame = false;

	// Build flags, off unless set on the object.
	public bool m_IsDemoBuild = false;
	public bool m_WebplayerIsFacebookBuild = false;

	/// <summary>
	/// Only set in Facebook web player builds.
	/// </summary>
	public FacebookFriendsManager m_FacebookManager = null;

	/// <summary>
	/// False until the billing service says it is supported.
	/// </summary>
	public bool m_BillingSupportedAndroid = false;

	public Util.PlayerDetails m_PlayerDetails = null;

	/// <summary>
	/// Null until the ChallengeManager has loaded the challenges.
	/// </summary>
	public List<Challenge> m_AllChallenges = null;

	/// <summary>
	/// The last messages received from the server, replayed by the news ticker when it is enabled.
	/// </summary>
	public ApplicationMessages m_PreviousApplicationMessages = null;

	private string m_UserID = string.Empty;
	private string m_DeviceID = string.Empty;
	private string m_UserName = string.Empty;
	private ServerManager.RegionName m_Region = ServerManager.RegionName.NoValue;
	private bool m_IsNewPlayer = false;
	private bool m_HasUpgradedToSecurePlayerPrefs = false;

	private bool m_IsInFaction = false;
	private string m_FactionName = string.Empty;
	private string m_FactionPasscode = string.Empty;

	private bool m_HasPurchasedBikiniGirl = false;
	private bool m_HasPurchasedCheerleader = false;
	private bool m_IsUsingBikiniGirl = false;
	private bool m_IsUsingCheerleader = false;

	private bool m_IsGamePaused = false;
	private bool m_MustShowRegionPopup = false;

	// Requests sent by this manager, recognised again by their state objects when the replies come in.
	private List<Util.PlayerRankRequest> m_PlayerRankRequests = new List<Util.PlayerRankRequest>();
	private List<Util.FactionRankRequest> m_FactionRankRequests = new List<Util.FactionRankRequest>();
	private ServerStateObject m_ScoreSubmission = null;

	/// <summary>
	/// True from a change of name or region until the server holds the new details, so that replies
	/// about the old details do not overwrite them.
	/// </summary>
	private bool m_UserDetailsPending = false;

	#endregion

	#region Properties

	/// <summary>
	/// Finds the GameManager in the scene, or creates one on its own persistent object. Null once the
	/// application is quitting.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if ( m_ApplicationIsQuitting )
			{
				return null;
			}

			if ( m_Instance == null )
			{
				m_Instance = (GameManager)FindObjectOfType( typeof( GameManager ) );

				if ( m_Instance == null )
				{
					GameObject singletonObject = new GameObject( "GameManager" );
					m_Instance = singletonObject.AddComponent<GameManager>();
				}
			}

			return m_Instance;
		}
	}

	public string UserID
	{
		get { return m_UserID; }
	}

	public string UserName
	{
		get { return m_UserName; }
	}

	/// <summary>
	/// ServerManager.RegionName.NoValue until the player has chosen a region.
	/// </summary>
	public ServerManager.RegionName Region
	{
		get { return m_Region; }
	}

	/// <summary>
	/// True while no account exists for this player. It stays true until the server confirms the new
	/// account, so a failed attempt is repeated with the details saved on the device.
	/// </summary>
	public bool IsNewPlayer
	{
		get { return m_IsNewPlayer; }
		set { m_IsNewPlayer = value; }
	}

	/// <summary>
	/// True when none of this player's account keys are left in plain PlayerPrefs; the account is then
	/// saved through SecurePlayerPrefs.
	/// </summary>
	public bool HasUpgradedToSecurePlayerPrefs
	{
		get { return m_HasUpgradedToSecurePlayerPrefs; }
	}

	public bool IsInFaction
	{
		get { return m_IsInFaction; }
	}

	public string FactionName
	{
		get { return m_FactionName; }
	}

	public string FactionPasscode
	{
		get { return m_FactionPasscode; }
	}

	public bool HasPurchasedBikiniGirl
	{
		get { return m_HasPurchasedBikiniGirl; }
		set
		{
			m_HasPurchasedBikiniGirl = value;
			SecurePlayerPrefs.SetInt( Constants.PLAYER_PREFS_BIKINI_PURCHASED, value ? 1 : 0 );
		}
	}

	public bool HasPurchasedCheerleader
	{
		get { return m_HasPurchasedCheerleader; }
		set
		{
			m_HasPurchasedCheerleader = value;
			SecurePlayerPrefs.SetInt( Constants.PLAYER_PREFS_CHEERLEADER_PURCHASED, value ? 1 : 0 );
		}
	}

	/// <summary>
	/// At most one girl model is in use: switching this one on switches the cheerleader off.
	/// </summary>
	public bool IsUsingBikiniGirl
	{
		get { return m_IsUsingBikiniGirl; }
		set
		{
			m_IsUsingBikiniGirl = value;
			SecurePlayerPrefs.SetInt( Constants.PLAYER_PREFS_BIKINI_ACTIVATED, value ? 1 : 0 );

			if ( value && m_IsUsingCheerleader )
			{
				IsUsingCheerleader = false;
			}
		}
	}

	public bool IsUsingCheerleader
	{
		get { return m_IsUsingCheerleader; }
		set
		{
			m_IsUsingCheerleader = value;
			SecurePlayerPrefs.SetInt( Constants.PLAYER_PREFS_CHEERLEADER_ACTIVATED, value ? 1 : 0 );

			if ( value && m_IsUsingBikiniGirl )
			{
				IsUsingBikiniGirl = false;
			}
		}
	}

	#endregion

	#region Unity

	void Awake()
	{
		// A second manager (for example one placed in a scene loaded later) removes itself, so the
		// first one stays the only instance.
		if ( m_Instance != null && m_Instance != this )
		{
			Destroy( this.gameObject );
			return;
		}

		m_Instance = this;
		// A manager made after a quit belongs to a new run of the game.
		m_ApplicationIsQuitting = false;
		DontDestroyOnLoad( this.gameObject );

		LoadModelFlags();
		LoadAccount();
	}

	void Start()
	{
		CheckForBillingSupportedAndroid();

		// On Android the asset bundles come from the expansion file, with the progress screen on the
		// first launch.
		if ( Application.platform == RuntimePlatform.Android && jalvibexAssetBundleManager.m_Instance != null )
		{
			jalvibexAssetBundleManager.m_Instance.LoadAndroidAssets( jalvibexAssetBundleManager.m_Instance.AssetBundleLoadingComplete );
		}

		// A returning player is logged in now; a new player is created by the menus once a name has
		// been entered.
		if ( !m_IsNewPlayer )
		{
			ServerManager.LoginUserAsync( m_UserID, m_UserName, m_DeviceID );
		}

		// A Facebook build's scene gives the manager its Facebook friends manager: the player and the
		// friends are read through the Facebook bridge.
		if ( m_FacebookManager != null )
		{
			m_FacebookManager.StartInitialisingFacebookFriends( OnFacebookUserLoaded );
		}
	}

	private void OnFacebookUserLoaded( string facebookID )
	{
		Debug.Log( "Facebook player [" + facebookID + "] loaded." );
	}

	void Update()
	{
		ProcessServerResponses();

		if ( m_MustShowRegionPopup )
		{
			scrPopupDialog popupDialog = (scrPopupDialog)FindObjectOfType( typeof( scrPopupDialog ) );

			if ( popupDialog != null )
			{
				m_MustShowRegionPopup = false;
				popupDialog.ShowRegionUpdatePopup();
			}
		}
	}

	void OnApplicationQuit()
	{
		m_ApplicationIsQuitting = true;
	}

	void OnDestroy()
	{
		if ( m_Instance == this )
		{
			m_Instance = null;
		}
	}

	#endregion

	#region Account

	/// <summary>
	/// The user ID is kept from the last login. The first time, it is made from the platform's prefix
	/// and the device ID.
	/// </summary>
	private string GetUserIDForThisDevice()
	{
		if ( PlayerPrefs.HasKey( Constants.PLAYER_PREFS_LAST_LOGIN_USER_ID ) &&
		     PlayerPrefs.GetString( Constants.PLAYER_PREFS_LAST_LOGIN_USER_ID ).Trim().Length > 0 )
		{
			return PlayerPrefs.GetString( Constants.PLAYER_PREFS_LAST_LOGIN_USER_ID );
		}

		string prefix;

		if ( m_IsDemoBuild )
		{
			prefix = Constants.DEMO_USER_ID_PREFIX;
		}
		else if ( Application.isEditor )
		{
			prefix = Constants.UNITY_EDITOR_USER_ID_PREFIX;
		}
		else if ( Application.platform == RuntimePlatform.Android )
		{
			prefix = Constants.ANDROID_USER_ID_PREFIX;
		}
		else if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			prefix = Constants.IOS_MAC_ADDRESS_USER_ID_PREFIX;
		}
		else
		{
			prefix = Constants.UNITY_EDITOR_USER_ID_PREFIX;
		}

		return prefix + m_DeviceID;
	}

	/// <summary>
	/// Reads the account stored on this device. With no stored name and region the player is new.
	/// </summary>
	private void LoadAccount()
	{
		m_DeviceID = SystemInfo.deviceUniqueIdentifier;
		m_UserID = GetUserIDForThisDevice();
		PlayerPrefs.SetString( Constants.PLAYER_PREFS_LAST_LOGIN_USER_ID, m_UserID );

		// The header must exist before anything is sent, and the local keys are named after the user.
		ServerManager.InitialiseServerManager( m_UserID, m_DeviceID );

		m_HasUpgradedToSecurePlayerPrefs = ServerManager.HasUpgradedAccountToSecure();

		m_PlayerDetails = new Util.PlayerDetails( m_UserID, m_DeviceID );

		if ( ServerManager.DetailsSavedOffline() )
		{
			m_IsNewPlayer = false;
			m_UserName = ServerManager.GetLocallyStoredUsername();
			m_Region = ServerManager.GetLocallyStoredRegion();

			m_PlayerDetails.m_UserName = m_UserName;
			m_PlayerDetails.SetSegment1OfflineData( ServerManager.GetStringFromRegionName( m_Region ) );

			// The scores saved last time are shown until the server answers.
			foreach ( LeaderboardEntry entry in ServerManager.GetScoresLocally() )
			{
				m_PlayerDetails.UpdateLeaderboard( entry, false );
			}

			TeamResponse storedTeam = ServerManager.GetLocallyStoredTeamDetails();
			if ( storedTeam.m_TeamName != null && storedTeam.m_TeamName.Trim().Length > 0 )
			{
				SetFaction( storedTeam, false );
			}
		}
		else
		{
			m_IsNewPlayer = true;
			m_UserName = string.Empty;
			m_Region = ServerManager.RegionName.NoValue;
		}
	}

	/// <summary>
	/// Creates the player's account. The details are saved on the device first, so an attempt that
	/// gets no answer can be repeated; the player stops being new when the server confirms.
	/// </summary>
	public void CreateNewUser( string userName, ServerManager.RegionName region )
	{
		SetUserDetails( userName, region );

		ServerManager.CreateNewUserAsync( m_UserID, userName, m_DeviceID );
	}

	/// <summary>
	/// Changes the name and region of an existing account.
	/// </summary>
	public void UpdateUser( string userName, ServerManager.RegionName region )
	{
		SetUserDetails( userName, region );

		ServerManager.UpdateUserAsync( m_UserID, userName, m_DeviceID );
	}

	private void SetUserDetails( string userName, ServerManager.RegionName region )
	{
		// Rank replies still on their way describe the old details.
		m_UserDetailsPending = true;
		m_PlayerRankRequests.Clear();
		m_FactionRankRequests.Clear();

		m_UserName = userName;
		m_Region = region;

		ServerManager.SaveUsernameLocally( userName );
		ServerManager.SaveRegionLocally( region );

		m_PlayerDetails.m_UserName = userName;
		m_PlayerDetails.SetSegment1OfflineData( ServerManager.GetStringFromRegionName( region ) );

		RaisePlayerDetailsUpdated();
	}

	/// <summary>
	/// Records the faction the player has just created or joined.
	/// </summary>
	public void UpdateUserFaction( string factionID, string factionName, string passcode )
	{
		TeamResponse team = new TeamResponse();
		team.m_TeamID = factionID;
		team.m_TeamName = factionName;
		team.m_Passcode = passcode;

		SetFaction( team, true );

		RaisePlayerDetailsUpdated();
	}

	private void SetFaction( TeamResponse team, bool saveLocally )
	{
		m_PlayerDetails.UpdateTeamList( team, saveLocally );

		m_FactionName = team.m_TeamName == null ? string.Empty : team.m_TeamName;
		m_FactionPasscode = team.m_Passcode == null ? string.Empty : team.m_Passcode;
		m_IsInFaction = m_FactionName.Trim().Length > 0;
	}

	private void LeaveFaction( TeamResponse team )
	{
		m_PlayerDetails.LeaveTeam( team );

		m_FactionName = string.Empty;
		m_FactionPasscode = string.Empty;
		m_IsInFaction = false;

		RaisePlayerDetailsUpdated();
	}

	/// <summary>
	/// Sends the player's scores with the current region, which is how the server learns the region.
	/// </summary>
	private void SubmitPlayerScores()
	{
		List<ServerManager.LeaderboardId> leaderboards = new List<ServerManager.LeaderboardId>();
		List<string> scores = new List<string>();

		// The server's last answer wins; otherwise the copy saved on the device is sent.
		foreach ( LeaderboardEntry localEntry in ServerManager.GetScoresLocally() )
		{
			if ( localEntry.leaderboard == ServerManager.LeaderboardId.AccountUpgradedPlayerPrefs )
			{
				continue;
			}

			int score = localEntry.ScoreInt;
			if ( m_PlayerDetails.m_LeaderboardScores.m_LeaderboardScoresDictionary.ContainsKey( localEntry.leaderboard ) )
			{
				score = m_PlayerDetails.GetLeaderboardScore( localEntry.leaderboard );
			}

			leaderboards.Add( localEntry.leaderboard );
			scores.Add( Math.Max( 0, score ).ToString() );
		}

		LeaderboardSubmit[] submissions = Util.GetLeaderboardSubmissions( leaderboards.ToArray(), scores.ToArray(), m_PlayerDetails );

		if ( submissions != null )
		{
			m_ScoreSubmission = ServerManager.SubmitScoresAsync( submissions );
		}

		if ( m_ScoreSubmission == null )
		{
			m_UserDetailsPending = false;
		}
	}

	/// <summary>
	/// Asks for the player's scores and ranks, one leaderboard per frame.
	/// </summary>
	private void RequestPlayerRanks()
	{
		StartCoroutine( m_PlayerDetails.GetPlayerRanksCoroutine() );
	}

	/// <summary>
	/// Asks the server for the player's own row on the leaderboard; the reply gives the score and rank.
	/// </summary>
	public void GetPlayerRank( ServerManager.LeaderboardId leaderboard )
	{
		// Not a true leaderboard, so it has no rank. While new details are on their way the server
		// would answer with the old ones; the ranks are asked for again once it has them.
		if ( leaderboard == ServerManager.LeaderboardId.AccountUpgradedPlayerPrefs || m_UserDetailsPending )
		{
			return;
		}

		ServerStateObject sso = ServerManager.RetrieveMyScoresAsync( leaderboard );

		if ( sso != null )
		{
			Util.PlayerRankRequest request = new Util.PlayerRankRequest();
			request.m_SSO = sso;
			request.m_LeaderboardID = leaderboard;
			m_PlayerRankRequests.Add( request );
		}
	}

	/// <summary>
	/// Asks the server where the player's faction stands overall on the leaderboard.
	/// </summary>
	public void GetFactionRank( ServerManager.LeaderboardId leaderboard, ServerManager.AggregateType aggregateType )
	{
		if ( !m_IsInFaction || m_UserDetailsPending )
		{
			return;
		}

		ServerStateObject sso = ServerManager.RetrieveLeaderboardAggregateAsync( new LeaderboardAggregateRequest( leaderboard,
		                                                                                                     m_FactionName,
		                                                                                                     ServerManager.RegionName.Global,
		                                                                                                     aggregateType,
		                                                                                                     true,
		                                                                                                     true,
		                                                                                                     false,
		                                                                                                     false,
		                                                                                                     false,
		                                                                                                     25 ) );

		if ( sso != null )
		{
			Util.FactionRankRequest request = new Util.FactionRankRequest();
			request.m_SSO = sso;
			request.m_LeaderboardID = leaderboard;
			request.m_AggregateType = aggregateType;
			m_FactionRankRequests.Add( request );
		}
	}

	/// <summary>
	/// The server sent the global region while the player has none; the region popup is shown on the
	/// next frame that has a popup dialog.
	/// </summary>
	public void MustShowRegionPopup()
	{
		m_MustShowRegionPopup = true;
	}

	private void RaisePlayerDetailsUpdated()
	{
		if ( PlayerDetailsUpdatedDelegate != null )
		{
			PlayerDetailsUpdatedDelegate( m_PlayerDetails );
		}
	}

	#endregion

	#region Server replies

	/// <summary>
	/// Takes everything the socket threads have queued, under the queue's locks, and handles it here on
	/// the main thread.
	/// </summary>
	private void ProcessServerResponses()
	{
		HandleEach( TakeAll( ServerResponseQueue.m_ServerResponses ), HandleServerResponse );
		HandleEach( TakeAll( ServerResponseQueue.m_ServerResponseErrors ), HandleServerResponseError );
	}

	private static readonly List<ServerResponse> m_NoReplies = new List<ServerResponse>();

	private static List<ServerResponse> TakeAll( List<ServerResponse> queue )
	{
		lock ( queue )
		{
			if ( queue.Count == 0 )
			{
				return m_NoReplies;
			}
			List<ServerResponse> taken = new List<ServerResponse>( queue );
			queue.Clear();
			return taken;
		}
	}

	private static void HandleEach( List<ServerResponse> replies, Action<ServerResponse> handle )
	{
		foreach ( ServerResponse reply in replies )
		{
			try
			{
				handle( reply );
			}
			catch ( Exception e )
			{
				// Logged as the engine logs a script's exception; the other replies are still handled.
				Debug.LogException( e );
			}
		}
	}

	private void HandleServerResponse( ServerResponse serverResponse )
	{
		ServerStateObject sso = serverResponse.m_ServerStateObject;
		string response = serverResponse.m_Response;

		switch ( serverResponse.MessageType )
		{
			case ServerMessageType.UserLogin:
				RequestPlayerRanks();
				ServerManager.ListCurrentTeamAsync();
				break;

			case ServerMessageType.UserCreate:
				m_IsNewPlayer = false;
				SubmitPlayerScores();
				break;

			case ServerMessageType.UserUpdate:
				m_IsNewPlayer = false;
				SubmitPlayerScores();
				break;

			case ServerMessageType.LeaderboardSet:
				if ( sso == m_ScoreSubmission )
				{
					m_ScoreSubmission = null;
					m_UserDetailsPending = false;
					RequestPlayerRanks();
				}
				break;

			case ServerMessageType.LeaderboardGet:
				OnLeaderboardEntries( ServerManager.GetLeaderboardScores( response ), sso );
				break;

			case ServerMessageType.LeaderboardGetWithTeams:
				OnLeaderboardEntries( ServerManager.GetLeaderboardScoresWithTeams( response ), sso );
				break;

			case ServerMessageType.LeaderboardAggregateGet:
				OnLeaderboardAggregates( ServerManager.GetLeaderboardAggregates( response ), sso );
				break;

			case ServerMessageType.TeamLeave:
				LeaveFaction( ServerManager.GetTeamResponse( response ) );
				break;

			case ServerMessageType.TeamList:
				TeamResponse currentTeam = ServerManager.GetTeamResponseFromListTeams( response );
				if ( currentTeam != null && currentTeam.m_TeamName != null && currentTeam.m_TeamName.Trim().Length > 0 )
				{
					SetFaction( currentTeam, true );
					RaisePlayerDetailsUpdated();
				}
				break;

			case ServerMessageType.ApplicationMessages:
				ApplicationMessages newMessages = ServerManager.ParseApplicationMessages( response );
				if ( newMessages != null )
				{
					ApplicationMessages previousMessages = m_PreviousApplicationMessages;
					m_PreviousApplicationMessages = newMessages;

					if ( ApplicationMessagesUpdatedDelegate != null )
					{
						ApplicationMessagesUpdatedDelegate( previousMessages, newMessages );
					}
				}
				break;

			default:
				// Team create and join replies are read by the faction dialog itself, and event
				// tracking replies carry nothing.
				break;
		}

		if ( ServerResponseDelegate != null )
		{
			ServerResponseDelegate( sso, response );
		}
	}

	private void HandleServerResponseError( ServerResponse serverError )
	{
		ServerStateObject sso = serverError.m_ServerStateObject;

		Debug.LogWarning( "Server request [" + serverError.MessageType + "] failed. Response = [" + serverError.m_Response +
		                  "], error message = [" + serverError.m_ErrorMessage + "]." );

		m_PlayerRankRequests.RemoveAll( request => request.m_SSO == sso );
		m_FactionRankRequests.RemoveAll( request => request.m_SSO == sso );

		if ( sso == m_ScoreSubmission ||
		     serverError.MessageType == ServerMessageType.UserCreate ||
		     serverError.MessageType == ServerMessageType.UserUpdate )
		{
			m_ScoreSubmission = null;
			m_UserDetailsPending = false;
		}

		// As ServerManager.RegisterUser does: when the server refuses the login, most likely because
		// it does not know the user yet, the user is created instead.
		if ( serverError.MessageType == ServerMessageType.UserLogin &&
		     serverError.m_Response != null && serverError.m_Response.Length > 0 )
		{
			ServerManager.CreateNewUserAsync( m_UserID, m_UserName, m_DeviceID );
		}

		if ( ServerResponseErrorDelegate != null )
		{
			ServerResponseErrorDelegate( sso, serverError.m_Response, serverError.m_ErrorMessage );
		}
	}

	private void OnLeaderboardEntries( LeaderboardEntry[] entries, ServerStateObject sso )
	{
		Util.PlayerRankRequest rankRequest = m_PlayerRankRequests.Find( request => request.m_SSO == sso );

		if ( rankRequest != null )
		{
			m_PlayerRankRequests.Remove( rankRequest );

			int rank = 0;
			bool playerRowFound = false;
			if ( entries != null )
			{
				m_PlayerDetails.m_PlayerRankCache[ rankRequest.m_LeaderboardID ] = entries;

				foreach ( LeaderboardEntry entry in entries )
				{
					if ( entry.leaderboard == rankRequest.m_LeaderboardID && entry.userID == m_UserID )
					{
						rank = entry.rank;
						m_PlayerDetails.UpdateLeaderboard( entry, true );
						playerRowFound = true;
					}
				}
			}

			m_PlayerDetails.m_PlayerRanksDictionary[ rankRequest.m_LeaderboardID ] = rank;

			if ( playerRowFound )
			{
				UpdateAccountFromPlayerDetails();
				RaisePlayerDetailsUpdated();
			}

			if ( PlayerRankResponseDelegate != null )
			{
				PlayerRankResponseDelegate( rank, rankRequest.m_LeaderboardID );
			}
		}

		if ( UpdateLeaderboardsDelegate != null )
		{
			UpdateLeaderboardsDelegate( entries, sso );
		}
	}

	private void OnLeaderboardAggregates( LeaderboardAggregate[] aggregates, ServerStateObject sso )
	{
		Util.FactionRankRequest rankRequest = m_FactionRankRequests.Find( request => request.m_SSO == sso );

		if ( rankRequest != null )
		{
			m_FactionRankRequests.Remove( rankRequest );

			int rank = 0;
			if ( aggregates != null )
			{
				foreach ( LeaderboardAggregate aggregate in aggregates )
				{
					if ( aggregate.m_TeamName == m_FactionName )
					{
						rank = aggregate.RankInt;
					}
				}
			}

			if ( !m_PlayerDetails.m_FactionRankCache.ContainsKey( rankRequest.m_LeaderboardID ) )
			{
				m_PlayerDetails.m_FactionRankCache.Add( rankRequest.m_LeaderboardID, new Dictionary<ServerManager.AggregateType, LeaderboardAggregate[]>() );
			}
			m_PlayerDetails.m_FactionRankCache[ rankRequest.m_LeaderboardID ][ rankRequest.m_AggregateType ] = aggregates;

			if ( !m_PlayerDetails.m_FactionRankDictionary.ContainsKey( rankRequest.m_LeaderboardID ) )
			{
				m_PlayerDetails.m_FactionRankDictionary.Add( rankRequest.m_LeaderboardID, new Dictionary<ServerManager.AggregateType, int>() );
			}
			m_PlayerDetails.m_FactionRankDictionary[ rankRequest.m_LeaderboardID ][ rankRequest.m_AggregateType ] = rank;

			if ( FactionRankResponseDelegate != null )
			{
				FactionRankResponseDelegate( rank, rankRequest.m_LeaderboardID, rankRequest.m_AggregateType );
			}
		}

		if ( UpdateLeaderboardsAggregateDelegate != null )
		{
			UpdateLeaderboardsAggregateDelegate( aggregates, sso );
		}
	}

	/// <summary>
	/// The server's copy of the player's row wins over the name and region held here.
	/// </summary>
	private void UpdateAccountFromPlayerDetails()
	{
		if ( m_PlayerDetails.m_UserName != null && m_PlayerDetails.m_UserName.Trim().Length > 0 )
		{
			m_UserName = m_PlayerDetails.m_UserName;
		}

		if ( m_PlayerDetails.Segment1 != null && m_PlayerDetails.Segment1.Trim().Length > 0 )
		{
			m_Region = ServerManager.GetRegionFromString( m_PlayerDetails.Segment1 );
		}
	}

	#endregion

	#region Game state

	public static void SetStateInGame()
	{
		m_IsStateInGame = true;
	}

	public static void SetStateInMenu()
	{
		m_IsStateInGame = false;
	}

	/// <summary>
	/// Called by the pause button after the time keeper has stopped the clock.
	/// </summary>
	public void PauseGame()
	{
		m_IsGamePaused = true;
	}

	public void ResumeGame()
	{
		m_IsGamePaused = false;
	}

	public void GoFullscreen()
	{
		Screen.fullScreen = true;
	}

	public void ExitFullscreen()
	{
		Screen.fullScreen = false;
	}

	/// <summary>
	/// Destroys the list rows a leaderboard screen has taken out of its list.
	/// </summary>
	public void DestroyGameObjects( GameObject[] gameObjects )
	{
		if ( gameObjects == null )
		{
			return;
		}

		foreach ( GameObject gameObjectToDestroy in gameObjects )
		{
			if ( gameObjectToDestroy != null )
			{
				Destroy( gameObjectToDestroy );
			}
		}
	}

	public void AllChallengesLoaded( List<Challenge> allChallenges )
	{
		m_AllChallenges = allChallenges;
	}

	#endregion

	#region Purchases

	private void LoadModelFlags()
	{
		m_HasPurchasedBikiniGirl = SecurePlayerPrefs.GetInt( Constants.PLAYER_PREFS_BIKINI_PURCHASED, 0, true ) == 1;
		m_HasPurchasedCheerleader = SecurePlayerPrefs.GetInt( Constants.PLAYER_PREFS_CHEERLEADER_PURCHASED, 0, true ) == 1;
		m_IsUsingBikiniGirl = SecurePlayerPrefs.GetInt( Constants.PLAYER_PREFS_BIKINI_ACTIVATED, 0, true ) == 1;
		m_IsUsingCheerleader = !m_IsUsingBikiniGirl && SecurePlayerPrefs.GetInt( Constants.PLAYER_PREFS_CHEERLEADER_ACTIVATED, 0, true ) == 1;
	}

	/// <summary>
	/// Asks the billing service whether purchases can be made.
	/// </summary>
	public void CheckForBillingSupportedAndroid()
	{
		m_BillingSupportedAndroid = IABAndroid.IsBillingSupported();

		if ( !m_BillingSupportedAndroid )
		{
			Debug.LogWarning( "Billing is not supported on this device." );
		}
	}

	#endregion
}
