/*
 * Spins its object about the local z axis at m_RotationSpeed degrees per second.
 */
using UnityEngine;

public class LoadingWheelSpinner : MonoBehaviour {

    public float m_RotationSpeed = 10.0f;

    void Update()
    {
        gameObject.transform.Rotate(new Vector3(0.0f, 0.0f, m_RotationSpeed * Time.deltaTime));
    }
}
