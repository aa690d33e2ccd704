/*
 * Exposes one inspector field holding a datalog UIButton; defines no behavior.
 */
using UnityEngine;


public class DisableDatalogInWebPlayer : MonoBehaviour
{
	public 	UIButton	m_DatalogButton;
	
	
}
