using UnityEngine;

/// <summary>
/// Look controller of a camera rig with a yaw pivot and a pitch pivot (the pitch pivot normally a
/// child of the yaw pivot; both may be the same transform, as on the Redeemer missile). Dragging
/// with the mouse or the first finger turns the rig: sideways drags turn the yaw pivot, upward
/// drags raise the pitch pivot. Pitch is kept within m_MinPitch..m_MaxPitch.
/// </summary>
public class MouseNTouchControl : MonoBehaviour
{
	public Transform m_yawXForm;
	public Transform m_pitchXForm;

	// Degrees turned per pixel dragged at the settings' default sensitivity (0.5); the player's
	// setting (mouseSensitivity, 0 to 1) scales it.
	public float m_Sensitivity = 0.2f;
	public float m_MinPitch = -80.0f;
	public float m_MaxPitch = 80.0f;

	private float m_Yaw;
	private float m_Pitch;
	private bool m_MouseDragging;
	private Vector3 m_LastMousePosition;

	void Start()
	{
		m_Sensitivity *= PlayerPrefs.GetFloat("mouseSensitivity", 0.5f) / 0.5f;

		// Starts from the rig's current pose, so enabling the controller does not snap the view.
		m_Yaw = m_yawXForm.localEulerAngles.y;
		m_Pitch = Mathf.Clamp(NormaliseAngle(m_pitchXForm.localEulerAngles.x), m_MinPitch, m_MaxPitch);
	}

	void OnDisable()
	{
		m_MouseDragging = false;
	}

	void Update()
	{
		Vector2 delta = Vector2.zero;

		if (Input.touchCount > 0)
		{
			// Only the first finger steers.
			delta = Input.GetTouch(0).deltaPosition;
			m_MouseDragging = false;
		}
		else if (Input.GetMouseButton(0))
		{
			Vector3 mousePosition = Input.mousePosition;
			// The first frame of a drag only records where it started.
			if (m_MouseDragging)
			{
				delta = new Vector2(mousePosition.x - m_LastMousePosition.x, mousePosition.y - m_LastMousePosition.y);
			}
			m_LastMousePosition = mousePosition;
			m_MouseDragging = true;
		}
		else
		{
			m_MouseDragging = false;
		}

		if (delta.x != 0.0f || delta.y != 0.0f)
		{
			m_Yaw = NormaliseAngle(m_Yaw + delta.x * m_Sensitivity);
			// A positive x rotation looks down, so an upward drag lowers the angle.
			m_Pitch = Mathf.Clamp(m_Pitch - delta.y * m_Sensitivity, m_MinPitch, m_MaxPitch);
			ApplyOrientation();
		}
	}

	/// <summary>
	/// Turns the rig so it looks along the given world rotation (its roll is dropped and its pitch
	/// kept within the limits).
	/// </summary>
	public void SetOrientation(Quaternion a_Rotation)
	{
		Quaternion localRotation = a_Rotation;
		if (m_yawXForm.parent != null)
		{
			localRotation = Quaternion.Inverse(m_yawXForm.parent.rotation) * a_Rotation;
		}

		Vector3 euler = localRotation.eulerAngles;
		m_Yaw = NormaliseAngle(euler.y);
		m_Pitch = Mathf.Clamp(NormaliseAngle(euler.x), m_MinPitch, m_MaxPitch);
		ApplyOrientation();
	}

	private void ApplyOrientation()
	{
		if (m_yawXForm == m_pitchXForm)
		{
			// A single pivot carries both angles.
			m_yawXForm.localRotation = Quaternion.Euler(m_Pitch, m_Yaw, 0.0f);
		}
		else
		{
			m_yawXForm.localRotation = Quaternion.Euler(0.0f, m_Yaw, 0.0f);
			m_pitchXForm.localRotation = Quaternion.Euler(m_Pitch, 0.0f, 0.0f);
		}
	}

	// Maps an angle in degrees into -180..180.
	private static float NormaliseAngle(float a_Angle)
	{
		a_Angle = a_Angle % 360.0f;
		if (a_Angle > 180.0f)
		{
			a_Angle -= 360.0f;
		}
		else if (a_Angle < -180.0f)
		{
			a_Angle += 360.0f;
		}
		return a_Angle;
	}
}
