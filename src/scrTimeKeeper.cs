/*
 * Keeps the game's own clocks. f_time and f_deltaTime stop while paused, f_realTime and
 * f_realDeltaTime follow the real clock regardless, and f_gameTime counts only between StartGame
 * and EndGame. Other scripts reach the scene's copy through Instance. It also moves through game
 * phases together with the music sequencer, hides the quit and restart menu items, and runs a
 * delayed, timed camera shake through iTween, which Update ends by restoring the camera's starting
 * local position.
 */
using UnityEngine;

public class scrTimeKeeper : MonoBehaviour
{
	public float f_time = 0.0f;
	public float f_deltaTime = 0.0f;
	public float f_realTime = 0.0f;
	public float f_realDeltaTime = 0.0f;

	public bool b_paused = false;
	public bool b_gameOver = false;
	
	public bool b_gameStarted = false;
	public bool b_inGame = false;

	private bool initialised = false;
	private float f_gameTime = 0.0f;

	private scrAudioSequencer sMusic;

	public SpriteText labelGameTime;

	public UIButton btnPause;

	public SpriteBase[] btnQuit;
	public SpriteBase[] btnRestart;

	public SpriteText[] btnQuitTxt;
	public SpriteText[] btnRestartTxt;

	public SpriteText lblPopupHeader;

	public bool b_autoStart = false;

	protected float pauseTicker = 0.0f;

	private static scrTimeKeeper instance;

	private scrTimeKeeper()
	{
	}

	/// <summary>
	/// Found once with FindObjectOfType and cached; null outside play mode, or when no
	/// scrTimeKeeper is in the scene.
	/// </summary>
	public static scrTimeKeeper Instance
	{
		get
		{
			if (!Application.isPlaying)
			{
				return null;
			}

			if (instance == null)
			{
				instance = (scrTimeKeeper) FindObjectOfType(typeof(scrTimeKeeper));
			}

			return instance;
		}
	}

	void Start()
	{
		// Starts paused unless b_autoStart is set; timeScale is only written when unpaused, so a
		// paused start leaves it as it was.
		b_paused = !b_autoStart;
		f_time = 0.0f;
		f_deltaTime = 0.0f;

		f_realTime = Time.realtimeSinceStartup;
		f_realDeltaTime = 0.0f;

		b_gameOver = false;
		b_gameStarted = false;
		initialised = false;
		f_gameTime = 0.0f;
		
		sMusic = scrAudioSequencer.Instance;
		
		pauseTicker = f_realTime;
		
		if (!b_paused)
		{
			Time.timeScale = 1.0f;
		}

		if (cameraToShake != null)
		{
			// The shake restores this saved position, so the camera must be at rest when Start
			// runs.
			camOriginalLocalPos = cameraToShake.transform.localPosition;
		}
	}
	
	public scrAudioSequencer GetAudioSequencer()
	{
		return sMusic;
	}

	/// <summary>
	/// Resets the clocks and flags as Start does, but leaves b_gameStarted, the shake state and the
	/// music untouched.
	/// </summary>
	public void Restart()
	{
		Debug.LogError("Restarting timekeeper...");

		b_paused = !b_autoStart;
		f_time = 0.0f;
		f_deltaTime = 0.0f;

		f_realTime = Time.realtimeSinceStartup;
		f_realDeltaTime = 0.0f;

		b_gameOver = false;

		initialised = false;
		f_gameTime = 0.0f;

		b_inGame = false;

		if (!b_paused)
		{
			Time.timeScale = 1.0f;
		}
	}
	
	public Camera cameraToShake;

	private bool bShaking;
	private float shakeStartTime;

	private float shakeStartDelay;
	private float shakeMag;

	private Vector3 camOriginalLocalPos;
	private bool bCamShake = true;
	
	private Vector3 shakeAmount = new Vector3(0.25f, 0.25f, 0.25f);
	private float shakeTime = 0.25f;

	/// <summary>
	/// A zero delay shakes at once; otherwise Update counts the delay down and starts the shake
	/// when it reaches zero. A new call replaces any pending delay.
	/// </summary>
	public void ShakeCamera(float mag, float time, float delay)
	{
		if (!bCamShake)
			return;

		if (cameraToShake != null)
		{
			shakeTime = time;
			shakeStartDelay = delay;
			shakeMag = mag;

			if (delay == 0.0f)
			{
				DoTheShake();
			}
		}
	}

	private void DoTheShake()
	{
		iTween.ShakePosition(cameraToShake.gameObject, shakeAmount * shakeMag, shakeTime);	// Change magnitude in here
		bShaking = true;
		// The duration is checked against f_time, so a pause holds the shake open until time
		// resumes.
		shakeStartTime = f_time;

		// Clearing the delay keeps Update from starting the same shake again.
		shakeStartDelay = 0.0f;
		shakeMag = 0.0f;
	}
	
	public void PauseTime()
	{
		b_paused = true;
		// A zero timeScale halts physics and all Time.deltaTime-driven code, not just this clock.
		Time.timeScale = 0.0f;
		f_deltaTime = 0.0f;
	}

	public void ResumeTime()
	{
		b_paused = false;
		Time.timeScale = 1.0f;
	}

	private void HideSprite(SpriteBase[] sprites)
	{
		foreach (SpriteBase sprite in sprites)
		{
			if (sprite.gameObject.active == true)
			{
				sprite.Hide(true);
			}
		}
	}

	private void HideText(SpriteText[] texts)
	{
		foreach (SpriteText text in texts)
		{
			if (text.gameObject.active == true)
			{
				text.Hide(true);
			}
		}
	}

	public void PreSetMenus()
	{
		HideSprite(btnQuit);
		HideSprite(btnRestart);

		HideText(btnQuitTxt);
		HideText(btnRestartTxt);
	}

	public void PreStartGame()
	{
		HideSprite(btnQuit);
		HideSprite(btnRestart);

		HideText(btnQuitTxt);
		HideText(btnRestartTxt);
		
		b_inGame = true;

		if (sMusic != null)
		{
			sMusic.PlayLevelMusic();
		}
	}

	public void StartGame()
	{
		b_gameStarted = true;
		b_gameOver = false;
		
		f_gameTime = 0.0f;
		
		// we want a tiny value, so game time starts at 0.001
		f_deltaTime = 0.001f;
		
		// Start the game unpaused
		b_paused = false;
	}

	public void EndGame()
	{
		b_gameStarted = false;
		b_gameOver = true;

		if (sMusic != null)
		{
			sMusic.PlayThemeMusic();
		}
	}

	/// <summary>
	/// Returns hundredths of a second, truncated, so 12.345 s gives 1234.
	/// </summary>
	public int GetGameTime()
	{
		return (int)(f_gameTime * 100);
	}

	public float GetGameTimeF()
	{
		return f_gameTime;
	}

	/// <summary>
	/// Formats whole seconds plus one truncated tenth, so 12.37 gives "12.3s".
	/// </summary>
	public string FormatTime(float t)
	{
		string str = string.Empty;
		int s, ms;
		int m = 0;

		if (m > 0)
		{
			s = Mathf.FloorToInt(t - (float)(m * 60));
			ms = Mathf.FloorToInt((t-(float)s - (float)(m*60)) * 10);
			str = string.Format("{0:D}m {1:D}.{2:D}s",m,s,ms);
		}
		else
		{
			s = Mathf.FloorToInt(t);
			ms = Mathf.FloorToInt((t-(float)s) * 10);
			str = string.Format("{0:D}.{1:D}s",s,ms);
		}

		return str;
	}

	/// <summary>
	/// Like FormatTime but without the tenths, so 12.37 gives "12s".
	/// </summary>
	public string FormatTimeShort(float t)
	{
		string str = string.Empty;
		int s, ms;
		int m = 0;
		
		if (m > 0)
		{
			s = Mathf.FloorToInt(t - (float)(m * 60));
			ms = Mathf.FloorToInt((t-(float)s - (float)(m*60)) * 10);
			str = string.Format("{0:D}m {1:D}.{2:D}s",m,s,ms);
		}
		else
		{
			s = Mathf.FloorToInt(t);
			ms = Mathf.FloorToInt((t-(float)s) * 10);
			str = string.Format("{0:D}s", s);
		}

		return str;
	}

	void Update()
	{
		if (!initialised)
		{
			initialised = true;
		}
		
		// Measured from the real clock, so it keeps advancing while timeScale is 0.
		f_realDeltaTime = Time.realtimeSinceStartup - f_realTime;
		f_realTime =  Time.realtimeSinceStartup;
		
		if (!b_paused)
		{
			f_time += Time.deltaTime;
			f_deltaTime = Time.deltaTime;

			if (b_gameStarted && !b_gameOver)
			{
				// Dividing by timeScale turns scaled delta back into real seconds: at timeScale
				// 0.5, a delta of 0.01 adds 0.02.
				f_gameTime += Time.deltaTime / Time.timeScale;
			}

			if (labelGameTime != null)
			{
				labelGameTime.Text = FormatTime(f_gameTime);
			}
		}
		else
		{
			f_deltaTime = 0.0f;
		}

		if (bShaking)
		{
			if (f_time - shakeStartTime > shakeTime)
			{
				bShaking = false;
				
				iTween.Stop(cameraToShake.gameObject);
				cameraToShake.transform.localPosition = camOriginalLocalPos;
			}
		}
		else if (shakeStartDelay > 0.0f)
		{
			// f_deltaTime is 0 while paused, so a pending shake waits out the pause.
			shakeStartDelay -= f_deltaTime;

			if (shakeStartDelay <= 0.0f)
			{
				DoTheShake();
			}
		}
	}
}
