using UnityEngine;
using Xunit;

// The blank scene's flag (BlankSceneTestScript -> rzr_LevelLoadManager.FlagBlankLevelLoaded) and the
// scene button by name are on StartTests' path to the main menu.
public class StartupScreenTests
{
	[Fact]
	public void EachShowingOfTheLoadingScreenBringsTheNextHintAndTheLoadingSceneTimesItsLoad()
	{
		TestGame.StartToMainMenu();
		Engine.Step(1);
		rzr_LevelLoadManager loader = rzr_LevelLoadManager.Instance;
		Transform screen = loader.m_LoadingGUI.transform;
		Transform hints = screen.Find("LoadingHints");
		SpriteText information = screen.Find("LoadingInformation").GetComponent<SpriteText>();
		Transform wheel = screen.Find("LoadingWheel");
		Assert.Equal("", information.Text);

		// the second showing: the third hint, and the information line changes
		float requested = Time.realtimeSinceStartup;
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
		Assert.InRange(LoadProfiler.Instance.lastLevelLoadTime, Engine.FrameStep, Time.realtimeSinceStartup - requested);
		Assert.Equal("v 1.1.1", GameObject.Find("Version").GetComponent<SpriteText>().Text);
		Assert.Equal(112f, GameObject.Find("LoadingCamera").camera.orthographicSize);
	}

	[Fact]
	public void RemoversFollowPlatformAndBuildAspectFittingSpreadsObjectsAndASceneButtonLoadsByIndexOnce()
	{
		TestGame.Start();
		Engine.Step(1);
		GameManager.Instance.m_IsDemoBuild = true;
		GameObject desktop = null, demoHidden = null, demoDestroyed = null, thdOnly = null, left = null, middle = null, right = null;
		Engine.Batch(delegate
		{
			desktop = Scenes.Add<scrAndroidRemover>("AndroidOnly").gameObject;
			DisableGameObject hide = Scenes.Add<DisableGameObject>("DemoHidden");
			hide.m_HideInDemoBuild = true;
			demoHidden = hide.gameObject;
			hide = Scenes.Add<DisableGameObject>("DemoDestroyed");
			hide.m_HideInDemoBuild = true;
			hide.m_Destroy = true;
			demoDestroyed = hide.gameObject;
			hide = Scenes.Add<DisableGameObject>("NonTHDHidden");
			hide.m_HideOnNonTHD = true;
			thdOnly = hide.gameObject;

			scrAspectRatio fit = Scenes.Add<scrAspectRatio>("AspectRatio");
			fit.resOverride = true;
			fit.widthOverride = 1920;
			fit.heightOverride = 1080;
			left = new GameObject("Left");
			left.transform.position = new Vector3(-1f, 0f, 0f);
			middle = new GameObject("Middle");
			right = new GameObject("Right");
			right.transform.position = new Vector3(2f, 0f, 0f);
			fit.objectsToOffset = new GameObject[] { left, middle, right };
			fit.objectsToScale = new GameObject[0];
			fit.camPosOffset = new Camera[0];
			fit.camFovOffset = new Camera[0];

			scrGeneralAction toLoading = Scenes.Add<scrGeneralAction>("ToLoadingScene");
			toLoading.levelToLoad = 3;
			toLoading.mdelay = 0.5f;
			Scenes.Button("btnLoadingScene", toLoading, "DoBtnPress", toLoading.gameObject);
		});
		Engine.Step(1);
		Assert.True(desktop == null);
		Assert.False(demoHidden.activeSelf);
		Assert.True(demoDestroyed == null);
		Assert.True(thdOnly.activeSelf);
		Assert.Equal(-3.75f, left.transform.position.x, 3);
		Assert.Equal(0f, middle.transform.position.x, 3);
		Assert.Equal(4.75f, right.transform.position.x, 3);

		Application.platform = RuntimePlatform.Android;
		try
		{
			GameObject android = Scenes.Add<scrAndroidRemover>("AndroidOnly").gameObject;
			Engine.Step(1);
			Assert.True(android != null);
		}
		finally
		{
			Application.platform = RuntimePlatform.WindowsPlayer;
			Util.ResetAndroidTegraPlatform();
		}

		// build index 3 is the second loading scene; a second press does not restart the delay
		Assert.True(Scenes.Tap("btnLoadingScene"));
		float pressed = Time.time;
		Engine.RunFor(0.3f);
		Assert.True(Scenes.Tap("btnLoadingScene"));
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "LoadingScene02", 30));
		Assert.InRange(Time.time - pressed, 0.5f, 0.6f);
	}
}
