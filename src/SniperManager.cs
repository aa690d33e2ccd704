/*
 * Picks roofs for sniper spawns among the assigned RoofManagers and forwards spawn and death
 * reports to the matching one.
 */
using System.Collections.Generic;
using UnityEngine;

public class SniperManager : MonoBehaviour
{
    public RoofManager[] m_RoofManagers;

    /// <summary>
    /// Gathers the m_RoofIndex of each roof with free space and returns one at random, or -1 when
    /// none has space.
    /// </summary>
    public int GetRandomFreeRoof()
    {
        List<int> eligibleRooves = new List<int>();

        foreach(RoofManager roofManager in m_RoofManagers)
        {
            if(roofManager.HasFreeSpace())
            {
                eligibleRooves.Add(roofManager.m_RoofIndex);
            }
        }

        if(eligibleRooves.Count > 0)
        {
            return eligibleRooves[Random.Range(0, eligibleRooves.Count)];
        }

        return -1;
    }

    /// <summary>
    /// Indexes the array directly by roof index, so each manager's m_RoofIndex must equal its
    /// position in m_RoofManagers.
    /// </summary>
    public void ReportSniperDeath(int a_RoofIndex)
    {
        m_RoofManagers[a_RoofIndex].MarkSniperKilled();
    }

    public void ReportSniperSpawn(int a_RoofIndex)
    {
        m_RoofManagers[a_RoofIndex].MarkSniperSpawned();
    }
}
