/*
 * Manages HUD feedback and the screen fades for a level. It fades the left and right damage
 * flashes out, pulses the warning, evacuation and reload texts, and fades a full-screen overlay.
 * Evacuation starts a chain: after 3 seconds the screen fades to black. The first time it reaches
 * black, the outro objects and animations play and the screen fades in. A click, or 7 seconds,
 * fades to black again, and this second black ends the level by loading the main menu. The
 * doingOutro flag tells the two black fades apart. Other code reaches the component through the
 * static Instace, which Start sets.
 */
using UnityEngine;
using System.Collections;

public class Warnings : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start, so it refers to the last Warnings object that started.
	/// </summary>
	public static Warnings Instace;

	private bool m_WarningStarted = false;
	private bool m_EvacuationStarted = false;
	private bool m_ReloadStarted = false;
	private bool m_FadeIn = false;
	/// <summary>
	/// Shared by the warning and evacuation pulses to pick the fade direction, together with
	/// m_StartFlashTime.
	/// </summary>
	private bool m_FadeOut = true;
	private bool m_ReloadFadeIn = false;
	private bool m_ReloadFadeOut = true;
	public float m_FadeToBlackTime = 2f;
	public float m_FadeInTime = 2f;
	public float m_FlashDuration;
	public SpriteText m_WarningSpite;
	public SpriteText m_EvacuateSpite;
	public SpriteText m_ReloadSpite;

	public Renderer m_FadeInOutRenderer;
	public Renderer m_FadeInOutRenderer2;

	public bool m_FadingToBlack = false;
	public float m_FadeToBlackCountdown = 0.0f;

	public bool m_FadingIn = false;
	public float m_FadeInCountdown = 0.0f;
	
	private float m_StartEvacTime;
	private float m_StartFlashTime;
	private float m_ReloadStartFlashTime;
    protected scrAudioSequencer audio;

	public PackedSprite damageLeft;
	public PackedSprite damageRight;
	/// <summary>
	/// A positive value means seconds of flash left, a value between -100 and 0 hides the indicator
	/// once, and -999 means it is already hidden; starting at -1 hides both on the first Update.
	/// </summary>
	private float damageTickerLeft = -1;
	private float damageTickerRight = -1;
	public float damageIndicatorTime = 1;

	public GameObject [] outroObjects;
	public Animation outroAnimationCamera;
	public Animation outroAnimationDropship;
	protected bool doingOutro = false;
	protected float outroStartTime = 0;
	public Camera [] outroHideCameras;

	public bool IsEvacuating
	{
		get
		{
			return m_EvacuationStarted;
		}
	}

	// Use this for initialization
	void Start ()
	{
		Instace = this;
		audio = scrTimeKeeper.Instance.GetAudioSequencer();
	}

	// Update is called once per frame
	void Update ()
	{
		if (damageTickerLeft > 0)
		{
			
			Color c;
			c = damageLeft.Color;
			// Alpha falls linearly with the remaining time; with damageIndicatorTime 1 and 0.25
			// left, alpha is 0.25.
			c.a = damageTickerLeft / damageIndicatorTime;
			damageLeft.Color = c;
			damageTickerLeft -= Time.deltaTime;
		}
		else if (damageTickerLeft > -100)
		{
			damageLeft.gameObject.SetActiveRecursively(false);
			damageTickerLeft = -999;
		}
		
		if (damageTickerRight > 0)
		{
			
			Color c;
			c = damageRight.Color;
			c.a = damageTickerRight / damageIndicatorTime;
			damageRight.Color = c;
			damageTickerRight -= Time.deltaTime;
		}
		else if (damageTickerRight > -100)
		{
			damageRight.gameObject.SetActiveRecursively(false);
			damageTickerRight = -999;
		}


		if (m_EvacuationStarted)
		{
			if (m_FadeOut)
			{
                float from = m_EvacuateSpite.Color.a;
                // Lerps from the current alpha with a factor that grows over 3 seconds, so each
                // frame covers a growing share of what remains; for example, 1.5 seconds in, the
                // alpha halves that frame. Falling below 0.1 flips the direction and restarts the
                // clock.
                float to = Mathf.Lerp(from, 0.0f, (Time.time - m_StartFlashTime) / 3.0f);
                Color col = m_EvacuateSpite.Color;
                col.a = to;
				m_EvacuateSpite.Color = col;
				if (col.a < 0.1)
				{
					m_StartFlashTime = Time.time;
					m_FadeOut = false;
					m_FadeIn = true;
				}			
			}
			else
			{
                float from = m_EvacuateSpite.Color.a;
                float to = Mathf.Lerp(from, 1.0f, (Time.time - m_StartFlashTime) / 3.0f);
                Color col = m_EvacuateSpite.Color;
                col.a = to;
				m_EvacuateSpite.Color = col;
				if (col.a > 0.9)
				{
					m_StartFlashTime = Time.time;
					m_FadeOut = true;
					m_FadeIn = false;
				}
			}
		}
		else
		if (m_WarningStarted)
		{
			if (m_FadeOut)
			{
                float from = m_WarningSpite.Color.a;
                float to = Mathf.Lerp(from, 0.0f, (Time.time - m_StartFlashTime) / 3.0f);
                Color col = m_WarningSpite.Color;
                col.a = to;
				m_WarningSpite.Color = col;
				if (col.a < 0.1)
				{
					m_StartFlashTime = Time.time;
					m_FadeOut = false;
					m_FadeIn = true;
				}			
			}
			else
			{
                float from = m_WarningSpite.Color.a;
                float to = Mathf.Lerp(from, 1.0f, (Time.time - m_StartFlashTime) / 3.0f);
                Color col = m_WarningSpite.Color;
                col.a = to;
				m_WarningSpite.Color = col;
				if (col.a > 0.9)
				{
					m_StartFlashTime = Time.time;
					m_FadeOut = true;
					m_FadeIn = false;
				}				
			}
		}
		
		// The reload text pulses on its own flags and clock, independent of the warning and
		// evacuation texts.
		if (m_ReloadStarted)
		{
			if (m_ReloadFadeOut)
			{
                float from = m_ReloadSpite.Color.a;
                float to = Mathf.Lerp(from, 0.0f, (Time.time - m_ReloadStartFlashTime) / 3.0f);
                Color col = m_ReloadSpite.Color;
                col.a = to;
				m_ReloadSpite.Color = col;
				if (col.a < 0.1)
				{
					m_ReloadStartFlashTime = Time.time;
					m_ReloadFadeOut = false;
					m_ReloadFadeIn = true;
				}			
			}
			else
			{
                float from = m_ReloadSpite.Color.a;
                float to = Mathf.Lerp(from, 1.0f, (Time.time - m_ReloadStartFlashTime) / 3.0f);
                Color col = m_ReloadSpite.Color;
                col.a = to;
				m_ReloadSpite.Color = col;
				if (col.a > 0.9)
				{
					m_ReloadStartFlashTime = Time.time;
					m_ReloadFadeOut = true;
					m_ReloadFadeIn = false;
				}
			}
		}
		
		if (m_FadingToBlack)
		{
			m_FadeToBlackCountdown = m_FadeToBlackCountdown - Time.deltaTime;
			// Alpha rises as the countdown falls; with m_FadeToBlackTime 2 and 0.5 left, alpha is
			// 0.75. Changing sharedMaterial affects every renderer that uses that material.
			float newAlpha = 1.0f - m_FadeToBlackCountdown / m_FadeToBlackTime;
			Color newColor = new Color(m_FadeInOutRenderer.sharedMaterial.color.r, m_FadeInOutRenderer.sharedMaterial.color.g, m_FadeInOutRenderer.sharedMaterial.color.b, newAlpha);
			m_FadeInOutRenderer.sharedMaterial.color = newColor;
			
			if (m_FadeToBlackCountdown <= 0)
			{
				// The second time the screen reaches black, the outro is over and the menu loads;
				// the first time, the outro begins.
				if (doingOutro == true)
				{
					foreach (GameObject go in outroObjects) go.SetActiveRecursively(false);
					EndFadeToBlack();
				}
				else
				{
					doingOutro = true;
					foreach (GameObject go in outroObjects) go.SetActiveRecursively(true);
					outroAnimationCamera.Play();
					outroAnimationDropship.Play("dropship-launch");
					StartFadeIn();
					outroStartTime = Time.time;
					m_FadingToBlack = false;
					// turn off some uneeded cameras here
					foreach (Camera c in outroHideCameras) c.enabled = false;
				}
				
			}
		}
		else if (doingOutro == true) // wait till the end of the animation
		{
			// Once the fade to black restarts, m_FadingToBlack is true again and this branch is
			// skipped.
			if (Input.GetMouseButtonUp(0) || Time.time - outroStartTime > 7)
			{
				StartFadeToBlack();
                audio.Stop();
			}
		}
		
		if (m_FadingIn)
		{
			m_FadeInCountdown = m_FadeInCountdown - Time.deltaTime;
			// Falls from 1 to 0 over m_FadeInTime, the reverse of the fade to black.
			float newAlpha = m_FadeInCountdown / m_FadeInTime;
			Color newColor = new Color(m_FadeInOutRenderer.sharedMaterial.color.r, m_FadeInOutRenderer.sharedMaterial.color.g, m_FadeInOutRenderer.sharedMaterial.color.b, newAlpha);
			m_FadeInOutRenderer.sharedMaterial.color = newColor;
			
			if (m_FadeInCountdown <= 0)
			{
				EndFadeIn();
			}
		}
	}

	/// <summary>
	/// A value of 0 or less flashes left only, 1 flashes both sides, and 2 or more flashes right
	/// only.
	/// </summary>
	public void ShowDamageTaken(int side)
	{
		// left
		if (side < 2)
		{
			damageTickerLeft = damageIndicatorTime;
			damageLeft.gameObject.SetActiveRecursively(true);
		}
		if (side > 0)
		{
			damageTickerRight = damageIndicatorTime;
			damageRight.gameObject.SetActiveRecursively(true);
		}
	}

	public void ResetWarnings()
	{
		// Alpha is reset to full so the next start begins opaque; m_WarningStarted is left as it
		// is.
		m_WarningSpite.gameObject.SetActiveRecursively(false);
		Color c = m_WarningSpite.Color;
        c.a = 1.0f;
		m_WarningSpite.Color = c;
	}

	public void StartWarnings()
	{
		// During evacuation the text stays hidden, but the flag is still set.
		if (m_EvacuationStarted == false)
			m_WarningSpite.gameObject.SetActiveRecursively(true);
		m_WarningStarted = true;
	}

	public void StartReload()
	{
		if (m_EvacuationStarted == false)
			m_ReloadSpite.gameObject.SetActiveRecursively(true);
		m_ReloadStarted = true;
	}
	
	public void EndReload()
	{
		m_ReloadSpite.gameObject.SetActiveRecursively(false);
		m_ReloadStarted = false;
	}

	public void StartEvacuate()
	{
		if (m_EvacuationStarted == false)
		{
			// Resets the shared pulse state, because the evacuation text takes over the clock and
			// direction the warning text was using.
			m_EvacuationStarted = true;
			m_FadeOut = true;
			m_FadeIn = false;
			
			m_WarningSpite.gameObject.SetActiveRecursively(false);
			m_EvacuateSpite.gameObject.SetActiveRecursively(true);
			
			m_StartEvacTime = Time.time;
			m_StartFlashTime = Time.time;

			// Started by its name string, so this must match the EndGame method name.
			StartCoroutine("EndGame");
		}
	}
	
	public IEnumerator EndGame()
	{
		yield return new WaitForSeconds(3.0f);
		StartFadeToBlack();
	}
	
	void OnLevelWasLoaded()
	{
		// Fade in view
		StartFadeIn();
	}
	
	private void StartFadeToBlack()
	{
		m_FadingToBlack = true;
		// Starts fully transparent and shows both overlay objects before the alpha begins to rise.
		m_FadeToBlackCountdown = m_FadeToBlackTime;
		Color newColor = new Color(m_FadeInOutRenderer.sharedMaterial.color.r, m_FadeInOutRenderer.sharedMaterial.color.g, m_FadeInOutRenderer.sharedMaterial.color.b, 0);
		m_FadeInOutRenderer.sharedMaterial.color = newColor;
		m_FadeInOutRenderer.gameObject.SetActiveRecursively(true);
		m_FadeInOutRenderer2.gameObject.SetActiveRecursively(true);
	}
	
	private void EndFadeToBlack()
	{
        // DePopulateSpawnPools is skipped when no LevelManager exists.
        if(LevelManager.m_LevelManager != null){
		LevelManager.m_LevelManager.DePopulateSpawnPools();
        }
        
        // Level music starts again before the menu scene is requested.
        audio.PlayLevelMusic();
        
		rzr_LevelLoadManager.Instance.LoadLevel("Menu_Main");
	}
	
	private void StartFadeIn()
	{
		m_FadingIn = true;
		m_FadeInCountdown = m_FadeInTime;
		// Starts fully opaque, so the fade-in is visible from the first frame.
		Color newColor = new Color(m_FadeInOutRenderer.sharedMaterial.color.r, m_FadeInOutRenderer.sharedMaterial.color.g, m_FadeInOutRenderer.sharedMaterial.color.b, 1f);
		m_FadeInOutRenderer.sharedMaterial.color = newColor;
		m_FadeInOutRenderer.gameObject.SetActiveRecursively(true);
		m_FadeInOutRenderer2.gameObject.SetActiveRecursively(true);
	}
	
	private void EndFadeIn()
	{
		m_FadingIn = false;
		// Both overlay objects are hidden once the fade-in ends, so they no longer cover the view.
		m_FadeInOutRenderer.gameObject.SetActiveRecursively(false);
		m_FadeInOutRenderer2.gameObject.SetActiveRecursively(false);
	}
}
