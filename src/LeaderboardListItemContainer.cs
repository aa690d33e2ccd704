using UnityEngine;

public class LeaderboardListItemContainer : MonoBehaviour 
{	
    public PackedSprite m_FirstSprite;
    public PackedSprite m_SecondSprite;
    public PackedSprite m_ThirdSprite;
	
    public PackedSprite m_NormalBackground;
    public PackedSprite m_CurrentPlayerBackground;

    public SpriteText m_PlayerRank;
    public SpriteText m_PlayerName;
    public SpriteText m_PlayerScore;
    public SpriteText m_PlayerTitle;

    public SpriteText m_PlayerFaction;
	
    /// <summary>
    /// Initialize the specified aggregate.
    /// This is used specifically for the faction leaderboards
    /// </summary>
    /// <param name='aggregate'>
    /// Aggregate.
    /// </param>
    public void Initialise(LeaderboardAggregate aggregate)
    {
        // A faction row counts as the current player's when its team name matches the player's
        // faction name.
        bool isCurrentPlayer = false;
		
        // Check to see if I am in it
        if(aggregate.m_TeamName == GameManager.Instance.FactionName)
        {
            isCurrentPlayer = true;	
        }
        
        // Pass it in
        Initialise(aggregate.RankInt, aggregate.m_TeamName, string.Empty, aggregate.ScoreInt, aggregate.m_Leaderboard, isCurrentPlayer);
    }
    
    /// <summary>
    /// For a user row matching the player's ID, the faction shown comes from GameManager rather
    /// than from the entry.
    /// </summary>
    public void Initialise(string userID, int rank, string name, string factionName, int score, ServerManager.LeaderboardId leaderboardId)
	{
        bool isCurrentPlayer = false;
        // Check to see if I am in it
        if(userID == GameManager.Instance.UserID)
        {
            isCurrentPlayer = true;
            factionName = GameManager.Instance.FactionName;
        }
        
        // Pass it in
        Initialise(rank, name, factionName, (float) score, leaderboardId, isCurrentPlayer);
    }
    
	public void Initialise(int rank, string name, string factionName, float score, ServerManager.LeaderboardId leaderboardId, bool isCurrentPlayer)
	{
        // Work out the background stuffs
        if(isCurrentPlayer == true)
        {
            // Backgrounds are hidden by scaling them to zero, so only one of the two stays
            // visible.
            m_NormalBackground.transform.localScale = Vector3.zero;
        }
        else
        {
            m_CurrentPlayerBackground.transform.localScale = Vector3.zero;
        }
        
        // Set the names
        string m_CurrentText1 = string.Empty;
        string m_CurrentText2 = string.Empty;
        string m_CurrentText3 = string.Empty;
		
        // The current player's colours override the place colours even for ranks 1 to 3, but the
        // place icon is still handled below.
        if(isCurrentPlayer == true)
		{
			m_CurrentText1 = "[#FFFFFF]";
			m_CurrentText2 = "[#FFFFFF]";
			m_CurrentText3 = "[#FFFFFF]";
		}
        else if(rank == 1)
        {
            // Gold
            m_CurrentText1 = "[#FFEF5B]";
            m_CurrentText2 = "[#FFEA00]";
            m_CurrentText3 = "[#FFF99B]";
        }
        else if(rank == 2)
        {
            // Silver
            m_CurrentText1 = "[#B5C7CC]";
            m_CurrentText2 = "[#E3F7FF]";
            m_CurrentText3 = "[#E6F7FA]";
        }
        else if(rank == 3)
        {
            // Bronze
            m_CurrentText1 = "[#DCA14F]";
            m_CurrentText2 = "[#B27934]";
            m_CurrentText3 = "[#F1C583]";
        }
        else
        {
            // Default
            m_CurrentText1 = "[#5BCFFF]";
            m_CurrentText2 = "[#009BFF]";
            m_CurrentText3 = "[#ABECFF]";
        }
        
        // Add some padding
        m_CurrentText1 = m_CurrentText1+ ' ';
        m_CurrentText2 = m_CurrentText2 + ' ';
        m_CurrentText3 = m_CurrentText3 + ' ';
		
        // Special hack for when we want to not show the rank...
        if(rank == -1)
        {
            m_PlayerRank.Text = string.Empty;
            m_PlayerRank.Hide(true);
        }
        else
        {
            m_PlayerRank.Text = m_CurrentText3 + rank.ToString();
        }
		
        // Work out the thumbnails
        if(rank == 1)
        {
            // For ranks 1 to 3, only the matching icon is moved 0.1 along -z; the other two are
            // left as they are.
            m_FirstSprite.transform.Translate(0, 0, -0.1f);
        }
        else if(rank == 2)
        {
            m_SecondSprite.transform.Translate(0, 0, -0.1f);
        }
        else if(rank == 3)
        {
            m_ThirdSprite.transform.Translate(0, 0, -0.1f);
        }
		// Hide the icons otherwise
		else
		{
            // Every other rank, including -1, hides all three icons by scaling them to zero.
            m_FirstSprite.gameObject.transform.localScale = Vector3.zero;
            m_SecondSprite.gameObject.transform.localScale = Vector3.zero;
            m_ThirdSprite.gameObject.transform.localScale = Vector3.zero; 		
		}

        // All three
        m_PlayerName.Text = m_CurrentText1 + name;
        if(factionName != null)
        {
            m_PlayerFaction.Text = m_CurrentText2 + factionName;
        }
        else
        {
           m_PlayerFaction.Text = string.Empty; 
        }
        // Whole scores print with no decimals and others with one, e.g. 1200 gives "1,200" and
        // 12.5 gives "12.5"; separators follow the current culture.
        int intScore = (int) score; // do this so it doesnt print N1 (1 decimal point 
        if(intScore == score)
        {
            m_PlayerScore.Text = m_CurrentText3 + score.ToString("N0"); // score should be all formatted nicely in here...
        }
        else
        {
            m_PlayerScore.Text = m_CurrentText3 + score.ToString("N1"); // score should be all formatted nicely in here...
        }

        // The title uses the truncated score, e.g. 12 for 12.5.
        Util.PlayerTitle playerTitle = new Util.PlayerTitle(leaderboardId, rank, intScore);
        m_PlayerTitle.Text = m_CurrentText3 + playerTitle.TitleString;
	}	
}
