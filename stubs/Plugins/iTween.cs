// Stand-in for iTween (the tweening library): only the position shake and Stop the game calls.
// A shake moves the object by a random offset within the amount, fading out over the time, then
// puts it back where it was.
using UnityEngine;

public class iTween : MonoBehaviour
{
	private Vector3 m_Origin;
	private Vector3 m_Amount;
	private float m_Time;
	private float m_Elapsed;

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		iTween shake = target.GetComponent<iTween>();
		if (shake == null)
		{
			shake = target.AddComponent<iTween>();
			shake.m_Origin = target.transform.localPosition;
		}
		shake.m_Amount = amount;
		shake.m_Time = time;
		shake.m_Elapsed = 0f;
	}

	public static void Stop(GameObject target)
	{
		iTween shake = target.GetComponent<iTween>();
		if (shake != null)
		{
			shake.Finish();
		}
	}

	void Update()
	{
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed >= m_Time)
		{
			Finish();
			return;
		}
		float fade = 1f - m_Elapsed / m_Time;
		transform.localPosition = m_Origin + new Vector3(
			Random.Range(-m_Amount.x, m_Amount.x) * fade,
			Random.Range(-m_Amount.y, m_Amount.y) * fade,
			Random.Range(-m_Amount.z, m_Amount.z) * fade);
	}

	private void Finish()
	{
		transform.localPosition = m_Origin;
		Destroy(this);
	}
}
