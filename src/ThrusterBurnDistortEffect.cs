using UnityEngine;

/// <summary>
/// Heat-haze screen effect on the game camera while the engine blast burns. ThrusterBurn switches
/// it on when a burn starts and off when it ends; while enabled it ripples with m_Speed and
/// m_Strength, which the camera's image effect shader reads from CurrentDistortion.
/// </summary>
public class ThrusterBurnDistortEffect : MonoBehaviour
{
	// Largest offset of the ripple, in screen UV units.
	public float m_Strength = 0.01f;
	// Ripples per second.
	public float m_Speed = 4.0f;

	private float m_StartTime;
	private float m_CurrentDistortion;

	/// <summary>
	/// The ripple offset for this frame; 0 while the effect is off.
	/// </summary>
	public float CurrentDistortion
	{
		get { return enabled ? m_CurrentDistortion : 0.0f; }
	}

	void OnEnable()
	{
		// Each burn starts its ripple from zero.
		m_StartTime = Time.time;
		m_CurrentDistortion = 0.0f;
	}

	void OnDisable()
	{
		m_CurrentDistortion = 0.0f;
	}

	void Update()
	{
		float elapsed = Time.time - m_StartTime;
		m_CurrentDistortion = Mathf.Sin(elapsed * m_Speed * 2.0f * Mathf.PI) * m_Strength;
	}
}
