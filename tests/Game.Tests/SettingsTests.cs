/*
 * Drives the options screen by Menu taps and host commands, then checks each setting in three
 * places: PlayerPrefs, the live audio and screen objects, and, after a restart, the controls of
 * the options screen. ChangeSettings is the shared set of changes, so its values are the ones
 * every assertion expects.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
	/// <summary>
	/// Must be called on the main menu; it opens the options and leaves them open, with one frame
	/// run after the slides before the toggles are tapped.
	/// </summary>
	static void ChangeSettings()
	{
		Menu.Tap("btnOptions");
		TestGame.Run("slide sliderMusic 0.8", "slide sliderSfx 0.25", "slide sliderSensitivity 0.3", "frames 1");
		Menu.Tap("toggleSfxMute");
		Menu.Tap("toggleFullScreen");
	}

	[Fact]
	public void OptionsScreenSetsVolumesSensitivityTogglesFullScreenAndQuality()
	{
		TestGame.StartToMainMenu();
		// Fullscreen starts off, so the later true proves the toggle turned it on.
		Assert.False(Screen.fullScreen);
		ChangeSettings();

		Assert.Equal(0.8f, PlayerPrefs.GetFloat("volumeMusic"));
		// The music slider sets both the sequencer's master volume and the volume of its mm.
		Assert.Equal(0.8f, scrAudioSequencer.Instance.masterVolume);
		Assert.Equal(0.8f, scrAudioSequencer.Instance.mm.volume);
		Assert.Equal(0.25f, scrAudioMute.m_AudioMute.masterVolume);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("mouseSensitivity"));
		Assert.Equal(1, PlayerPrefs.GetInt("sfxMute"));
		Assert.True(Screen.fullScreen);

		Menu.Tap("btnQualityLow");
		Assert.Equal(QualityLevel.Simple, QualitySettings.currentLevel);
		Menu.Tap("btnQualityHigh");
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);

		// A second tap turns fullscreen off again: the toggle flips the state.
		Menu.Tap("toggleFullScreen");
		Assert.False(Screen.fullScreen);
	}

	[Fact]
	public void SettingsAreKeptAcrossARestart()
	{
		TestGame.StartToMainMenu();
		ChangeSettings();

		// From here every check reads the settings in the new run, not the values the taps just
		// set.
		Menu.RestartToMainMenu();
		Assert.Equal(0.8f, scrAudioSequencer.Instance.masterVolume);
		Assert.Equal(0.25f, scrAudioMute.m_AudioMute.masterVolume);
		Assert.True(TestGame.Find<AudioSource>("SfxSource1").mute);
		Assert.True(Screen.fullScreen);

		Menu.Tap("btnOptions");
		Assert.Equal(0.8f, TestGame.Find<UISlider>("sliderMusic").Value);
		Assert.Equal(0.25f, TestGame.Find<UISlider>("sliderSfx").Value);
		Assert.Equal(0.3f, TestGame.Find<UISlider>("sliderSensitivity").Value);
		Assert.Equal(1, TestGame.Find<UIStateToggleBtn>("toggleSfxMute").StateNum);
		// Music mute was never tapped, so it must stay 0 while the sfx toggle is 1.
		Assert.Equal(0, TestGame.Find<UIStateToggleBtn>("toggleMusicMute").StateNum);
		Assert.Equal(1, TestGame.Find<UIStateToggleBtn>("toggleFullScreen").StateNum);
	}

	[Fact]
	public void TheLeftHandedSettingGivesTheLevelTheLeftHandedFireButtonAndReloadBars()
	{
		TestGame.StartToMainMenu();
		Menu.Tap("btnOptions");
		Menu.Tap("toggleLeftHanded");
		Assert.Equal(1, PlayerPrefs.GetInt("isLeftHanded"));
		Menu.Tap("btnOptionsBack");
		Level.LaunchFromMenu();
		Engine.Step(2);
		// GameObject.Find returns only active objects, so null means the right-handed button and
		// bar are not active.
		Assert.Null(GameObject.Find("btnFire"));
		Assert.Null(GameObject.Find("ReloadBar0"));
		Assert.NotNull(GameObject.Find("btnFireLeft"));
		// Reload progress must go to the left-handed bar.
		Assert.Same(TestGame.Find<UIProgressBar>("ReloadBarLeft0"), Level.Weapons.m_ProgressBar);
	}
}
