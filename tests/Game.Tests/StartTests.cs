/*
 * Checks how the program opens and closes: the first scene's continue button sends the level
 * loader through its loading overlay to the main menu, and Escape there makes the host loop stop
 * with a quit request.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstSceneGoesThroughTheLevelLoaderToTheMainMenuWhichHidesTheOverlay()
	{
		// Cleared first, so the true after Start proves this run set it.
		PreMainMenuHelper.m_PreMainMenuHasLoaded = false;
		TestGame.Start();
		Assert.True(PreMainMenuHelper.m_PreMainMenuHasLoaded);

		Engine.Step(2);
		Assert.True(Scenes.Tap("btnContinue"));
		Engine.Step(2);
		rzr_LevelLoadManager loader = rzr_LevelLoadManager.Instance;
		Assert.True(loader.IsLoadingLevel);
		Assert.True(loader.m_LoadingGUI.active);

		// The overlay is checked a frame after the main menu is loaded.
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu, 100));
		Engine.Step(1);
		Assert.False(loader.IsLoadingLevel);
		Assert.False(loader.m_LoadingGUI.active);
		Assert.NotNull(GameObject.Find("MainMenuStart"));
		// The loader survives the scene change as the same instance.
		Assert.Same(loader, rzr_LevelLoadManager.Instance);
	}

	[Fact]
	public void EscapeOnTheMainMenuQuitsTheGameAndTheHostStops()
	{
		TestGame.StartToMainMenu();
		TestGame.Run("press Escape");
		// Program.Run returns false once the game has quit, so the host stops.
		Assert.False(Program.Run("frames 2"));
		Assert.True(Engine.QuitRequested);
	}
}
