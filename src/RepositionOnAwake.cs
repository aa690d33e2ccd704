/*
 * In Awake, moves this object once by m_RepositionAmount in its local space, if the flag matching
 * the current Google Games build state is set.
 */
using UnityEngine;

public class RepositionOnAwake : MonoBehaviour 
{
	public bool m_RepositionForGoogleGamesBuild;
	public bool m_RepositionForNonGoogleGamesBuild;
	public Vector3 m_RepositionAmount;
	
	void Awake() 
	{
		if( (Util.IsGoogleGamesBuild && m_RepositionForGoogleGamesBuild) ||
			(!Util.IsGoogleGamesBuild && m_RepositionForNonGoogleGamesBuild) )
		{
			RepositionNow();
		}
    }
	
	void RepositionNow()
	{
		transform.Translate( m_RepositionAmount );
	}
}
