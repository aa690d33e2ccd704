using UnityEngine;

/// <summary>
/// Plays the music through the AudioSource on its object, driven by scrAudioSequencer (field mm).
/// Stop fades the current track out over m_FadeOutTime; fadingOut stays true until the fade has
/// finished, and scrAudioSequencer waits for that before starting the next track. audioTag tells
/// what is playing: TAG_MENU for the menu theme, TAG_AMBIENT plus the track index for the level
/// tracks, TAG_NONE when nothing plays.
/// </summary>
public class LevelMusicManager : MonoBehaviour
{
	public const string TAG_NONE = "";
	public const string TAG_MENU = "menu";
	public const string TAG_AMBIENT = "ambient";

	public AudioClip m_MenuMusic;
	// Level tracks by index: scrAudioSequencer alternates 0 and 1 between levels, and plays 2 for
	// the rainbow music and 5 for the game over music.
	public AudioClip[] m_AmbientSounds;
	public float m_FadeOutTime = 1.0f;

	public string audioTag = TAG_NONE;
	public bool fadingOut = false;

	private AudioSource m_Source;
	private float m_Volume = 1.0f;
	// 1 while playing normally, falling to 0 during a fade-out.
	private float m_FadeLevel = 1.0f;
	private float m_LastRealtime;

	/// <summary>
	/// The music volume before any fade.
	/// </summary>
	public float volume
	{
		get { return m_Volume; }
		set
		{
			m_Volume = value;
			UpdateSourceVolume();
		}
	}

	public float pitch
	{
		get { return Source.pitch; }
		set { Source.pitch = value; }
	}

	private AudioSource Source
	{
		get
		{
			if (m_Source == null)
			{
				m_Source = GetComponent<AudioSource>();
				if (m_Source == null)
				{
					gameObject.AddComponent(typeof(AudioSource));
					m_Source = GetComponent<AudioSource>();
				}
				m_Source.playOnAwake = false;
			}
			return m_Source;
		}
	}

	void Awake()
	{
		m_LastRealtime = Time.realtimeSinceStartup;
		UpdateSourceVolume();
	}

	/// <summary>
	/// Fades the current track out. With nothing playing it stops at once.
	/// </summary>
	public void Stop()
	{
		if (Source.isPlaying && m_FadeOutTime > 0.0f)
		{
			fadingOut = true;
		}
		else
		{
			StopNow();
		}
	}

	public void PlayMenuMusic()
	{
		Play(m_MenuMusic, TAG_MENU);
	}

	public void PlayAmbientSound(int a_Index)
	{
		Play(m_AmbientSounds[a_Index], TAG_AMBIENT + a_Index);
	}

	private void Play(AudioClip a_Clip, string a_Tag)
	{
		// A new track cuts any fade short.
		fadingOut = false;
		m_FadeLevel = 1.0f;

		AudioSource source = Source;
		source.Stop();
		source.clip = a_Clip;
		source.loop = true;
		UpdateSourceVolume();
		source.Play();
		audioTag = a_Tag;
	}

	private void StopNow()
	{
		fadingOut = false;
		Source.Stop();
		m_FadeLevel = 1.0f;
		UpdateSourceVolume();
		audioTag = TAG_NONE;
	}

	private void UpdateSourceVolume()
	{
		Source.volume = m_Volume * m_FadeLevel;
	}

	void Update()
	{
		// Real time, so fades also finish while the game is paused (time scale 0).
		float now = Time.realtimeSinceStartup;
		float delta = now - m_LastRealtime;
		m_LastRealtime = now;

		if (fadingOut)
		{
			m_FadeLevel -= delta / m_FadeOutTime;
			if (m_FadeLevel <= 0.0f)
			{
				StopNow();
			}
			else
			{
				UpdateSourceVolume();
			}
		}
	}
}
