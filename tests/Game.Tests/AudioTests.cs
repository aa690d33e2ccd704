/*
 * Drives the game from the main menu into the level select and then a level, checking the music
 * manager's tag, clip and volume at each step. It also checks that menu sounds follow the effects
 * slider and that muted music stays off. Both tests save player details first, so the level select
 * opens without asking for a name.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
	[Fact]
	public void LevelSelectPlaysTheThemeAStartedLevelItsTrackAndTheMenuItsSounds()
	{
		TestGame.StartToMainMenu();
		TestGame.SavePlayerDetails("Pilot");
		LevelMusicManager music = scrAudioSequencer.Instance.mm;
		AudioSource source = music.GetComponent<AudioSource>();
		// Before any menu is opened, the music manager holds no tag at all.
		Assert.Equal(LevelMusicManager.TAG_NONE, music.audioTag);

		Menu.Tap("btnPlay");
		Engine.Step(1);
		Assert.Equal(LevelMusicManager.TAG_MENU, music.audioTag);
		Assert.True(source.isPlaying);
		Assert.Equal("music_menu", source.clip.name);
		Assert.Equal(0.5f, source.volume);

		Menu.Tap("btnLevelDay1");
		Menu.Tap("btnLaunchLevel");
		Assert.True(music.fadingOut);
		// The level's track is tagged TAG_AMBIENT plus 0 here, and it starts within 60 frames,
		// once the menu track has faded out.
		Assert.True(Engine.RunUntil(() => music.audioTag == LevelMusicManager.TAG_AMBIENT + 0, 60));
		Assert.Equal("music_ambient0", source.clip.name);
		Assert.Equal(0.5f, source.volume);
	}

	[Fact]
	public void MenuSoundsPlayAtTheEffectsVolumeAndMutedMusicStaysOff()
	{
		TestGame.StartToMainMenu();
		TestGame.SavePlayerDetails("Pilot");
		Menu.Tap("btnOptions");
		TestGame.Run("slide sliderSfx 0.4");
		Engine.Step(1);
		Menu.Tap("toggleMusicMute");
		Menu.Tap("btnOptionsBack");

		// the menu plays a sound of its own now and then (first after ten seconds)
		AudioSource sfx = TestGame.Find<AudioSource>("SfxSource1");
		Assert.False(sfx.isPlaying);
		// Ten seconds and a little more takes the menu past the point where it plays its first
		// sound.
		Engine.RunFor(10.1f);
		Assert.True(sfx.isPlaying);
		Assert.Equal(0.4f, sfx.volume);

		LevelMusicManager music = scrAudioSequencer.Instance.mm;
		Menu.Tap("btnPlay");
		Menu.Tap("btnLaunchLevel");
		// Forty frames into launching the level, the tag is still TAG_NONE because the music was
		// muted in the options.
		Engine.Step(40);
		Assert.Equal(LevelMusicManager.TAG_NONE, music.audioTag);
	}
}
