/*
 * Marks a selection-list entry with the leaderboard and aggregate type that the score loaders
 * request.
 */
using UnityEngine;

public class LeaderboardItem : MonoBehaviour 
{
    public ServerManager.LeaderboardId m_LeaderboardType;
    public ServerManager.AggregateType m_AggregateType;
	
    public UIScrollList m_ScrollList;
	
    public bool m_AndroidOnly;
	
    void Start()
    {
    }
}
