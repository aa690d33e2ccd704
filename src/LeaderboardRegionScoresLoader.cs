/*
 * Fills a high-score scroll list for the leaderboard picked in a snapping selection list and the
 * region picked in a LeaderboardRegionScrollList. Update waits two frames, then scrolls the
 * selection to its first item and fetches. After that it refetches whenever the current item
 * changes. Each fetch bumps m_CurrentCoroutineID, clears the list and asks m_LeaderboardCache for
 * entries. The callback starts a coroutine that adds one row per frame and stops once the ID moves
 * on. When the returned rows lack the local user, that user's own entry is fetched and appended
 * with rank -1.
 */
using UnityEngine;
using System.Collections;

public class LeaderboardRegionScoresLoader : MonoBehaviour
{
	public LeaderboardRegionScrollList m_LeaderboardRegionScrollList;
	public UIScrollList m_LeaderboardHighScoresScrollList;
	public GameObject m_LeaderboardListItemContainerPrefab;
	public UIScrollList m_LeaderboardIDSelectionScrollList;
	public SpriteText m_NoResultsSpriteText;
	public LeaderboardCache m_LeaderboardCache;
	private int m_FrameNum = 0;
	private bool m_UpdatedPosition = false;
	public UIButton m_LeftButton = null;
	public UIButton m_RightButton = null;
	private IUIListObject m_PreviousSelectedItem = null;
	/// <summary>
	/// Incremented on every fetch. Each adding coroutine keeps the value it started with and quits
	/// when the two differ, so rows from an older request stop being added.
	/// </summary>
	private int m_CurrentCoroutineID = 0;

	/// <summary>
	/// Falls back in order: the snapped item, then the selected item, then the first item in the
	/// list.
	/// </summary>
	public IUIListObject CurrentItem
	{
		get
		{
			IUIListObject item = m_LeaderboardIDSelectionScrollList.SnappedItem ;
				
			if(item == null)
				item = m_LeaderboardIDSelectionScrollList.SelectedItem ;
			
			if(item == null)
				item = m_LeaderboardIDSelectionScrollList.GetItem(0);
			
			return item ;
		}
	}

	void OnEnable()
	{		
		if(m_LeaderboardCache == null)
		{
			m_LeaderboardCache = GetComponent<LeaderboardCache>();
		}
	}

	/// <summary>
	/// Resetting the counter and flag makes the two-frame wait and MoveToStart happen again on the
	/// next enable. The high-score rows are destroyed.
	/// </summary>
	void OnDisable()
	{
		m_FrameNum = 0;
		m_UpdatedPosition = false;
		m_CurrentCoroutineID = 0;
		ClearLeaderboardScrollList(true);
	}

	void Update()
	{
		// The first Update only counts. On the second, MoveToStart runs once, and this branch is
		// not entered again until OnDisable resets the flag.
		if(m_UpdatedPosition == false)
		{
			m_FrameNum ++;
			if(m_FrameNum >= 2)
			{
				m_UpdatedPosition = true;
				MoveToStart();
			}
		}
		else
		{	
			IUIListObject currentItem = CurrentItem ;
			
			// Compared by reference, so a refetch happens only when a different object becomes
			// current, not every frame.
			if(m_PreviousSelectedItem != currentItem)
			{
				m_PreviousSelectedItem = currentItem;
					
				UpdateArrows(GetIndexInArray(CurrentItem , m_LeaderboardIDSelectionScrollList));
				
				UpdateScrollList(SelectedLeaderboardType , m_LeaderboardRegionScrollList.SelectedRegion);
			}
		}
	}
	
	void ClearLeaderboardScrollList(bool deleteObjects)
	{
		// The row objects are collected while the list still holds them, then destroyed after
		// ClearList(false) has removed them from the list.
		GameObject[] gameObjects = new GameObject[m_LeaderboardHighScoresScrollList.Count];
		if(deleteObjects)
		{
			for(int i=0;i<m_LeaderboardHighScoresScrollList.Count;++i)
			{
				gameObjects[i] = m_LeaderboardHighScoresScrollList.GetItem(i).gameObject;
			}
		}
		
		m_LeaderboardHighScoresScrollList.ClearList (false);
		
		if(deleteObjects)
		{
			GameManager.Instance.DestroyGameObjects(gameObjects);
		}
	}

	public void OnApplicationPause(bool paused)
	{
		// Only on resume (paused false): the shared cache is cleared, then the current leaderboard
		// and region are requested again.
		if (paused == false)
		{
			LeaderboardManager.Instance.m_LeaderboardCache.ClearCacheOnResume();

			UpdateScrollList(SelectedLeaderboardType , m_LeaderboardRegionScrollList.SelectedRegion);
		}
	}
	
	/// <summary>
	/// Reads m_LeaderboardType from the current item's LeaderboardItem. TotalKills is returned when
	/// there is no item or the item lacks that component.
	/// </summary>
	public ServerManager.LeaderboardId SelectedLeaderboardType
	{
		get
		{
			IUIListObject item = CurrentItem ;
			
			if(item == null)
				return ServerManager.LeaderboardId.TotalKills ;
			
			LeaderboardItem leaderboardItem = item.gameObject.GetComponent<LeaderboardItem>();
			
			if(leaderboardItem != null)
			{
				return leaderboardItem.m_LeaderboardType;
			}
			
			return ServerManager.LeaderboardId.TotalKills ;
		}
	}
	
	void MoveToStart()
	{
		// Scrolls to the first leaderboard, fetches it, then records the current item so that
		// Update refetches only once a different item becomes current.
		m_LeaderboardIDSelectionScrollList.ScrollToItem(0 , 0.5f);
		
		UpdateScrollList(SelectedLeaderboardType , m_LeaderboardRegionScrollList.SelectedRegion);
		
		m_PreviousSelectedItem = CurrentItem;
		
		UpdateArrows(0);		
	}
	void MoveLeft()
	{		
		IUIListObject item = CurrentItem ;
		int index = GetIndexInArray(item , m_LeaderboardIDSelectionScrollList);

		// The arrows are set for the target index before the scroll, and the scroll itself only
		// happens when a left neighbour exists.
		UpdateArrows(index - 1);

		if(index > 0)
		{
			m_LeaderboardIDSelectionScrollList.ScrollToItem(index - 1 , 0.5f);
		}
	}
	
	void MoveRight()
	{	
		IUIListObject item = CurrentItem ;
		int index = GetIndexInArray(item , m_LeaderboardIDSelectionScrollList);
		
		UpdateArrows(index + 1);

		// Same as MoveLeft: the arrows follow the target index, and the scroll needs a right
		// neighbour.
		if(index < (m_LeaderboardIDSelectionScrollList.sceneItems.Length - 1))
		{
			m_LeaderboardIDSelectionScrollList.ScrollToItem(index + 1 , 0.5f);
		}
	}

	void UpdateArrows(int currentIndex)
	{		
		m_LeftButton.Hide (false);
		m_RightButton.Hide (false);

		// Both arrows are shown first, then at most one is hidden: the left on the first item,
		// otherwise the right on the last.
		if(currentIndex == 0)
		{
			m_LeftButton.Hide (true);
		}
		else if(currentIndex == m_LeaderboardIDSelectionScrollList.Count - 1)
		{
			m_RightButton.Hide (true);
		}
	}
	
	
	int GetIndexInArray(IUIListObject obj, UIScrollList scrollList)
	{		
		for(int i=0;i<scrollList.Count ;i++)
		{
			// Items are matched by their GameObject. When none matches, the call is logged and -1
			// is returned.
			if(obj.gameObject == scrollList.GetItem(i).gameObject)
			{
				return i;
			}
		}
		
		Debug.Log("Error finding array index for " + obj);
		
		return -1;
	}
	
	void UpdateScrollList(ServerManager.LeaderboardId leaderboardId , ServerManager.RegionName region)
	{	
		m_NoResultsSpriteText.Text = string.Empty;
		// Bumping the ID before the clear means a coroutine still adding rows for the previous
		// request stops after its next yield.
		m_CurrentCoroutineID ++;
		
		ClearLeaderboardScrollList(true);

		m_LeaderboardCache.GetLeaderboards(region , leaderboardId , LeaderboardsUpdatedCallback);
	}
	
	void LeaderboardsUpdatedCallback(LeaderboardEntry[] entries , ServerManager.RegionName region , ServerManager.LeaderboardId leaderboardId)
	{
		// A null array is treated as no server response: the message is shown and no rows are
		// added.
		if(entries == null)
		{
			m_NoResultsSpriteText.Text = "No response from server for Region [" + region.ToString() + "] on leaderboard [" + leaderboardId.ToString() + "]!";
			return;
		}

		// The coroutine is only started on an active object, and it captures the ID current at
		// this moment.
		if(this.gameObject.active)
		{
			StartCoroutine(AddItemsToScrollListDelayed(entries, region, leaderboardId, m_CurrentCoroutineID));
		}
	}
	
	IEnumerator AddItemsToScrollListDelayed(LeaderboardEntry[] entries , ServerManager.RegionName region , ServerManager.LeaderboardId leaderboardId , int coroutineID)
	{
		bool containsCurrentUser = false;
		// Row positioning is deferred until the last row. With three entries, rows 0 and 1 are
		// added with the flag false, and it is set true just before row 2 is added.
		m_LeaderboardHighScoresScrollList.positionItemsImmediately = false ;
		
		for(int i=0;i<entries.Length;++i)
		{
			if(entries[i].userID == GameManager.Instance.UserID)
			{
				containsCurrentUser = true ;
			}

			GameObject newItem = (GameObject)GameObject.Instantiate(m_LeaderboardListItemContainerPrefab);			
			LeaderboardListItemContainer newItemContainer = newItem.GetComponent<LeaderboardListItemContainer>();
			newItemContainer.Initialise(entries[i].userID, entries[i].rank , entries[i].userName , entries[i].teamName , entries[i].ScoreInt , entries[i].leaderboard);

			if(i == entries.Length - 1)
			{
				m_LeaderboardHighScoresScrollList.positionItemsImmediately = true ;
			}

			m_LeaderboardHighScoresScrollList.AddItem(newItem);

			// One row is added per frame. After each yield, a newer request ends the loop.
			yield return null;
			
			if(coroutineID != m_CurrentCoroutineID)
				break;
		}

		// After the loop there are four outcomes. A stale run only logs. An empty result shows the
		// no-results text and stops the loading wheel. A list without the local user triggers a
		// single-entry fetch for that user. Otherwise the wheel is stopped. An empty array skips
		// the loop, so it reaches the no-results branch in the same frame.
		if(coroutineID != m_CurrentCoroutineID)
		{
			Debug.Log("Skipping the rest of this coroutine because a new one is starting! This CoroutineID = [" + coroutineID + "], current ID = [" + m_CurrentCoroutineID+ "].");
		}
		else if(entries.Length == 0)
		{
			m_NoResultsSpriteText.Text = "No results found for Region [" + region.ToString() + "] on leaderboard [" + leaderboardId.ToString() + "]!";
			m_LeaderboardCache.DisableLoadingWheel();
		}
		else if(containsCurrentUser == false)
		{
			m_LeaderboardCache.GetSingleLeaderboard(leaderboardId , SingleLeaderboardUpdatedCallback);
		}
		else
		{
			m_LeaderboardCache.DisableLoadingWheel();
		}
	}
	
	void SingleLeaderboardUpdatedCallback(LeaderboardEntry entry , ServerManager.LeaderboardId leaderboardId)
	{
		// Null entries are dropped.
		if(entry == null)
		{
			return;
		}

		// if the result is delayed and we've now switched leaderboards, just ignore this result.
		if(leaderboardId != SelectedLeaderboardType)
		{
			return;
		}

		// Appended after the ranked rows, with rank -1 in place of a position.
		GameObject newItem = (GameObject)GameObject.Instantiate(m_LeaderboardListItemContainerPrefab);
		
		LeaderboardListItemContainer newItemContainer = newItem.GetComponent<LeaderboardListItemContainer>();
		newItemContainer.Initialise(entry.userID, -1 , entry.userName , entry.teamName , entry.ScoreInt , entry.leaderboard);
		
		m_LeaderboardHighScoresScrollList.AddItem(newItem);		
		
	}
}
