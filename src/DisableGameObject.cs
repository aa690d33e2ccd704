using UnityEngine;

// class which will disable the game object its attached to in certain situations
public class DisableGameObject : MonoBehaviour
{
	public bool m_Destroy; // completely destroy rather than just hide them (cant be reactivated this way then, use disable instead)
	public bool m_HideOnIOS; // only hide on ios builds
	public bool m_HideOnAndroid; // hide on all android builds
	public bool m_HideOnAndroidButNotDemo; // hide on all android builds
	public bool m_HideOnWebPlayer; // hide in web player
	public bool m_HideOnNonTHD; // hide in demo build
	public bool m_HideOnTHD; // hide on none demo build
	public bool m_HideInGoogleGamesBuild; // hide in the google games build
	public bool m_HideInNonGoogleGamesBuild; // hide in builds that arent using google games (demos mainly)
	public bool m_HideInDemoBuild; // hide only in the demo build (not on android)
	/// <summary>
	/// With Disable and Destroy both false, the hide conditions are still checked but nothing
	/// happens.
	/// </summary>
	public bool m_Disable = true; // disable the game object? default this, but false means the game object will be hidden in the scene view, but wont show in the game (but unity requests you grab it first...)
	
	public bool ShouldHideInDemoBuild
	{
		get
		{
			return m_HideInDemoBuild && GameManager.Instance.m_IsDemoBuild;
		}
	}
	
	private void OnEnable()
	{
		// m_HideOnAndroid hides everywhere, as no platform check is made here; the checks run in
		// order and the first match wins.
		if( m_HideOnAndroid || ShouldHideInDemoBuild ) // just destroy it - you dont need this...
		{
			HideOrDestroyObject();
		}
		else if( m_HideOnAndroidButNotDemo && !ShouldHideInDemoBuild ) // android, but not demo build again, just destroy it
		{
			HideOrDestroyObject();
		}
		else if( m_HideOnTHD && Util.IsTHDBuild ) // destroy it
		{
			HideOrDestroyObject();
		}
		else if( m_HideOnNonTHD && Util.IsNonTHDBuild ) // destroy it
		{
			HideOrDestroyObject();
		}
		else if( m_HideInGoogleGamesBuild && Util.IsGoogleGamesBuild ) // destroy it
		{
			HideOrDestroyObject();
		}
		else if( m_HideInNonGoogleGamesBuild && !Util.IsGoogleGamesBuild ) // destroy it
		{
			HideOrDestroyObject();
		}
	}
	
	private void HideOrDestroyObject()
	{
		if( m_Disable )
		{
			// Deactivating also fires OnDisable on the children before any Destroy.
			gameObject.SetActiveRecursively( false );
		}
		if( m_Destroy ) 
		{
			Destroy( gameObject );
		}
	}
}
