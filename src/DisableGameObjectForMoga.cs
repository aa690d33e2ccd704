using UnityEngine;

// controls disabling this game object if the player doesnt, or does, have moga control hardware
public class DisableGameObjectForMoga : MonoBehaviour
{
	public bool m_DisableForMogaPocket;
	public bool m_DisableForMogaPro;
	public bool m_DisableForNoMoga;
	
	private void OnEnable()
	{
		// Checks run in order, and the first matching condition disables the object.
		if( !MogaInput.AnyMogaIsConnected() && m_DisableForNoMoga )
		{
			DisableGameObject();
		}
		else if( MogaInput.MogaPocketIsConnected() && m_DisableForMogaPocket )
		{
			DisableGameObject();
		}
		else if( MogaInput.MogaProIsConnected() && m_DisableForMogaPro )
		{
			DisableGameObject();
		}
	}
	
	private void DisableGameObject()
	{
		gameObject.SetActiveRecursively( false );
	}
}
