using UnityEngine;
using Xunit;

// The blank scene's flag (BlankSceneTestScript -> rzr_LevelLoadManager.FlagBlankLevelLoaded) and the
// scene button by name are on StartTests' path to the main menu.
public class StartupScreenTests
{
	[Fact]
	public void EachShowingOfTheLoadingScreenBringsTheNextHintAndTheLoadedSceneTimesItsLoad()
	{
		TestGame.StartToMainMenu();
		Engine.Step(1);
		// the main menu ends the timing that its load started
		Assert.InRange(LoadProfiler.Instance.lastLevelLoadTime, Engine.FrameStep, Time.realtimeSinceStartup);
		rzr_LevelLoadManager loader = rzr_LevelLoadManager.Instance;
		Transform screen = loader.m_LoadingGUI.transform;
		Assert.Equal("v 1.1.1", screen.Find("Version").GetComponent<SpriteText>().Text);
		Transform hints = screen.Find("LoadingHints");
		SpriteText information = screen.Find("LoadingInformation").GetComponent<SpriteText>();
		Transform wheel = screen.Find("LoadingWheel");
		Assert.Equal("", information.Text);

		// the second showing: the third hint, and the information line changes
		loader.LoadLevel("LoadingScene01");
		Engine.Step(1);
		float angle = wheel.localEulerAngles.z;
		Engine.Step(1);
		Assert.False(hints.Find("Hint1").gameObject.activeSelf);
		Assert.False(hints.Find("Hint2").gameObject.activeSelf);
		Assert.True(hints.Find("Hint3").gameObject.activeSelf);
		Assert.Equal("(information 1)", information.Text);
		Assert.NotEqual(angle, wheel.localEulerAngles.z);

		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "LoadingScene01", 100));
		Engine.Step(1);
		Assert.Equal(112f, GameObject.Find("LoadingCamera").camera.orthographicSize);
	}
}
