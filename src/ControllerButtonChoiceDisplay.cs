/*
 * Shows a sprite at a given position and hides it once m_MaxTimeBeforeFadingOut seconds pass
 * without another SetPosition call. SetPosition shows it and resets the timer, while Update counts
 * up and calls FadeOut on crossing the limit.
 */
using UnityEngine;

public class ControllerButtonChoiceDisplay:MonoBehaviour
{
	public PackedSprite m_SpriteTemp;
	private float m_TimeSinceMovement = 0.0f;
	public bool m_IsVisible = true;
	public float m_MaxTimeBeforeFadingOut = 5.0f;
	
	#region MonoBehaviour functions
	
	// Use this for initialization
	private void Start()
	{
		m_SpriteTemp.Hide(true);
		m_IsVisible = false;
	}
	
	// Update is called once per frame
	private void Update()
	{
		// Once the timer reaches the limit it stops counting, so FadeOut fires once per reset.
		if (m_TimeSinceMovement < m_MaxTimeBeforeFadingOut)
		{
			m_TimeSinceMovement += Time.deltaTime;
			if (m_TimeSinceMovement >= m_MaxTimeBeforeFadingOut)
			{
				FadeOut();
			}
		}
	}
	
	#endregion
	
	public void FadeIn()
	{
		if (!m_IsVisible)
		{
			m_SpriteTemp.Hide(false);
		}
		m_IsVisible = true;
	}
	
	public void FadeOut()
	{
		if (m_IsVisible)
		{
			m_SpriteTemp.Hide(true);
		}
		
		m_IsVisible = false;
	}
	
	public void SetPosition(Vector3 newPosition)
	{
		FadeIn();
		// Shifts the given point 0.5 along negative z before placing the object.
		newPosition.z -= 0.5f;
		transform.position = newPosition;
		
		m_TimeSinceMovement = 0.0f;
	}
}
