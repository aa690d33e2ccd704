/*
 * Spins the object about Y at spinFactor degrees per real second, even while paused.
 */
using UnityEngine;

public class scrTurntable : MonoBehaviour
{
	public float spinFactor = 30.0f;
	
	protected scrTimeKeeper sTK;

	void Start()
	{
		sTK = scrTimeKeeper.Instance;
	}
	
	void Update()
	{
		transform.Rotate(0.0f, spinFactor * sTK.f_realDeltaTime, 0.0f);
	}
}
