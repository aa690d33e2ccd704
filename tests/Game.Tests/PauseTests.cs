/*
 * Checks pausing in a running level that each test starts with Level.StartAndPlay. Escape or the
 * pause button stops time, and Escape or the resume button starts it again. Restart on the pause
 * screen loads the level anew, and Quit goes back to the main menu, each with the time scale back
 * at 1.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
	[Fact]
	public void ThePauseButtonStopsTheGameAndResumeOrEscapeStartsItAgain()
	{
		LevelManager level = Level.StartAndPlay();
		scrTimeKeeper clock = level.m_TimeKeeper;
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Zombie1).Count > 0, 30 * 10));
		Transform unit = Level.Spawned(Util.UnitType.Zombie1)[0].transform;
		Vector3 spawned = unit.position;
		// The pause asserts are only meaningful once the unit is known to move, so the test waits
		// until it has left its spawn point.
		Assert.True(Engine.RunUntil(() => unit.position != spawned, 30 * 5));

		// Escape pauses, and Escape on the pause screen resumes
		Engine.PressKey(KeyCode.Escape);
		Engine.Step(1);
		Assert.True(clock.b_paused);
		Assert.NotNull(GameObject.Find("PauseScreen"));
		Engine.Step(2);
		Engine.PressKey(KeyCode.Escape);
		Engine.Step(2);
		Assert.False(clock.b_paused);
		Assert.Equal(1f, Time.timeScale);

		// the pause button and the pause screen's resume button
		Assert.True(Scenes.Tap("btnPause"));
		Engine.Step(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(clock.b_paused);
		Assert.True(GameObject.Find("PauseScreen").active);
		float gameTime = clock.GetGameTimeF();
		Vector3 where = unit.position;
		// After thirty paused frames, the clock and the unit's position must still match the
		// values read before them.
		Engine.Step(30);
		Assert.Equal(gameTime, clock.GetGameTimeF());
		Assert.Equal(where, unit.position);

		Assert.True(Scenes.Tap("btnResume"));
		Engine.Step(30);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(clock.b_paused);
		Assert.Null(GameObject.Find("PauseScreen"));
		Assert.True(clock.GetGameTimeF() > gameTime);
		Assert.NotEqual(where, unit.position);
	}

	[Fact]
	public void RestartOnThePauseScreenLoadsTheLevelAfresh()
	{
		LevelManager level = Level.StartAndPlay();
		Engine.RunFor(3f);
		Assert.True(Scenes.Tap("btnPause"));
		Engine.Step(1);
		Assert.True(Scenes.Tap("btnRestart"));

		// Waiting for a different LevelManager instance makes sure the checks below read the
		// reloaded scene and not the old one.
		Assert.True(Engine.RunUntil(() => LevelManager.m_LevelManager != level && LevelManager.m_LevelManager != null && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 600));
		Assert.Equal(Level.First, Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		LevelManager again = LevelManager.m_LevelManager;
		Assert.True(again.m_FadingIn);
		Assert.True(Engine.RunUntil(() => again.gameStarted, 300));
		Assert.False(again.m_TimeKeeper.b_paused);
	}

	[Fact]
	public void QuitOnThePauseScreenGoesBackToTheMainMenu()
	{
		Level.StartAndPlay();
		Assert.True(Scenes.Tap("btnPause"));
		Engine.Step(1);
		Assert.True(Scenes.Tap("btnQuit"));

		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 600));
		Assert.Equal(1f, Time.timeScale);
		Assert.NotNull(GameObject.Find("btnPlay"));
	}
}
