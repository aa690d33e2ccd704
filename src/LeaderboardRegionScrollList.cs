/*
 * Tracks which region is current in a snapping scroll list of RegionItem objects and reports it to
 * LeaderboardManager.RegionSelected. As with the leaderboard picker in
 * LeaderboardRegionScoresLoader, Update waits two frames and scrolls to the first item. It then
 * reports again whenever a different item becomes current, and the left and right arrows are
 * hidden at the ends. OnLeaderboardsDisabled re-arms the two-frame start.
 */
using UnityEngine;

public class LeaderboardRegionScrollList : MonoBehaviour
{
	public UIScrollList m_ScrollList ;
	private int m_FrameNum = 0;
	private bool m_UpdatedPosition = false;
	public UIButton m_LeftButton = null;
	public UIButton m_RightButton = null;
	private IUIListObject m_PreviousSelectedItem = null;

	void OnEnable()
	{
		// Reported only when a manager instance exists. With none, the first report comes from
		// MoveToStart.
		if(LeaderboardManager.Instance != null)
		{
			LeaderboardManager.Instance.RegionSelected(SelectedRegion);
		}
	}

	public void OnApplicationPause(bool paused)
	{
		// On resume the shared cache is cleared and the current region is reported again.
		if (paused == false)
		{
			LeaderboardManager.Instance.m_LeaderboardCache.ClearCacheOnResume();

			LeaderboardManager.Instance.RegionSelected(SelectedRegion);
		}
	}

	public void OnLeaderboardsDisabled()
	{
		m_FrameNum = 0;
		m_UpdatedPosition = false;
	}

	/// <summary>
	/// Global is returned when there is no current item or the item has no RegionItem.
	/// </summary>
	public ServerManager.RegionName SelectedRegion
	{
		get
		{
			IUIListObject item = CurrentItem ;
			
			if(item == null)
				return ServerManager.RegionName.Global;
			
			RegionItem regionItem = item.gameObject.GetComponent<RegionItem>();
			
			if(regionItem != null)
			{
				return regionItem.m_Region;
			}

			return ServerManager.RegionName.Global ;
		}
	}

	/// <summary>
	/// Falls back in order: snapped item, selected item, then the first item.
	/// </summary>
	public IUIListObject CurrentItem
	{
		get
		{
			IUIListObject item = m_ScrollList.SnappedItem ;
				
			if(item == null)
				item = m_ScrollList.SelectedItem ;

			if(item == null)
				item = m_ScrollList.GetItem(0);

			return item ;

		}
	}

	int CurrentIndex
	{
		get
		{
			return GetIndexInArray(CurrentItem , m_ScrollList.sceneItems);
		}
	}

	void Update()
	{
		// The second Update runs MoveToStart and records the current item, so the change check
		// below starts from that item.
		if(m_UpdatedPosition == false)
		{
			m_FrameNum ++;
			if(m_FrameNum >= 2)
			{
				MoveToStart();	
				m_UpdatedPosition = true;
				m_PreviousSelectedItem = CurrentItem;
			}
		}
		else
		{	
			IUIListObject currentItem = CurrentItem ;

			// Reference comparison: the manager hears only when a different item becomes current.
			if(m_PreviousSelectedItem != currentItem)
			{
				LeaderboardManager.Instance.RegionSelected(SelectedRegion);

				m_PreviousSelectedItem = currentItem;

				UpdateArrows(GetIndexInArray(CurrentItem , m_ScrollList.sceneItems));			
			}
		}
	}
	
	void MoveToStart()
	{
		m_ScrollList.ScrollToItem(0 , 0.5f);
		
		UpdateArrows(0);

		LeaderboardManager.Instance.RegionSelected(SelectedRegion);
	}


	void MoveLeft()
	{
		// Moves pass 0.75f as ScrollToItem's second argument, against 0.5f for the first-item
		// scroll. The arrows are set for the target index even when no scroll happens.
		int currentIndex = GetIndexInArray(CurrentItem , m_ScrollList.sceneItems);
		
		if(currentIndex > 0)
		{
			m_ScrollList.ScrollToItem(currentIndex - 1 , 0.75f);
		}

		UpdateArrows(currentIndex - 1);
	}
	
	void MoveRight()
	{	
		int currentIndex = GetIndexInArray(CurrentItem , m_ScrollList.sceneItems);
		
		if(currentIndex < (m_ScrollList.sceneItems.Length - 1))
		{
			m_ScrollList.ScrollToItem(currentIndex + 1 , 0.75f);
		}
		
		UpdateArrows(currentIndex + 1);
	}



	void UpdateArrows(int currentIndex)
	{		
		m_LeftButton.Hide (false);
		m_RightButton.Hide (false);
		
		if(currentIndex == 0)
		{
			m_LeftButton.Hide (true);
		}
		else if(currentIndex == m_ScrollList.sceneItems.Length - 1)
		{
			m_RightButton.Hide (true);
		}
	}
	
	int GetIndexInArray(IUIListObject obj , GameObject[] array)
	{		
		for(int i=0;i<array.Length;i++)
		{
			// Matches the item's GameObject against the scene items. When it is absent, a log line
			// is written and -1 is returned.
			if(obj.gameObject == array[i])
			{
				return i;
			}
		}
		
		Debug.Log("Error finding array index for " + obj);
		
		return -1;
	}
}
