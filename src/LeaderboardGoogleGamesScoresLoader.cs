using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LeaderboardGoogleGamesScoresLoader : MonoBehaviour
{	
    // Define the UI stuff to fill up
    public GooglePlayBinding.LeaderboardCollection m_Collection;
    /// <summary>
    /// Every request from this screen uses this time span and m_Collection, for the full list and
    /// for the player's own entry.
    /// </summary>
    public GooglePlayBinding.TimeSpan m_TimeSpan = GooglePlayBinding.TimeSpan.TIME_SPAN_ALL_TIME;	
    public UIScrollList m_LeaderboardHighScoresScrollList;
    public GameObject m_LeaderboardListItemContainerPrefab;
    public UIScrollList m_LeaderboardIDSelectionScrollList;
    public SpriteText m_NoResultsSpriteText;
	
	// The helper class which does all the caching and loading
	public LeaderboardCache m_LeaderboardCache;
	
    // Private stuff
    private int m_FrameNum = 0;
    private bool m_UpdatedPosition = false;
	
    // Left / right arrows
    public UIButton m_LeftButton;
    public UIButton m_RightButton;
	
    // Prev item
    private IUIListObject m_PreviousSelectedItem = null;
    private int m_CurrentCoroutineID = 0;
	
    /// <summary>
    /// Same fallback order as on the faction screen: snapped, then selected, then item 0.
    /// </summary>
    public IUIListObject CurrentItem
    {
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
	
	/// <summary>
	/// Returns TotalKills when there is no current item or it has no LeaderboardItem component.
	/// </summary>
	public ServerManager.LeaderboardId SelectedLeaderboardType
	{
		get
		{
			IUIListObject currentItem = CurrentItem;
			
			// Pre-empt a null reference
			if(currentItem == null) return ServerManager.LeaderboardId.TotalKills;
			
            LeaderboardItem leaderboardItem = currentItem.gameObject.GetComponent<LeaderboardItem>();
			
			// Pre-empt a null reference
            if(leaderboardItem != null)
			{
				return leaderboardItem.m_LeaderboardType;
			}
			else
			{
				return ServerManager.LeaderboardId.TotalKills;
			}
		}
	}
    // -------------------
    // Initialisation 
    // -------------------

    void OnDisable()
    {
        // Reset variables
        m_FrameNum = 0;
        m_UpdatedPosition = false;
        // m_PreviousSelectedItem is not reset here; MoveToStart sets it again on the next start.
        m_CurrentCoroutineID = 0;
		
        // Clear the leaderboard and delete its items
        ClearLeaderboardScrollList();
    }

    void Update()
    {
        // Automatically scroll to the start item and update the arrows
        if(m_UpdatedPosition == false)
        {
            m_FrameNum++;
            if(m_FrameNum >= 2)
            {
                m_UpdatedPosition = true;
                // MoveToStart also loads the first board on this screen.
                MoveToStart();
            }
        }
        // Refresh if the selected item has changed
        else
        {
            // Otherwise work it out
            IUIListObject selectedItem = CurrentItem;
			
            // Reloads only when the current selector item changes by reference.
            if(m_PreviousSelectedItem != selectedItem)
            {
                m_PreviousSelectedItem = selectedItem;
				
                // Update the arrows
                UpdateArrows(GetIndexInArray(CurrentItem, m_LeaderboardIDSelectionScrollList));
				
                // Update the actual score list
                UpdateScrollList(SelectedLeaderboardType);
            }
        }        
    }
	
	public void OnApplicationPause(bool paused)
	{
		// If we are un-pausing...
		if(paused == false)
		{
			// Stop it loading previous responses 
			m_LeaderboardCache.ClearCacheOnResume();
			
			// Refresh the list
			UpdateScrollList(SelectedLeaderboardType);				
		}
	}

    // -------------------
    // Update the scores
    // -------------------
    void UpdateScrollList(ServerManager.LeaderboardId leaderboardId)
    {
        // Reset the no result text
        m_NoResultsSpriteText.Text = string.Empty;
		
        // Increment coroutine to invalidate any running coroutines
        m_CurrentCoroutineID++;
		
        // Delete all the objects after the clear list
        ClearLeaderboardScrollList();
		
		// Load all the leaderboard entries
        m_LeaderboardCache.GetGooglePlayLeaderboards(leaderboardId, m_TimeSpan, m_Collection, LeaderboardsUpdatedCallback);
    }

	void LeaderboardsUpdatedCallback(LeaderboardEntry[] entries, ServerManager.RegionName region, ServerManager.LeaderboardId leaderboardId)
	{
        if (entries == null)
        {
            m_NoResultsSpriteText.Text = "No response from server for Leaderboard [" + leaderboardId.ToString () + "]!";
        }
        else if(gameObject.activeInHierarchy == true)
        {
            // Unity cannot start a coroutine on an object that is inactive in the hierarchy, so
            // results that arrive while it is inactive are dropped.
            StartCoroutine(AddItemsToScrollListDelayed (entries, region, leaderboardId, m_CurrentCoroutineID));
        }
	}
	
    IEnumerator AddItemsToScrollListDelayed (LeaderboardEntry[] entries, ServerManager.RegionName region, ServerManager.LeaderboardId leaderboardId, int coroutineID)
    {
        bool containsCurrentUser = false;	

        // Only position the last item
        m_LeaderboardHighScoresScrollList.positionItemsImmediately = false;
		
        // Loop through each item (as returned from the server) and add each one seperately
        for (int i = 0; i < entries.Length; ++i)      
        {
            // Check to see if I am in there
            if(entries[i].userID == GooglePlayBinding.GetCurrentPlayerId())
            {
                containsCurrentUser = true;					
            }
            
            // Create a new scroll list object
            GameObject newItem = (GameObject) Instantiate(m_LeaderboardListItemContainerPrefab); 
            LeaderboardListItemContainer newItemContainer = newItem.GetComponent<LeaderboardListItemContainer>();
            newItemContainer.Initialise(entries[i].userID, entries[i].rank, entries[i].userName, entries[i].teamName, entries[i].ScoreInt, entries[i].leaderboard); // Add it to the leaderboard
			
            // only position the last one
            if(i == entries.Length - 1)
            {
                // With no entries the loop never runs and positioning stays off.
                m_LeaderboardHighScoresScrollList.positionItemsImmediately = true;
            }
            m_LeaderboardHighScoresScrollList.AddItem(newItem); // add to the scroll list			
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
            Debug.Log("GG - Skipping the rest of this coroutine because a new one is starting! This CoroutineID = [" + coroutineID + "], current ID = [" + m_CurrentCoroutineID + "].");

        }
        // Otherwise carry on with the function
        else
        {
            if(entries.Length == 0)
            {
                m_NoResultsSpriteText.Text = "No results found for Leaderboard [" + leaderboardId.ToString () + "]!";
				
                // Hide the loading wheel because we have finished!
				m_LeaderboardCache.DisableLoadingWheel();
            }
            else if (containsCurrentUser == false)
            {
 				// There is no in-faction check here; any list that lacks the current player
 				// triggers a single-entry request.
 				m_LeaderboardCache.GetSingleGooglePlayLeaderboard(leaderboardId, m_TimeSpan, m_Collection, SingleLeaderboardUpdatedCallback);
            }
            else
            {
                // Hide the loading wheel because we have finished!
				m_LeaderboardCache.DisableLoadingWheel();
            }
        }
    }
	
	void SingleLeaderboardUpdatedCallback(LeaderboardEntry entry, ServerManager.LeaderboardId leaderboardId)
	{
        // A null entry leaves the list as it is and does not hide the loading wheel.
        if(entry != null)
        {
            // Check the aggregates still match 
            if(leaderboardId == SelectedLeaderboardType)
            {
                GameObject newItem = (GameObject) Instantiate(m_LeaderboardListItemContainerPrefab);                 
                LeaderboardListItemContainer newItemContainer = newItem.GetComponent<LeaderboardListItemContainer>();
               
                // A rank of -1 hides the rank text of the appended own entry.
                newItemContainer.Initialise(entry.userID, -1, entry.userName, entry.teamName, entry.ScoreInt, entry.leaderboard); // Add it to the leaderboard
                m_LeaderboardHighScoresScrollList.AddItem(newItem); // add to the scroll list            
            }
        }
	}
	
    void ClearLeaderboardScrollList()
    {
        // Store for deleting later
        GameObject[] objects = new GameObject [m_LeaderboardHighScoresScrollList.Count];
		
        // Loop through all items and destroy
        for (int i = 0; i < m_LeaderboardHighScoresScrollList.Count; i++)
        {
            objects[i] = m_LeaderboardHighScoresScrollList.GetItem(i).gameObject;
            // Rows are hidden now because their destruction comes later, after ClearList.
            objects[i].SetActive(false);
        }
		
        m_LeaderboardHighScoresScrollList.ClearList(false);
		
        // Delete all the objects after the clear list
        GameManager.Instance.DestroyGameObjects(objects);
    }
	
    // -------------------
    // Show Leaderboard
    // -------------------
    
    void ShowLeaderboard()
    {
        // Opens the platform's own leaderboard view for the selected board's mapped ID.
        GooglePlayBinding.DoShowSingleLeaderboard(GooglePlayHelper.GetGooglePlayLeaderboardId(SelectedLeaderboardType));
    }
    
    void MoveToStart()
    {
        // Jump to the start
        m_LeaderboardIDSelectionScrollList.ScrollToItem(0, 0.5f);
        
        // Refresh the list
        UpdateScrollList(SelectedLeaderboardType);
        
        // Sanity
        m_PreviousSelectedItem = CurrentItem;
        // Recorded here so the next Update does not see a change and load the same board a second
        // time.
        UpdateArrows(0);
    }
    
    // -------------------
    // Move Left
    // -------------------
    
    // This is called when the scroll-left button is clicked ...
    void MoveLeft()
    {
        // Find the array index
        IUIListObject selectedItem = CurrentItem;
        int currentIndex = GetIndexInArray(selectedItem, m_LeaderboardIDSelectionScrollList);

        // Update the high-score arrows in this frame so the user feels they were more responsive
        UpdateArrows(currentIndex - 1);
        
        // only scroll the list if the index is greater than 0
        if(currentIndex > 0)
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
        IUIListObject selectedItem = CurrentItem;
        int currentIndex = GetIndexInArray(selectedItem, m_LeaderboardIDSelectionScrollList);
	
        // Update the high-score arrows in this frame so the user feels they were more responsive
        UpdateArrows(currentIndex + 1);
	
        if(currentIndex < m_LeaderboardIDSelectionScrollList.sceneItems.Length -1)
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
		
        if(currentIndex == 0)
        {
            m_LeftButton.Hide(true);
        }
        else if (currentIndex == m_LeaderboardIDSelectionScrollList.Count - 1)
        {
            m_RightButton.Hide(true);
        }
    }
	
    /// <summary>
    /// Matches by GameObject against the list's items and returns -1 when nothing matches.
    /// </summary>
    int GetIndexInArray(IUIListObject obj, UIScrollList scrollList)
    {
        for (int i = 0; i < scrollList.Count; i++)
        {
            if (obj.gameObject == scrollList.GetItem(i).gameObject)
            {
                return i;
            }
        }
        
        Debug.Log("Error finding array index for " + obj);
        
        return -1;
    }
}
