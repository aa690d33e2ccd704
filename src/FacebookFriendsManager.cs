/*
 * Loads the current Facebook user and the friend list through a UPGraph component, in two stages.
 * StartInitialisingFacebookFriends initialises the graph, builds m_CurrentPlayer and passes its ID
 * to the caller's callback. Once the graph is initialised, Update starts GetFacebookFriends and
 * retries on failure, up to m_MaxAttempts. A successful fetch fills m_FacebookFriends and requests
 * leaderboard scores for friends who have the app. It then raises FacebookFriendsLoaded, whose
 * handler from Awake marks the list loaded so Update stops fetching. In the editor a made-up list
 * replaces the graph call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

	public class FacebookFriendsManager : MonoBehaviour
	{
		public delegate void FacebookFriendsLoadedHandler();
	    public FacebookFriendsLoadedHandler FacebookFriendsLoaded;
		
		private FacebookUserLoadedHandler m_FacebookUserLoadedCallback;
		public delegate void FacebookUserLoadedHandler( string facebookID );
		
		public List< FacebookUser > m_FacebookFriends = new List< FacebookUser >();
		
		public FacebookUser m_CurrentPlayer;
		
		private bool m_FacebookFriendsListLoaded = false;
		private bool m_CollectingFacebookFriends = false;
		
		/// <summary>
		/// Counts only friends with m_Installed set, and returns -1 until the list is loaded, so
		/// callers can tell "not loaded" from zero. For example, the 35-name editor list marks odd
		/// indexes installed, giving 17.
		/// </summary>
		public int NumFacebookFriends
		{
			get
			{
				if( m_FacebookFriendsListLoaded && m_FacebookFriends != null )
				{
					int numInstalled = 0;
					
					foreach( FacebookUser friend in m_FacebookFriends )
					{
						if( friend.m_Installed )
						{
							numInstalled++;
						}
					}
					
					return numInstalled;
				}
				else
				{
					return -1;
				}
			}
		}
		
		public UPGraph m_Graph = null;
		
		/// <summary>
		/// With the default of 20, Update starts at most 19 fetches. The 20th attempt only logs an
		/// error, and m_CollectingFacebookFriends stays true, so nothing is tried again.
		/// </summary>
		public int m_MaxAttempts = 20;
		private int m_NumAttempts = 0;
		
		private void Awake()
		{
			// Subscribing here makes the Invoke calls in GetFacebookFriends set the loaded flag;
			// without it they would be invoking an empty delegate.
			FacebookFriendsLoaded += OnFacebookFriendsPopulated;
			
			if( m_Graph == null )
			{
				// Update reads m_Graph every frame, so it must be assigned in the inspector or sit
				// on the same object.
				m_Graph = GetComponent< UPGraph >();
			}
		}
		
		void Start()
		{
			
		}
		
		void Update()
		{
			// The collecting flag allows only one fetch at a time; the failure paths clear it so
			// the next frame retries.
			if( m_Graph.initialised && !m_FacebookFriendsListLoaded && !m_CollectingFacebookFriends )
			{
				m_CollectingFacebookFriends = true;
				m_NumAttempts++;
				if( m_NumAttempts >= m_MaxAttempts )
				{
					Debug.LogError( "Giving up trying to get Facebook friends!" );
				}
				else
				{
					StartCoroutine( GetFacebookFriends() );
				}
			}
		}
		
		public void StartInitialisingFacebookFriends( FacebookUserLoadedHandler callback )
		{
			m_FacebookUserLoadedCallback = callback;
			StartCoroutine( InitialiseUPGraph() );
		}
		
		private IEnumerator InitialiseUPGraph()
		{
			Debug.Log( "Initialising UPGraph..." );
			
			yield return StartCoroutine( m_Graph.InitialiseGraph() );
			
			Debug.Log( "UPGraph initialised successfully!" );
			
			m_CurrentPlayer = GetFacebookUserFromDictionary( m_Graph.User as Dictionary<string, object>, true );
			Debug.Log( "New facebook user ID = [" + m_CurrentPlayer.m_FacebookID + "], player name = [" + m_CurrentPlayer.m_FullName + "]." );
			
			// The callback is called once with the ID and then dropped, so each
			// StartInitialisingFacebookFriends call gets at most one answer.
			m_FacebookUserLoadedCallback( m_CurrentPlayer.m_FacebookID );
			m_FacebookUserLoadedCallback = null;
		}
		
		public void OnFacebookFriendsPopulated()
		{
			m_FacebookFriendsListLoaded = true;
		}
		
		public IEnumerator GetFacebookFriends()
		{
			// The "installed" field must stay in this list, because m_Installed comes only from
			// that key being present.
			return GetFacebookFriends( "id,name,first_name,last_name,installed,picture,gender,locale,birthday" );
		}
		
		public IEnumerator GetFacebookFriends( string fields )
		{
		    Debug.Log( "Starting list friends in GameManager!" );
			
			if( Application.isEditor )
			{
				Debug.Log( "Working in editor - can't get real friends - getting fake friends list" );
				string[] friendNames = new string[] { "Alex", "Chris", "Robin", "Sam T", "Dana", "Kim", "Lee", 
					"Alex", "Chris", "Robin", "Dana", "Pat", "Kim", "Lee", 
					"Alex", "Chris", "Robin", "Dana", "Pat", "Kim", "Lee",
					"Alex", "Chris", "Robin", "Dana", "Pat", "Kim", "Lee",
					"Alex", "Chris", "Robin", "Dana", "Pat", "Kim", "Lee" };
			
				for( int i = 0; i < friendNames.Length; i++ )
				{
					// IDs run "1" to "35" by position, so repeated names still get distinct IDs
					// for GetFacebookFriend.
					FacebookUser friend = new FacebookUser( ( ( i + 1 ) ).ToString() );
					friend.m_IsCurrentUser = false;
					
					// "Sam T" gives first name "Sam" and last name "T"; single names leave
					// m_LastName unset.
					string[] nameSplit = friendNames[ i ].Split(' ');
					
					friend.m_FullName = friendNames[ i ];
					friend.m_FirstName = nameSplit[ 0 ];
					if( nameSplit.Length > 1 )
					{
						friend.m_LastName = nameSplit[ nameSplit.Length - 1 ];
					}
					friend.m_Installed = ( i % 2 == 0 ) ? false : true;
					friend.Gender = "male";
					friend.m_Locale = "en_US";
					friend.m_Birthday = "01/13/1980";
					
					m_FacebookFriends.Add( friend );
				}
			}
			else
			{
			    UPGraphCall friendCall = m_Graph.GetFriendsSpecificFields( fields );
			    yield return friendCall.complete;
			    
			    // A null response clears the collecting flag, so Update tries again next frame and
			    // counts another attempt.
			    if( friendCall.response == null )
				{
					Debug.Log( "Friend call response is null!" );
					m_CollectingFacebookFriends = false;
					yield break;
				}
			    else if( friendCall.response.ContainsKey( "data" ) )
				{ 
			        ArrayList friends = friendCall.response["data"] as ArrayList; 
					// An empty list still counts as loaded, and the method returns before the
					// closing log.
					if( friends.Count == 0 )
					{
		            	FacebookFriendsLoaded.Invoke();
						Debug.Log( "Finished getting facebook friends! User has no friends..." );
						yield break;
					}
		            // add facebook friends and load scores
		            for( int i = 0; i < friends.Count; i++ ) 
					{ 
		                var friendDict = friends[i] as Dictionary<string, object>; 
		                if( friendDict.ContainsKey( "id" ) ) 
						{ 
		                    FacebookUser facebookFriend = GetFacebookUserFromDictionary( friendDict );
							
							m_FacebookFriends.Add( facebookFriend );
							
							if( facebookFriend.m_Installed )
							{
								// Score requests are fired per installed friend and not awaited,
								// which is why the closing log says responses are still pending.
								ServerManager.RetrieveFriendScoresAsync( ServerManager.AllLeaderboards, facebookFriend.m_FacebookID );
							}
		                } 
						else 
						{ 
		                    Debug.LogError( "FriendDict doesnt contain an ID!" ); 
		                } 
		            } 
			    }
				else
				{
					// An unexpected response shape is logged with all its keys and values, and the
					// flag is cleared for a retry.
					string msg = "Keys: ";
					foreach( string key in friendCall.response.Keys )
					{
						msg += key + ", ";
					}
					msg += " - Values: ";
					foreach( object val in friendCall.response.Values )
					{
						msg += val.ToString() + ", ";
					}
					Debug.Log( "FriendCall doesnt have key 'data'!\n" + msg );
					m_CollectingFacebookFriends = false;
					yield break;
				}
			}
			
			Debug.Log( "Finished getting facebook friends! Still waiting for responses from the server about facebook friend scores..." );
			FacebookFriendsLoaded.Invoke();
		}
		
		private FacebookUser GetFacebookUserFromDictionary( Dictionary<string, object> dict )
		{
			return GetFacebookUserFromDictionary( dict, false );
		}
		
		private FacebookUser GetFacebookUserFromDictionary( Dictionary<string, object> dict, bool isCurrentUser )
		{
			// "id" is required, because the Dictionary indexer throws when the key is missing; the
			// friend loop checks for it first. Other fields only log a warning when absent, and a
			// missing birthday is not logged at all.
			FacebookUser facebookFriend = new FacebookUser( ( dict["id"] ).ToString() );
			facebookFriend.m_IsCurrentUser = isCurrentUser;
			
            if( dict.ContainsKey( "name" ) ) { facebookFriend.m_FullName = dict["name"].ToString(); }else{ Debug.LogWarning( "FriendDict for friend [" + facebookFriend.m_FacebookID + "] has no name!" ); }
            if( dict.ContainsKey( "first_name" ) ) { facebookFriend.m_FirstName = dict["first_name"].ToString(); }else{ Debug.LogWarning( "FriendDict for friend [" + facebookFriend.m_FacebookID + "] has no first_name!" ); }
            if( dict.ContainsKey( "last_name" ) ) { facebookFriend.m_LastName = dict["last_name"].ToString(); }else{ Debug.LogWarning( "FriendDict for friend [" + facebookFriend.m_FacebookID + "] has no last_name!" ); }
            if( dict.ContainsKey( "picture" ) ) { facebookFriend.m_Picture = dict["picture"].ToString(); }else{ Debug.LogWarning( "FriendDict for friend [" + facebookFriend.m_FacebookID + "] has no picture!" ); }
            if( dict.ContainsKey( "gender" ) ) { facebookFriend.Gender = dict["gender"].ToString(); }else{ Debug.LogWarning( "FriendDict for friend [" + facebookFriend.m_FacebookID + "] has no gender!" ); }
            // Only the presence of the "installed" key matters; its value is never read.
            if( dict.ContainsKey( "installed" ) ) { facebookFriend.m_Installed = true; }else{ facebookFriend.m_Installed = false; }
            if( dict.ContainsKey( "locale" ) ) { facebookFriend.m_Locale = dict["locale"].ToString(); }else{ Debug.LogWarning( "FriendDict for friend [" + facebookFriend.m_FacebookID + "] has no locale!" ); }
            if( dict.ContainsKey( "birthday" ) ) { facebookFriend.m_Birthday = dict["birthday"].ToString(); }
			
			return facebookFriend;
		}
		
		/// <summary>
		/// Linear search that returns the first friend with a matching ID, or null when none
		/// matches, including before the list has loaded.
		/// </summary>
		public FacebookUser GetFacebookFriend( string facebookID )
		{
			foreach( FacebookUser friend in m_FacebookFriends )
			{
				if( friend.m_FacebookID == facebookID )
				{
					return friend;
				}
			}
			
			return null;
		}
	}
