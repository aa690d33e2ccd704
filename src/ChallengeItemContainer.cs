/*
 * Shows one challenge row: Initialise sets its id and name text and colour, and the first Update
 * then pushes the completion state to a disabled toggle button.
 */
using System.Runtime;
using UnityEngine;

public class ChallengeItemContainer : MonoBehaviour
{
	public SpriteText m_ChallengeId;
	public SpriteText m_ChallengeName;
	public UIStateToggleBtn m_CompleteBtn;
	
	
	public Color incompleteChallengeTextColour;
	public Color incompleteSelectedChallengeTextColour;
	public Color completeChallengeTextColour;
	
	private bool bUpdated; //Workaround for UIButton controlIsEnabled pre-Update state weirdness
	private int currStatus;
	
	public void Initialise( string challengeId, string name, bool bIsComplete, bool bIsCurrent)
	{
		Color currTextColour;
		
		if( !bIsComplete )
		{
			currStatus = 0;
			currTextColour = incompleteChallengeTextColour;
		}
		else 
		{
			currStatus = 1;
			currTextColour = completeChallengeTextColour;
		}
		
		// Being current overrides both other colours, so a complete current row still uses the
		// selected colour while its toggle shows complete.
		if( bIsCurrent )
		{
			currTextColour = incompleteSelectedChallengeTextColour;
		}
		
		m_ChallengeId.Text = challengeId;
		m_ChallengeName.Text = name;
		
		m_ChallengeId.SetColor( currTextColour );
		m_ChallengeName.SetColor( currTextColour );
	}
	
	void Update()
	{
		// Runs once: the toggle gets state 0 for incomplete or 1 for complete, as chosen in
		// Initialise.
		if ( !bUpdated )
		{
			m_CompleteBtn.controlIsEnabled = false;
			m_CompleteBtn.SetToggleState( currStatus );
			
			bUpdated = true;
		}
	}
}
