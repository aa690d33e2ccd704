using UnityEngine;


public class LeaderboardManager : MonoBehaviour
{
	public GameObject globalDisplay;
	public GameObject[] mapSpritesOn;
	public GameObject[] mapSpritesOff;
	public PackedSprite[] globalRegionSprites1;
	public PackedSprite[] globalRegionSprites2;
	public PackedSprite[] globalRegionSprites3;
	public PackedSprite[] globalRegionSprites4;
	public SpriteText m_TotalKillsCount;
	public SpriteText m_TotalSavesCount;
	public SpriteText m_CapitaKillsCount;
	public SpriteText m_CapitaSavesCount;
	public SpriteText m_TotalKillsRank;
	public SpriteText m_TotalSavesRank;
	public SpriteText m_CapitaKillsRank;
	public SpriteText m_CapitaSavesRank;
	public SpriteText m_TopFactionTotalKills;
	public SpriteText m_TopFactionTotalSaves;
	public SpriteText m_TopFactionCapitaKills;
	public SpriteText m_TopFactionCapitaSaves;
	public GameObject regionDisplay;
	public UIScrollList regionList;
	public LeaderboardRegionScrollList m_LeaderboardRegionScrollList;

	ServerManager.RegionName m_SelectedRegion = ServerManager.RegionName.Global;

	public LeaderboardCache m_LeaderboardCache;

	private static LeaderboardManager m_Instance;

	public static LeaderboardManager Instance
	{
		get
		{
			return m_Instance;
		}
	}
	
	protected void Awake()
	{
		m_Instance = this;
	}

	public void OnLeaderboardsDisabled()
	{
		m_LeaderboardRegionScrollList.OnLeaderboardsDisabled();
	}

	public void RegionSelected(ServerManager.RegionName selectedRegion)
	{
		// Change the map picture highlight.
		m_SelectedRegion = selectedRegion;
		foreach (GameObject mapSpriteOff in mapSpritesOff)
		{
			((SpriteBase)mapSpriteOff.GetComponent(typeof(PackedSprite))).Hide(false);
		}
		foreach (GameObject mapSpriteOn in mapSpritesOn)
		{
			((SpriteBase)mapSpriteOn.GetComponent(typeof(PackedSprite))).Hide(true);
		}
		int regionIndex = (int)selectedRegion;
		if (regionIndex > 0
			&& regionIndex < mapSpritesOn.Length + 1
			&& regionIndex < mapSpritesOff.Length + 1)
		{
			((SpriteBase)mapSpritesOn[regionIndex - 1].GetComponent(typeof(PackedSprite))).Hide(false);
			((SpriteBase)mapSpritesOff[regionIndex - 1].GetComponent(typeof(PackedSprite))).Hide(true);
		}


		m_LeaderboardCache.LoadAllFactionDataForRegion(m_SelectedRegion);
		UpdateStats();
	}

	public void UpdateStats()
	{
		float yourKillsSum = m_LeaderboardCache.GetLeaderboardAggregateData(m_SelectedRegion, ServerManager.LeaderboardId.TotalKills, ServerManager.AggregateType.Sum);
		float yourSavesSum = m_LeaderboardCache.GetLeaderboardAggregateData(m_SelectedRegion, ServerManager.LeaderboardId.Saves, ServerManager.AggregateType.Sum);
		float yourKillsAveragePerUser = m_LeaderboardCache.GetLeaderboardAggregateData(m_SelectedRegion, ServerManager.LeaderboardId.TotalKills, ServerManager.AggregateType.Average);
		float yourSavesAveragePerUser = m_LeaderboardCache.GetLeaderboardAggregateData(m_SelectedRegion, ServerManager.LeaderboardId.Saves, ServerManager.AggregateType.Average);
		m_TotalKillsCount.Text = yourKillsSum < 0 ? "Loading..." : yourKillsSum.ToString("N0");
		m_TotalSavesCount.Text = yourSavesSum < 0 ? "Loading..." : yourSavesSum.ToString("N0");
		m_CapitaKillsCount.Text = yourKillsAveragePerUser < 0 ? "Loading..." : yourKillsAveragePerUser.ToString("N1");
		m_CapitaSavesCount.Text = yourSavesAveragePerUser < 0 ? "Loading..." : yourSavesAveragePerUser.ToString("N1");


		// Handle global ranks.
		if (m_SelectedRegion == ServerManager.RegionName.Global)
		{
			ServerManager.RegionName topRegionTotalKills = m_LeaderboardCache.GetHighestRankedRegion(ServerManager.LeaderboardId.TotalKills, ServerManager.AggregateType.Sum);
			ServerManager.RegionName topRegionTotalSaves = m_LeaderboardCache.GetHighestRankedRegion(ServerManager.LeaderboardId.Saves, ServerManager.AggregateType.Sum);
			ServerManager.RegionName topRegionCapitaKills = m_LeaderboardCache.GetHighestRankedRegion(ServerManager.LeaderboardId.TotalKills, ServerManager.AggregateType.Average);
			ServerManager.RegionName topRegionCapitaSaves = m_LeaderboardCache.GetHighestRankedRegion(ServerManager.LeaderboardId.Saves, ServerManager.AggregateType.Average);
			m_TotalKillsRank.Text = "1. "+ServerManager.GetFullStringFromRegionName(topRegionTotalKills);
			m_TotalSavesRank.Text = "1. "+ServerManager.GetFullStringFromRegionName(topRegionTotalSaves);
			m_CapitaKillsRank.Text = "1. "+ServerManager.GetFullStringFromRegionName(topRegionCapitaKills);
			m_CapitaSavesRank.Text = "1. "+ServerManager.GetFullStringFromRegionName(topRegionCapitaSaves);
		}
		else
		{
			int yourKillsRank = m_LeaderboardCache.GetLeaderboardAggregateRank(m_SelectedRegion, ServerManager.LeaderboardId.TotalKills, ServerManager.AggregateType.Sum);
			int yourSavesRank = m_LeaderboardCache.GetLeaderboardAggregateRank(m_SelectedRegion, ServerManager.LeaderboardId.Saves, ServerManager.AggregateType.Sum);
			int yourKillsAverageRank = m_LeaderboardCache.GetLeaderboardAggregateRank(m_SelectedRegion, ServerManager.LeaderboardId.TotalKills, ServerManager.AggregateType.Average);
			int yourSavesAverageRank = m_LeaderboardCache.GetLeaderboardAggregateRank(m_SelectedRegion, ServerManager.LeaderboardId.Saves, ServerManager.AggregateType.Average);
			m_TotalKillsRank.Text = yourKillsRank < 0 ? "Loading..." : "Rank: " + yourKillsRank.ToString();
			m_TotalSavesRank.Text = yourSavesRank < 0 ? "Loading..." : "Rank: " + yourSavesRank.ToString();
			m_CapitaKillsRank.Text = yourKillsAverageRank < 0 ? "Loading..." : "Rank: " + yourKillsAverageRank.ToString();
			m_CapitaSavesRank.Text = yourSavesAverageRank < 0 ? "Loading..." : "Rank: " + yourSavesAverageRank.ToString();
		}

		string defaultString = "-";
		LeaderboardAggregate topFactionTotalKills = m_LeaderboardCache.GetHighestRankedFaction(m_SelectedRegion, ServerManager.LeaderboardId.TotalKills, ServerManager.AggregateType.Sum);
		LeaderboardAggregate topFactionTotalSaves = m_LeaderboardCache.GetHighestRankedFaction(m_SelectedRegion, ServerManager.LeaderboardId.Saves, ServerManager.AggregateType.Sum);
		LeaderboardAggregate topFactionCapitaKills = m_LeaderboardCache.GetHighestRankedFaction(m_SelectedRegion, ServerManager.LeaderboardId.TotalKills, ServerManager.AggregateType.Average);
		LeaderboardAggregate topFactionCapitaSaves = m_LeaderboardCache.GetHighestRankedFaction(m_SelectedRegion, ServerManager.LeaderboardId.Saves, ServerManager.AggregateType.Average);
		if (topFactionTotalKills == null)
		{
			m_TopFactionTotalKills.Text = defaultString;
		}
		else
		{
			m_TopFactionTotalKills.Text = "1. " + topFactionTotalKills.m_TeamName;
		}
		if (topFactionTotalSaves == null)
		{
			m_TopFactionTotalSaves.Text = defaultString;
		}
		else
		{
			m_TopFactionTotalSaves.Text = "1. " + topFactionTotalSaves.m_TeamName;
		}
		if (topFactionCapitaKills == null)
		{
			m_TopFactionCapitaKills.Text = defaultString;
		}
		else
		{
			m_TopFactionCapitaKills.Text = "1. " + topFactionCapitaKills.m_TeamName;
		}
		if (topFactionCapitaSaves == null)
		{
			m_TopFactionCapitaSaves.Text = defaultString;
		}
		else
		{
			m_TopFactionCapitaSaves.Text = "1. " + topFactionCapitaSaves.m_TeamName;
		}

	}

	
	void ShowAchievements()
	{
		#if UNITY_ANDROID
		GooglePlayBinding.DoShowAllAchievements();
		#endif
    }
}
