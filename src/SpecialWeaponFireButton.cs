using UnityEngine;
using System;

/// <summary>
/// Shows ammo for one special weapon and fires it when pressed.
/// </summary>
public class SpecialWeaponFireButton : MonoBehaviour
{
	
	public scrWeaponManager m_WeaponManager;
	
    public bool bRedeemer;
	public InGameSupervisor.SpecialWeaponTypes m_SpecialWeaponType;
	public UIProgressBar m_ReloadProgress;
	public SpriteText m_AmmoText;
	public ThrusterBurn Burnination;
	
	
	//----------
	// GET and SET
	//----------
	
	public float SetProgress
	{
		set
		{
			m_ReloadProgress.Value = value;
		}
	}
	
	public string SetAmmoText
	{
		set
		{
			m_AmmoText.Text = value;
		}
	}
	
	public InGameSupervisor.SpecialWeaponTypes Type
	{
		get { return m_SpecialWeaponType; }
	}
	
	//----------
	// Methods (Public)
	//----------
	
	public void FireWeapon()
	{
		// Fires from Vector3.zero with the ACTIVE state; the weapon manager decides how to use
		// these.
		m_WeaponManager.FireSpecialWeapon(m_SpecialWeaponType, UIButton.CONTROL_STATE.ACTIVE, Vector3.zero);
	}
	
	
	//----------
	// Methods (Private)
	//----------
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Retrieve the rounds left for this special weapon, as it will update itself as its being used.
		int remainingRounds = (m_WeaponManager.specialWeapons[(int)m_SpecialWeaponType].RoundsLeft + 
							   m_WeaponManager.specialWeapons[(int)m_SpecialWeaponType].m_TotalAmmoCount);
		// Rounds in the current load plus the reserve, padded to three digits, e.g. 7 plus 40
		// shows "047"; above 999 the text grows past three digits.
		m_AmmoText.Text = remainingRounds.ToString("D3");
	}
}
