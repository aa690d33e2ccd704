/*
 * Opens the Game Center all-time leaderboard when ShowLeaderboards is called, after logging an
 * analytics page view. On any platform other than iPhone, the object deactivates itself and all
 * its children on enable, hiding this entry point. The login handlers unhook both Game Center
 * events before acting, so each registration gets at most one response. On success the board is
 * shown, and a differing local user ID only logs a warning.
 */
using UnityEngine;

public class ShowGameCenterLeaderboards : MonoBehaviour
{
	void OnEnable()
	{
		if(Application.platform != RuntimePlatform.IPhonePlayer)
		{			
			gameObject.SetActiveRecursively(false);
		}
	}
	
	public void ShowLeaderboards()
	{
		Google.analytics.logPageView("/RazorSalvation_Menu_Click_GameCenter");
		
		ShowGCLeaderboard();
	}

	void ShowGCLeaderboard()
	{
		GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
	}
	
	void RegisterGameCenterCallbacks()
	{		
		GameCenterManager.playerAuthenticated += GameCenterLoginSuccess;
		GameCenterManager.playerFailedToAuthenticate += GameCenterLoginFailed;
	}
	
	void DeregisterGameCenterCallbacks()
	{
		GameCenterManager.playerAuthenticated -= GameCenterLoginSuccess;
		GameCenterManager.playerFailedToAuthenticate -= GameCenterLoginFailed;
	}
	
	void GameCenterLoginSuccess()
	{			
		DeregisterGameCenterCallbacks();
		Debug.Log("LEADERBOARD - GameCenter login was successful! Showing the leaderboards now.");
		ShowGCLeaderboard();
		
		if(GameManager.Instance.UserID != GameCenterBinding.playerIdentifier())
		{
			Debug.LogWarning("This is a new gamecenter account, should now be doing the upgrade from old account to new account " +
				"But I won't do it now, only on launch!");
		}
		
	}
	
	void GameCenterLoginFailed(string errorMessage)
	{
		DeregisterGameCenterCallbacks();
		
		Debug.Log("LEADERBOARD - GameCenter Login failed! Error = [" + errorMessage + "]. Should now show a popup saying 'You need to login to gamecenter manually to proceed'.");
	}
}
