/*
 * Counts free sniper slots on one roof: Awake starts the count at the number of covers, and spawn
 * and kill reports lower and raise it.
 */
using UnityEngine;

public class RoofManager : MonoBehaviour
{
    public int m_RoofIndex = 0;

    // These should be the sniper cover point on a roof
    public cvr_Cover[] m_Covers;

    [HideInInspector]
    public int m_MaxPositions = 0;

    [HideInInspector]
    public int m_CurrentFree = 0;

	void Awake()
    {
        m_MaxPositions = m_Covers.Length;
        m_CurrentFree = m_MaxPositions;
    }

    public void MarkSniperSpawned()
    {
        m_CurrentFree--;
    }

    public void MarkSniperKilled()
    {
        m_CurrentFree++;
    }

    public bool HasFreeSpace()
    {
        return m_CurrentFree > 0;
    }

    public cvr_Cover GetFreeCover()
    {
        // Returns the first cover in array order that is not flagged m_BeingUsed, or null when the
        // count is not positive or every cover is flagged.
        if(HasFreeSpace())
        {
            for(int i = 0; i < m_Covers.Length; i++)
            {
                if(!m_Covers[i].m_BeingUsed)
                {
                    return m_Covers[i];
                }
            }
        }

        return null;
    }
}
