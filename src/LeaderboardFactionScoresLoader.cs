using UnityEngine;
using System.Collections;

// Responsible for loading scores from the single faction leaderboards
public class LeaderboardFactionScoresLoader : MonoBehaviour
{
   
    // First set the LeaderboardRegionScrollList
    public LeaderboardRegionScrollList m_LeaderboardRegionScrollList;	
	
    // Then define the UI stuff to fill up
    public UIScrollList m_LeaderboardHighScoresScrollList;
    public GameObject m_LeaderboardListItemContainerPrefab;
    public UIScrollList m_LeaderboardIDSelectionScrollList;
    public SpriteText m_NoResultsSpriteText;
	
	// The helper class which does all the caching and loading
	public LeaderboardCache m_LeaderboardCache;
	
    // Private stuff
    private int m_FrameNum = 0;
    /// <summary>
    /// Stays false until the second Update after enabling, and is reset in OnDisable, so every
    /// enable scrolls back to the first board once.
    /// </summary>
    private bool m_UpdatedPosition = false;
	
    // Left / right arrows
    public UIButton m_LeftButton;
    public UIButton m_RightButton;
	
    // Prev item
    private IUIListObject m_PreviousSelectedItem = null;
    /// <summary>
    /// Raised on every reload; a running row-adding coroutine compares its own copy against this
    /// and stops when they differ.
    /// </summary>
    private int m_CurrentCoroutineID = 0;
	
    //A simple property which will always return something.
	public IUIListObject CurrentItem
	{
		// Falls back from the snapped item to the selected item to item 0, so a board is picked
		// even before the selector has snapped.
		get 
		{ 
            // Try and get the snapped item first
            IUIListObject selectedItem = m_LeaderboardIDSelectionScrollList.SnappedItem;
			
            // If snappedItem didn't return, try selected
            if(selectedItem == null)
            {
                selectedItem = m_LeaderboardIDSelectionScrollList.SelectedItem;
            }
			
            // If selected wont return, just return 0
            if(selectedItem == null)
            {
                selectedItem = m_LeaderboardIDSelectionScrollList.GetItem(0);
            }
			
            return selectedItem;
		}
	}
	
    // -------------------
    // Initialisation 
    // -------------------
    
	void OnEnable()
	{
		// Uses a cache on the same object when none is assigned in the inspector.
		if(m_LeaderboardCache == null)
		{
			m_LeaderboardCache = GetComponent<LeaderboardCache>();
		}
	}
	
    /// <summary>
    /// Resetting here means the next enable waits two frames again, scrolls to the start and treats
    /// the selection as new, so the list reloads.
    /// </summary>
    void OnDisable()
    {
        // Reset variables
        m_FrameNum = 0;
        m_UpdatedPosition = false;
        m_CurrentCoroutineID = 0;
		// Cleared so the first selection after re-enabling counts as a change and triggers a load.
		m_PreviousSelectedItem = null;
		
        // Clear the leaderboard and delete its items
        ClearLeaderboardScrollList(true);
    }
	
    void Update()
    {
        // Automatically scroll to the start item and update the arrows
        if(m_UpdatedPosition == false)
        {
            m_FrameNum++;
            // The first scroll waits until the second Update after enabling instead of running in
            // the first one.
            if(m_FrameNum >= 2)
            {
                m_UpdatedPosition = true;
                MoveToStart();
            }
        }
        // Refresh if the selected item has changed
        else
        {
            // Otherwise work it out
            IUIListObject selectedItem = CurrentItem;
			
            // Compared by reference, so the score list reloads only when a different selector item
            // becomes current, not every frame.
            if(m_PreviousSelectedItem != selectedItem)
            {
                m_PreviousSelectedItem = selectedItem;
				
                // Update the arrows
                UpdateArrows(GetIndexInArray(CurrentItem, m_LeaderboardIDSelectionScrollList.sceneItems));
				
                // Update the actual score list
                UpdateScrollList(SelectedLeaderboardItem.m_LeaderboardType, m_LeaderboardRegionScrollList.SelectedRegion, SelectedLeaderboardItem.m_AggregateType);
            }
        }
    }
	
    /// <summary>
    /// With deleteObjects false the rows only leave the list and their objects are kept.
    /// </summary>
    private void ClearLeaderboardScrollList(bool deleteObjects)
    {
        // Rows are collected before ClearList because Count is zero afterwards and they could no
        // longer be reached.
        GameObject[] objects = new GameObject [m_LeaderboardHighScoresScrollList.Count];
		
        // Loop through all items and destroy
        if(deleteObjects == true)
        {
            for (int i = 0; i < m_LeaderboardHighScoresScrollList.Count; i++)
            {            
                objects[i] = m_LeaderboardHighScoresScrollList.GetItem(i).gameObject;
            }
        }
		
        // Passes false so the list does not destroy the rows itself; they are destroyed below
        // instead.
        m_LeaderboardHighScoresScrollList.ClearList(false);		
		
        // Destroy
        if(deleteObjects == true)
        {
            // Delete all the objects after the clear list
            GameManager.Instance.DestroyGameObjects(objects);
        }
    }
	
	
	/// <summary>
	/// On resume the shared manager's cache is cleared, not necessarily m_LeaderboardCache, and the
	/// current board is fetched again.
	/// </summary>
	public void OnApplicationPause(bool paused)
	{   
        // If we are un-pausing...
        if(paused == false)
        {
            // Stop it loading previous responses 
            LeaderboardManager.Instance.m_LeaderboardCache.ClearCacheOnResume();
			
            // Refresh the list
            UpdateScrollList(SelectedLeaderboardItem.m_LeaderboardType, m_LeaderboardRegionScrollList.SelectedRegion, SelectedLeaderboardItem.m_AggregateType);
        }
	}
	
    public LeaderboardItem SelectedLeaderboardItem
    {
        get
        {
            IUIListObject currentItem = CurrentItem;
            // The board type and aggregate type come from the LeaderboardItem component on the
            // current selector entry.
            LeaderboardItem leaderboardItem = currentItem.gameObject.GetComponent<LeaderboardItem>();
            return leaderboardItem;
        }
    }
    // -------------------
    // Move To Start
    // -------------------

    void MoveToStart()
    {
        // Jump to the start
        m_LeaderboardIDSelectionScrollList.ScrollToItem(0, 0.5f);
        // The arrows show index 0 at once instead of waiting for the scroll to finish.
        UpdateArrows(0);
		
    }
    
    // -------------------
    // Move Left
    // -------------------
    
    // This is called when the scroll-left button is clicked ...
    void MoveLeft()
    {
        // Find the array index
        IUIListObject snappedItem = m_LeaderboardIDSelectionScrollList.SnappedItem;
        // An item that has not snapped yet falls back to the selected one.
        if(snappedItem == null) snappedItem = m_LeaderboardIDSelectionScrollList.SelectedItem;
	
        int currentIndex = GetIndexInArray(snappedItem, m_LeaderboardIDSelectionScrollList.sceneItems);

        // Update the high-score arrows in this frame so the user feels they were more responsive
        UpdateArrows(currentIndex - 1);
	
        // At index 0 nothing scrolls, but the arrows are still refreshed.
        if(currentIndex > 0 )
        {
            m_LeaderboardIDSelectionScrollList.ScrollToItem(currentIndex - 1, 0.5f);
        }
	
    }   

    // -------------------
    // Move Right
    // -------------------

    // This is called when the scroll-right button is clicked ...
    void MoveRight()
    {
        // Find the array index
        IUIListObject snappedItem = m_LeaderboardIDSelectionScrollList.SnappedItem;
        if(snappedItem == null) snappedItem = m_LeaderboardIDSelectionScrollList.SelectedItem;
	
        int currentIndex = GetIndexInArray(snappedItem, m_LeaderboardIDSelectionScrollList.sceneItems);
	
        // Update the high-score arrows in this frame so the user feels they were more responsive
        UpdateArrows(currentIndex + 1);
	
        // On the last item nothing scrolls.
        if(currentIndex < m_LeaderboardIDSelectionScrollList.sceneItems.Length -1 )
        {
            m_LeaderboardIDSelectionScrollList.ScrollToItem(currentIndex + 1, 0.5f);
        }
    }   

    // -------------------
    // Local Functions
    // -------------------
    void UpdateArrows(int currentIndex)
    {
        m_LeftButton.Hide(false);
        m_RightButton.Hide(false);
		
        // Index 0 is checked first, so with a single board only the left arrow is hidden.
        if(currentIndex == 0)
        {
            m_LeftButton.Hide(true);
        }
        else if (currentIndex == m_LeaderboardIDSelectionScrollList.sceneItems.Length - 1)
        {
            m_RightButton.Hide(true);
        }
    }

    /// <summary>
    /// Matches by GameObject and returns -1 when the object is not in the array.
    /// </summary>
    int GetIndexInArray(IUIListObject obj, GameObject[] array)
    {
        for(int i = 0; i < array.Length; i++)
        {
            if(obj.gameObject == array[i])
            {
                return i;
            }
        }
	
        Debug.Log("Error finding array index for " + obj);
	
        return -1;
    }
    
    // -------------------
    // Update the scores
    // -------------------
    void UpdateScrollList(ServerManager.LeaderboardId leaderboardId, ServerManager.RegionName region, ServerManager.AggregateType aggregateType)
    {
        // Reset the no result text
        m_NoResultsSpriteText.Text = string.Empty;
		
        // Increment coroutine to invalidate any running coroutines
        m_CurrentCoroutineID++;
		
        // Delete all the objects after the clear list
        ClearLeaderboardScrollList(true);
		
		// Load all the factions
        m_LeaderboardCache.GetAllFactions(region, leaderboardId, aggregateType, LeaderboardsUpdatedCallback);
    }
	
	void LeaderboardsUpdatedCallback(LeaderboardAggregate[] aggregates, ServerManager.RegionName region, ServerManager.LeaderboardId leaderboardId, ServerManager.AggregateType aggregateType)
	{
		// A null array means no data at all; the loading wheel is not hidden on this path.
		if (aggregates == null)
        {
            m_NoResultsSpriteText.Text = "No factions on server for Region [" + region.ToString() + "] on leaderboard [" + leaderboardId.ToString () + "]!";
        }
        else if(gameObject.active == true)
        {
            // Unity cannot start a coroutine on an inactive object, so results that arrive while
            // the screen is hidden are dropped. The current ID is passed so later reloads can stop
            // this run.
            StartCoroutine(AddItemsToScrollListDelayed(aggregates, region, leaderboardId, aggregateType, m_CurrentCoroutineID));	
        }
	}

	
    IEnumerator AddItemsToScrollListDelayed (LeaderboardAggregate[] aggregates, ServerManager.RegionName region, ServerManager.LeaderboardId leaderboardId, ServerManager.AggregateType aggregateType, int coroutineID)
    {
        bool myFactionListed = false;	
        // Caps the list at 25 rows, e.g. 40 results show 25. Only those 25 are searched for the
        // player's faction, so one ranked 30th is fetched separately and appended.
        int totalAggregatesToUse = Mathf.Min(25, aggregates.Length); // Always truncate to only 25 aggregates because its pointless dealing with more!
		
        // Only position the last item
        m_LeaderboardHighScoresScrollList.positionItemsImmediately = false;
		
        // Loop through each item (as returned from the server) and add each one seperately
        for (int i = 0; i < totalAggregatesToUse; ++i)
		{
            // Check to see if I am in there
            if(aggregates[i].m_TeamName == GameManager.Instance.FactionName)
            {
                myFactionListed = true;					
            }
            
            // Create a new scroll list object
            GameObject newItem = (GameObject) Instantiate(m_LeaderboardListItemContainerPrefab); 
            LeaderboardListItemContainer newItemContainer = newItem.GetComponent<LeaderboardListItemContainer>();
            newItemContainer.Initialise(aggregates[i]); // Add it to the leaderboard			
			
            // Positioning stays off until the last row, e.g. row 24 of 25, so the list is laid out
            // once instead of after every add.
            if(i == totalAggregatesToUse - 1)
            {
                m_LeaderboardHighScoresScrollList.positionItemsImmediately = true;
            }
            m_LeaderboardHighScoresScrollList.AddItem(newItem); // add to the scroll list		
            // One row is added per frame; the stale check comes after the yield, so a run that has
            // been superseded stops before adding another row.
            yield return null;
            
            // Check to see if this coroutine should no longer continue
            if(coroutineID != m_CurrentCoroutineID)
            {
               break; // this is no longer the most up to date coroutine - stop iterating
            }
        }
		
        // Check to see if this coroutine should no longer continue
        if(coroutineID != m_CurrentCoroutineID)
        {
            Debug.Log("Skipping the rest of this aggregates coroutine because a new one is starting! This CoroutineID = [" + coroutineID + "], current ID = [" + m_CurrentCoroutineID + "].");
        }
		// Otherwise carry on with the function
        else
        {
            // An empty array shows a no-results message; a null one was already handled in the
            // callback.
            if(aggregates.Length == 0)
            {
                m_NoResultsSpriteText.Text = "No faction results found for Region [" + region.ToString() + "] on leaderboard [" + leaderboardId.ToString () + "]!";
				
                // Hide the loading wheel because we have finished!
				m_LeaderboardCache.DisableLoadingWheel();
            }
            else if (myFactionListed == false && GameManager.Instance.IsInFaction == true)
            {				
                Debug.Log("My faction [" + GameManager.Instance.FactionName + "] was not listed! Going to grab it now...");

				m_LeaderboardCache.GetSingleFaction(region, leaderboardId, aggregateType, GameManager.Instance.FactionName, SingleLeaderboardUpdatedCallback);
            }  
            else
            {
                // Hide the loading wheel because we have finished!
				m_LeaderboardCache.DisableLoadingWheel();
            }
        }
        
    }
	
	void SingleLeaderboardUpdatedCallback (LeaderboardAggregate aggregate, ServerManager.RegionName region, ServerManager.LeaderboardId leaderboardId, ServerManager.AggregateType aggregateType, string factionName)
	{
		// A null result leaves the list as it is and does not hide the loading wheel.
		if(aggregate != null) // if null then we are currently not in a faction on that leaderboard!
		{
			// Check the aggregates still match 
			if(leaderboardId == SelectedLeaderboardItem.m_LeaderboardType && aggregateType == SelectedLeaderboardItem.m_AggregateType)
			{
				GameObject newItem = (GameObject) Instantiate(m_LeaderboardListItemContainerPrefab);                 
				LeaderboardListItemContainer newItemContainer = newItem.GetComponent<LeaderboardListItemContainer>();
				// A rank of -1 makes the row hide its rank text and not move any place icon.
				aggregate.RankInt = -1;
				newItemContainer.Initialise(aggregate); // Add it to the leaderboard
				
				m_LeaderboardHighScoresScrollList.AddItem(newItem); // add to the scroll list		
			}
		}
	}
}
