/*
 * The Escape key, or the application being sent to the background, pauses the game only when a
 * level manager exists, the game has started, the level is not fading in and no evacuation is
 * under way. Pausing and resuming each switch the game manager state, the time keeper and the
 * pause screen together. Quit and restart both resume time and empty the spawn pools before
 * loading a level.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
	public GameObject				m_PauseScreen;
	public scrTimeKeeper			m_TimeKeeper;
	
	// Update is called once per frame
	void Update()
	{
		if ( MogaInput.GetKeyDown(KeyCode.Escape) )
		{
			// This is the same guard as in OnApplicationPause, so a change to when pausing is
			// allowed must be made in both places.
			if ( LevelManager.m_LevelManager != null && LevelManager.m_LevelManager.gameStarted && !LevelManager.m_LevelManager.m_FadingIn )
			{
				if ( Warnings.Instace == null || Warnings.Instace.IsEvacuating == false )
					DoPauseGame();
			}
		}
	}
	
	/// <summary>
	/// Unity calls this with true when the application loses focus or goes to the background, and
	/// with false when it returns, which is ignored here.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		//Our game is paused less explicitly but gets set inactive
		if ( paused )
		{
			if ( LevelManager.m_LevelManager != null && LevelManager.m_LevelManager.gameStarted && !LevelManager.m_LevelManager.m_FadingIn )
			{
				if ( Warnings.Instace == null || Warnings.Instace.IsEvacuating == false )
					DoPauseGame();
			}
		}
	}
	
	public void PauseGame()
	{
		DoPauseGame();
	}
	
	public void DoPauseGame()
	{
		GameManager.SetStateInMenu();
		m_TimeKeeper.PauseTime();
		GameManager.Instance.PauseGame();
		m_PauseScreen.SetActiveRecursively(true);
	}
	
	public void ResumeGame()
	{
		GameManager.SetStateInGame();
		m_TimeKeeper.ResumeTime();
		GameManager.Instance.ResumeGame();
		m_PauseScreen.SetActiveRecursively(false);
	}
	
	public void QuitGame()
	{
	    // Time is resumed before the next level loads, so the time keeper is not left paused for
	    // it.
	    m_TimeKeeper.ResumeTime();
        LevelManager.m_LevelManager.DePopulateSpawnPools();
        rzr_LevelLoadManager.Instance.LoadLevel("Menu_Main");
	}
	
	// Restart the game
	public void RestartGame()
	{
		m_TimeKeeper.ResumeTime();
        LevelManager.m_LevelManager.DePopulateSpawnPools();
        rzr_LevelLoadManager.Instance.LoadLevel(LoadedLevel.loadedLevelName);
	}
}
