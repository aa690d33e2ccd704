using UnityEngine;
using Xunit;

public class MenuPartAudioTests
{
	[Fact]
	public void LevelSelectPlaysTheThemeAStartedLevelItsTrackAndTheMenuItsSounds()
	{
		TestGame.StartToMainMenu();
		TestGame.SavePlayerDetails("Pilot");
		LevelMusicManager music = scrAudioSequencer.Instance.mm;
		AudioSource source = music.GetComponent<AudioSource>();
		Assert.Equal(LevelMusicManager.TAG_NONE, music.audioTag);

		MenuPart.Tap("btnPlay");
		Engine.Step(1);
		Assert.Equal(LevelMusicManager.TAG_MENU, music.audioTag);
		Assert.True(source.isPlaying);
		Assert.Equal("music_menu", source.clip.name);
		Assert.Equal(0.5f, source.volume);

		MenuPart.Tap("btnLevelDay1");
		MenuPart.Tap("btnLaunchLevel");
		Assert.True(music.fadingOut);
		Assert.True(Engine.RunUntil(() => music.audioTag == LevelMusicManager.TAG_AMBIENT + 0, 60));
		Assert.Equal("music_ambient0", source.clip.name);
		Assert.Equal(0.5f, source.volume);
	}

	[Fact]
	public void MenuSoundsPlayAtTheEffectsVolumeAndMutedMusicStaysOff()
	{
		TestGame.StartToMainMenu();
		TestGame.SavePlayerDetails("Pilot");
		MenuPart.Tap("btnOptions");
		TestGame.Run("slide sliderSfx 0.4");
		Engine.Step(1);
		MenuPart.Tap("toggleMusicMute");
		MenuPart.Tap("btnOptionsBack");

		// the menu plays a sound of its own now and then (first after ten seconds)
		AudioSource sfx = TestGame.Find<AudioSource>("SfxSource1");
		Assert.False(sfx.isPlaying);
		Engine.RunFor(10.1f);
		Assert.True(sfx.isPlaying);
		Assert.Equal(0.4f, sfx.volume);

		LevelMusicManager music = scrAudioSequencer.Instance.mm;
		MenuPart.Tap("btnPlay");
		MenuPart.Tap("btnLaunchLevel");
		Engine.Step(40);
		Assert.Equal(LevelMusicManager.TAG_NONE, music.audioTag);
	}
}
