/*
 * Moves a homing rocket. Once fireDelay runs out it flies at a steady speed along thrustDir,
 * which, after a further goalSlerpDelay, is slerped each frame toward the current position of
 * targetLock. Hitting anything not tagged BouncySurface spawns one explosion copy and destroys the
 * rocket.
 */
using UnityEngine;

public class scrRocket : MonoBehaviour
{
	public float explosionRadius = 5.0f;
	public float power = 10.0f;
	public float speed = 10.0f;
	/// <summary>
	/// Seconds of straight flight after homing begins, before thrustDir starts turning toward the
	/// target.
	/// </summary>
	public float goalSlerpDelay = 0.5f;

	public ParticleEmitter explosionEmitter;
	public ParticleEmitter smokeEmitter;

	public Vector3 targetPos;
	public Transform targetLock;
	public float fireDelay;

	protected bool detonated = false;
	/// <summary>
	/// Turn rate: at 60 fps, 2 times deltaTime slerps about 3% of the remaining angle each frame.
	/// </summary>
	protected float goalSlerp = 2.0f;

	/// <summary>
	/// Only its direction matters, because movement uses its normalized value times speed.
	/// </summary>
	public Vector3 thrustDir;
	protected Vector3 originScale;

	protected bool headToTarget = false;
	protected Transform myTransform;
	
	// Use this for initialization
	void Start ()
	{
		myTransform = transform;
		originScale = transform.localScale;
		headToTarget = false;

		// targetLock must be assigned before Start; its position is read here and again on every
		// homing frame.
		targetPos = targetLock.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Homing starts on the frame after fireDelay drops to zero or below.
		if (fireDelay > 0)
		{
			fireDelay -= Time.deltaTime;
		}
		else if (fireDelay <= 0.0f)
		{
			fireDelay = 0.0f;
			headToTarget = true;
		}

		if (headToTarget)
		{
			if (goalSlerpDelay < 0.0f)
			{
				thrustDir = Vector3.Slerp(thrustDir, targetLock.position - myTransform.position, Time.deltaTime * goalSlerp);
			}
			else
			{
				goalSlerpDelay -= Time.deltaTime;
			}

			float magn = thrustDir.magnitude;
			magn = Mathf.Lerp(magn, speed, Time.deltaTime * 2.0f);

			// Each frame moves speed times deltaTime, so 10 units/s over a 0.02 s frame moves 0.2
			// units.
			Vector3 pos = myTransform.position + thrustDir.normalized * Time.deltaTime * speed;

			myTransform.position = pos;
			myTransform.forward = thrustDir;
		}
	}

	void OnCollisionEnter (Collision other)
	{
		if (other.gameObject.tag != "BouncySurface")
		{
			// Keeps a second collision in the same frame, before Destroy takes effect, from
			// spawning another explosion.
			if (!detonated)
			{
				detonated = true;

				GameObject go = Instantiate(explosionEmitter.gameObject) as GameObject;
				go.transform.position = transform.position;
				go.active = true;
				go.particleEmitter.Emit(50);
			}

			Destroy (gameObject);
		}
	}
}
