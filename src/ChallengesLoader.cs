using UnityEngine;
using System.Collections;

/// <summary>
/// Fills the challenge scroll list one item per frame each time the panel is opened.
/// </summary>
public class ChallengesLoader : MonoBehaviour
{
	public UIScrollList m_ChallengesScrollList;
	public GameObject m_ChallengeListItemContainerPrefab;
	
	private int m_FrameNum = 0;
	
	private bool m_UpdatedPosition = false;
	
	private int m_CurrentCoroutineID = 0;
	
	public ChallengeManager challengeMgr;
	
	//----------
	// Methods (Private)
	//----------
	
	void OnEnable()
	{
		Google.analytics.logPageView("/RazorSalvation_Menu_Click_Challenges");
	}
    
    /// <summary>
    /// Resetting these makes the list rebuild from empty on the next open.
    /// </summary>
    void OnDisable()
    {
		// Reset Vars
		m_FrameNum = 0;
		m_UpdatedPosition = false;
		m_CurrentCoroutineID = 0;
		
		// Reset ScrollList on KILL
		m_ChallengesScrollList.ClearList(true);
    }
	
	// Fill the scroll list a couple of frames after this panel is shown
	void Update()
	{
		// We only need to do this check the first time we unhide this panel
		if (m_UpdatedPosition == false)
		{
			m_FrameNum++;
			
			// When frame 2 is reached, update the scroll list
			if (m_FrameNum >= 2)
			{
				MoveToStart();
				
				// Reset the update status
				m_UpdatedPosition = true;
			}
		}
	}
	
	private void MoveToStart()
	{
		UpdateScrollList();
	}

	int GetIndexInArray(IUIListObject obj, GameObject[] array)
	{
		for (int i = 0; i < array.Length; i++)
		{
			if (((obj as IUIObject).gameObject) == array[i])
			{
				return i;
			}
		}
		
		Debug.Log("Error finding array index for " + obj);
		// Returns -1 when the object is not in the array.
		return -1; // Should never have called this if object not at least on in array
	}
	
    private void UpdateScrollList()
    {
		// First, update our coroutine ID.
		m_CurrentCoroutineID++;
		
        // Lets make sure not to get duplicate items..
		m_ChallengesScrollList.ClearList(true);
		
        // Now setup the items
		StartCoroutine(AddItemsToScrollListDelayed(m_CurrentCoroutineID));
    }
	
	
	//----------
	// Methods (Coroutines)
	//----------
	
	/// <summary>
	/// This is a coroutine method which adds an item to the scroll list every frame.
	/// </summary>
	/// <param name="coroutineId">
	/// The ID of this run; the coroutine stops once a newer run has started.
	/// </param>
	IEnumerator AddItemsToScrollListDelayed(int coroutineId)
    {
		// Hold off positioning items immediately until the last few items are added.
		m_ChallengesScrollList.positionItemsImmediately = false;   
		
		for (int i = 0; i < challengeMgr.challenges.Count; i++)
		{
			// Positioning is switched back on for roughly the last five items; with fewer than
			// five challenges it is switched on again only when the next run starts.
			if(i == challengeMgr.challenges.Count - 5){
				 m_ChallengesScrollList.positionItemsImmediately = true;
			}
			// Only instantiate and set if its not a "virtual" challenge which denotes that no more challenges remain
			if (challengeMgr.challenges[i].type != ChallengeManager.ChallengeType.NoMoreChallenges)
			{
				// Add item to the scroll list.
				GameObject newItem = (GameObject)Instantiate(m_ChallengeListItemContainerPrefab);
				ChallengeItemContainer newItemContainer = newItem.GetComponent<ChallengeItemContainer>();

				// Set item container's details
				newItemContainer.Initialise((i + 1).ToString(),
											challengeMgr.challenges[i].GetChallengeStandardDesc(),
											challengeMgr.challenges[i].IsComplete(),
											challengeMgr.IsCurrent(i));
				
				// Add to the scroll list
				m_ChallengesScrollList.AddItem(newItem);
			}
			
			// Wait for next frame so we don't instantiate 1000 objects in one go (which could cause performance issues)
			yield return null;
			
			// Check coroutine number to see if this coroutine is still valid. If not, it should stop here.
			if (coroutineId != m_CurrentCoroutineID)
			{
				break;
			}
		}
    }
}
