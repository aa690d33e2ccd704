using System.Collections.Generic;
using System.Text;

//
// The definition of a Room that holds information such as
//  Players, Exclusive bit, etc.
//
public class RoomConfig
{
	List<string>		m_PlayersToInvite = null;		// This is a list of G+ ids to invite to this room
    bool                m_UseAutoMatch = false;         // Boolean denoting if we should use auto match criteria
    int                 m_MinAutoMatchPlayers;          // This is the min number of players to auto-match with
    int                 m_MaxAutoMatchPlayers;          // This is the max number of players to auto-match with
    long                m_ExclusiveBitMask;             // The Exclusive Bit Mask to use of players to auto-match with

	public RoomConfig()
	{
	}

    /// <summary>
    /// The list is stored by reference, not copied, so later changes by the caller appear in the
    /// comma-separated output.
    /// </summary>
    public void SetPlayersToInvite(List<string> a_PlayersToInvite)
    {
        m_PlayersToInvite = a_PlayersToInvite;
    }

    /// <summary>
    /// Turns auto-match on; min and max are stored as given, with no check that min &lt;= max.
    /// </summary>
    public void SetAutoMatchCriteria(int a_MinAutoMatchPlayers, int a_MaxAutoMatchPlayers, long a_ExclusiveBitMask)
    {
        m_UseAutoMatch = true;
        m_MinAutoMatchPlayers = a_MinAutoMatchPlayers;
        m_MaxAutoMatchPlayers = a_MaxAutoMatchPlayers;
        m_ExclusiveBitMask = a_ExclusiveBitMask;
    }
    
    /// <summary>
    /// Only clears the flag; the stored min, max and mask remain until the next
    /// SetAutoMatchCriteria call.
    /// </summary>
    public void DontUseAutoMatch()
    {
        m_UseAutoMatch = false;
    }

    /// <summary>
    /// A null or empty list gives an empty string; ["a","b","c"] gives "a,b,c".
    /// </summary>
    public string GetCommaSeparatedPlayersToInvite()
    {
        StringBuilder sb = new StringBuilder();
        if (m_PlayersToInvite != null)
        {
            for (int iter = 0;iter < m_PlayersToInvite.Count;iter++)
            {
                sb.Append(m_PlayersToInvite[iter]);

                // Skips the separator after the last entry so there is no trailing comma.
                if (iter != m_PlayersToInvite.Count -1)
                {
                    sb.Append(",");
                }
            }
        }
        return sb.ToString();
    }
}
