using UnityEngine;

public class FollowTransformC : MonoBehaviour
{
	/// <summary>
	/// The target transform. Will copy this position every Update(). If Face forward is toggled, the orientation will match as well.
	/// </summary>
	public Transform m_TargetTransform;

	/// <summary>
	/// Whether or not to also match the orientation of the target per Update();
	/// </summary>
	public bool m_FaceForward;

	// Our transform.
	Transform m_MyTransform;

	void Awake()
	{
		m_MyTransform = transform;
	}
	
	void Update()
	{
		// m_TargetTransform must be assigned; it is read every frame without a null check.
		m_MyTransform.position = m_TargetTransform.position;

		if(m_FaceForward)
			m_MyTransform.forward = m_TargetTransform.forward;
	}
}
