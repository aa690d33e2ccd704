/*
 * Fires weaponToFire each time ShootWeapon runs, aiming along the unit's GetDir result for the two
 * alien types and along a zero vector for anything else.
 */
using System.Runtime;
using UnityEngine;

public class AnimationShootScript : MonoBehaviour
{
	public Weapon weaponToFire;
	public ai_BehaviourCollection m_Unit;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	void ShootWeapon()
	{
		if(weaponToFire != null)
		{
			// Types are matched exactly, so a subclass of either alien falls to the zero-direction
			// branch; only ai_Alien_1 gets its peek flag set after firing.
			if(m_Unit.GetType() == typeof(ai_Alien_1))
			{
				weaponToFire.FireWeapon1Individual(UIButton.CONTROL_STATE.ACTIVE, ((ai_Alien_1)m_Unit).GetDir());
				((ai_Alien_1)m_Unit).m_HasAttackedFromPeek = true;
			}
			else if(m_Unit.GetType() == typeof(ai_Alien_Sniper))
			{
				weaponToFire.FireWeapon1Individual(UIButton.CONTROL_STATE.ACTIVE, ((ai_Alien_Sniper)m_Unit).GetDir());
			}
			else
			{
				weaponToFire.FireWeapon1Individual(UIButton.CONTROL_STATE.ACTIVE, Vector3.zero);
			}
		}
	}
}
