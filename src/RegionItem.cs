/*
 * Tags a list entry with the region that LeaderboardRegionScrollList reads when it becomes
 * current.
 */
using UnityEngine;

public class RegionItem : MonoBehaviour
{
	public ServerManager.RegionName m_Region;
}
