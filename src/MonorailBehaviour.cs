using UnityEngine;

public class MonorailBehaviour : MonoBehaviour 
{
	public float m_Speed;
	public Renderer[] m_Carriages;
	bool m_Move = true;
	
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		// Tops up velocity only while below m_Speed, so setting m_Speed to 0 stops further pushes
		// without braking the train.
		if(rigidbody.velocity.magnitude < m_Speed && m_Move)
		{
			// VelocityChange ignores mass; each frame adds up to m_Speed * deltaTime, e.g. speed
			// 10 at 0.02 s adds 0.2 per frame.
			rigidbody.AddForce(transform.forward * m_Speed * Time.deltaTime, ForceMode.VelocityChange);
		}
	}
	
	public void StopTrain()
	{
		m_Move = false;
	}
}
