/*
 * Binds three sliders to PlayerPrefs. Each slider loads its saved value, defaulting to 0.5, and
 * each change handler saves the new value; the music and effects handlers also push it to the
 * audio controller found in the scene.
 */
using UnityEngine;

public class scrVolumeSlideControl : MonoBehaviour
{
	public UISlider music;
	public UISlider sfx;
	public UISlider sensitivity;	//we'll stick the sensitivity here too, for now.

	protected scrAudioMute sfxController;
	protected scrAudioSequencer musicController;
	
	void Awake()
	{
		sfxController = FindObjectOfType(typeof(scrAudioMute)) as scrAudioMute;
		musicController = FindObjectOfType(typeof(scrAudioSequencer)) as scrAudioSequencer;
		
		// Init to prefs values
		music.Value = PlayerPrefs.GetFloat("volumeMusic", 0.5f);
		sfx.Value = PlayerPrefs.GetFloat("volumeSfx", 0.5f);
		sensitivity.Value = PlayerPrefs.GetFloat("mouseSensitivity", 0.5f);

		// Awake sets defaults for music and effects only; OnEnable, which runs after Awake at
		// startup, sets all three.
		music.defaultValue = music.Value;
		sfx.defaultValue = sfx.Value;
	}

	void OnEnable()
	{
		music.Value = PlayerPrefs.GetFloat("volumeMusic", 0.5f);
		sfx.Value = PlayerPrefs.GetFloat("volumeSfx", 0.5f);
		sensitivity.Value = PlayerPrefs.GetFloat("mouseSensitivity", 0.5f);

		music.defaultValue = music.Value;
		sfx.defaultValue = sfx.Value;
		sensitivity.defaultValue = sensitivity.Value;

		// The music controller is searched for again if Awake didn't find it; the effects
		// controller is not.
		if (musicController == null)
		{
			musicController = FindObjectOfType(typeof(scrAudioSequencer)) as scrAudioSequencer;
		}
	}
	
	public void VolumeChangedMusic()
	{		
		PlayerPrefs.SetFloat("volumeMusic", music.Value);
		
		if (musicController == null)
		{
			musicController = FindObjectOfType(typeof(scrAudioSequencer)) as scrAudioSequencer;
		}
		
		if (musicController != null)
		{
			musicController.SetMasterVolume(music.Value);
		}
	}

	public void VolumeChangedSfx()
	{		
		PlayerPrefs.SetFloat("volumeSfx", sfx.Value);
		
		if (sfxController != null)
		{
			sfxController.SetMasterVolume(sfx.Value);
		}
	}

	public void SensitivityChanged()
	{
		// Only stores the value; nothing here applies it.
		PlayerPrefs.SetFloat("mouseSensitivity", sensitivity.Value);
	}
}
