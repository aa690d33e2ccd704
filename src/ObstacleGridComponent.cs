using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One obstacle grid: keeps the footprints registered with it (through ObstacleGridManager) and
/// rasterizes them into its path grid, so paths planned on that grid go around them and cover
/// points can test IsBlocked. The grid is m_PathManager's grid, the one the units steer on.
/// </summary>
[AddComponentMenu("Game Systems/Path Finding/Obstacle Grid")]
public class ObstacleGridComponent : MonoBehaviour
{
	/// <summary>
	/// The four footprint families; index i matches m_FootprintTags[i] and the manager's lists.
	/// </summary>
	public enum FootprintTypes
	{
		Ground = 0,
		Building,
		Roof,
		Dynamic
	}

	public static string[] m_FootprintTags = { "FootprintGround", "FootprintBuilding", "FootprintRoof", "FootprintDynamic" };

	// Which footprint families this grid takes; one flag per FootprintTypes value.
	public bool[] m_SelectedTags = { true, false, false, true };

	public PathManagerComponent m_PathManager;

	public PathGrid m_pathGrid;

	private List<FootprintComponent> m_Footprints = new List<FootprintComponent>();
	private List<int> m_BlockedCells = new List<int>();
	private bool m_Dirty = true;
	private bool m_HasRasterized = false;

	void Awake()
	{
		m_pathGrid = m_PathManager.GetPathGrid();
	}

	public bool GetSelectedTag(int a_TypeIndex)
	{
		return m_SelectedTags[a_TypeIndex];
	}

	public void AddFootprint(FootprintComponent a_Footprint)
	{
		if(a_Footprint != null && !m_Footprints.Contains(a_Footprint))
		{
			m_Footprints.Add(a_Footprint);
			m_Dirty = true;
		}
	}

	public void RemoveFootprint(FootprintComponent a_Footprint)
	{
		if(m_Footprints.Remove(a_Footprint))
		{
			m_Dirty = true;
		}
	}

	public void MarkDirtyFootprint(FootprintComponent a_Footprint)
	{
		m_Dirty = true;
	}

	/// <summary>
	/// Clears the cells this grid blocked last time and blocks the cells under every registered
	/// footprint again. Without a_Force it does nothing unless a footprint was added, removed or
	/// marked dirty since the last pass.
	/// </summary>
	public void Rasterize(bool a_Force)
	{
		if(!a_Force && !m_Dirty)
			return;

		for(int i = 0; i < m_BlockedCells.Count; i++)
		{
			m_pathGrid.RemoveBlocker(m_BlockedCells[i]);
		}
		m_BlockedCells.Clear();

		for(int i = m_Footprints.Count - 1; i >= 0; i--)
		{
			FootprintComponent footprint = m_Footprints[i];
			if(footprint == null)
			{
				m_Footprints.RemoveAt(i);
				continue;
			}

			footprint.GetCoveredCells(m_pathGrid, m_BlockedCells);
		}

		for(int i = 0; i < m_BlockedCells.Count; i++)
		{
			m_pathGrid.AddBlocker(m_BlockedCells[i]);
		}

		m_Dirty = false;
		m_HasRasterized = true;
	}

	public bool HasRasterized()
	{
		return m_HasRasterized;
	}

	/// <summary>
	/// The first pass runs on the first frame, after ObstacleGridManager.Start registered the
	/// static scenery; later passes follow changes and moving dynamic footprints.
	/// </summary>
	void Update()
	{
		if(!m_Dirty)
		{
			for(int i = 0; i < m_Footprints.Count; i++)
			{
				if(m_Footprints[i] != null && m_Footprints[i].m_Dynamic && m_Footprints[i].HasMovedSinceRasterized())
				{
					m_Dirty = true;
					break;
				}
			}
		}

		if(m_Dirty)
			Rasterize(true);
	}
}
