/*
 * Animates a four-part crosshair that spreads outward when Fire is called and drifts back toward
 * its rest pose over time. Awake records each part's local position as the rest pose. Fire pushes
 * each part away from the centre by m_GitterPerShot and clamps it to m_MaxDistance. Update moves
 * the parts back inward at m_ResetSpeed per second, and ResetCrosshairPositions snaps them
 * straight to the rest pose. With m_DynamicCrosshair false, every method returns without moving
 * anything.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour
{
	/// <summary>
	/// Rest positions captured in Awake; ResetCrosshairPositions restores them, and Update uses the
	/// left one to decide when to stop moving.
	/// </summary>
	private Vector3 m_TopCrosshair;
	private Vector3 m_BottomCrosshair;
	private Vector3 m_LeftCrosshair;
	private Vector3 m_RightCrosshair;
	
	public Transform crosshairUp;
	public Transform crosshairDown;
	public Transform crosshairLeft;
	public Transform crosshairRight;
	
	public bool m_DynamicCrosshair = false;
	/// <summary>
	/// Local distance each part moves outward per Fire call.
	/// </summary>
	public float m_GitterPerShot = 0.1f;
	/// <summary>
	/// ClampMagnitude limits each part's distance from the parent's origin, not from its rest
	/// position.
	/// </summary>
	public float m_MaxDistance = 1.0f;
	/// <summary>
	/// Units per second, since Update multiplies it by Time.deltaTime.
	/// </summary>
	public float m_ResetSpeed = 0.001f;
	private float m_MinDistance;

	private void Awake()
	{
        // A single-sprite reticle has no children, so only a dynamic crosshair stores the spread positions.
        if (!m_DynamicCrosshair)
        {
            return;
        }
        else if (transform.GetChildCount() > 0)

		{
			// The rest pose is the layout the parts have when the object wakes.
			m_TopCrosshair = new Vector3(crosshairUp.localPosition.x, crosshairUp.localPosition.y,crosshairUp.localPosition.z);
			m_LeftCrosshair = new Vector3(crosshairLeft.localPosition.x, crosshairLeft.localPosition.y,crosshairLeft.localPosition.z);
			m_BottomCrosshair = new Vector3(crosshairDown.localPosition.x, crosshairDown.localPosition.y,crosshairDown.localPosition.z);
			m_RightCrosshair = new Vector3(crosshairRight.localPosition.x, crosshairRight.localPosition.y,crosshairRight.localPosition.z);
		}
	}
	
	private void Update()
	{
        // Only a dynamic crosshair moves its parts back after spreading.
        if (!m_DynamicCrosshair)
        {
            return;
        }
        else
        {
            // Only the left part's distance from its rest position decides whether all four parts
            // move, with a tolerance of 0.005 units.
            if (Vector3.Distance(m_LeftCrosshair, crosshairLeft.localPosition) > 0.005f)

            {
                // Each part moves opposite to the direction Fire pushed it, by the same step.
                crosshairUp.localPosition += Vector3.down * m_ResetSpeed * Time.deltaTime;
                crosshairLeft.localPosition += Vector3.right * m_ResetSpeed * Time.deltaTime;
                crosshairDown.localPosition += Vector3.up * m_ResetSpeed * Time.deltaTime;
                crosshairRight.localPosition += Vector3.left * m_ResetSpeed * Time.deltaTime;
            }
        }
	}


	public void Fire(Weapon a_WeaponUsed)
	{
        // Fire spreads the parts only when the crosshair is dynamic.
        if (!m_DynamicCrosshair)
        {
            return;
        }

        // Each part is pushed outward along its own axis: up along +y, left along -x, down along
        // -y and right along +x.
        crosshairUp.localPosition += Vector3.up * m_GitterPerShot;
		crosshairLeft.localPosition += Vector3.left * m_GitterPerShot;
		crosshairDown.localPosition += Vector3.down * m_GitterPerShot;
		crosshairRight.localPosition += Vector3.right * m_GitterPerShot;

		// For example, with the up part resting at (0, 0.3, 0), eight shots of 0.1 would reach y =
		// 1.1, which is clamped back to length 1.0.
		crosshairUp.localPosition = Vector3.ClampMagnitude(crosshairUp.localPosition, m_MaxDistance);
		crosshairLeft.localPosition = Vector3.ClampMagnitude(crosshairLeft.localPosition, m_MaxDistance);
		crosshairDown.localPosition = Vector3.ClampMagnitude(crosshairDown.localPosition, m_MaxDistance);
		crosshairRight.localPosition = Vector3.ClampMagnitude(crosshairRight.localPosition, m_MaxDistance);

	}

    public void ResetCrosshairPositions()
	{
        if (!m_DynamicCrosshair)
        {
            return;
        }

        // Snaps all four parts back at once instead of waiting for Update to drift them in.
        crosshairUp.localPosition = m_TopCrosshair;
		crosshairLeft.localPosition = m_LeftCrosshair;
		crosshairDown.localPosition = m_BottomCrosshair;
		crosshairRight.localPosition = m_RightCrosshair;
	}
}
