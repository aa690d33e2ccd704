using UnityEngine;

/// <summary>
/// One button of the weapon-select overlay. scrWeaponManager sets the weapon it stands for (or
/// NotBought when that weapon has no ammo), writes its ammo text and shows the infinity mark for
/// weapons with unlimited ammo. Pressing it makes that weapon current.
/// </summary>
public class WeaponButton : MonoBehaviour
{
	public scrWeaponManager m_WeaponManager;

	public WeaponTypes m_Type;
	public SpriteText m_AmmoText;
	// Shown instead of a count for weapons whose reserve is unlimited (-1).
	public GameObject m_InfinitySymbol;

	//----------
	// GET and SET
	//----------

	public string SetAmmoText
	{
		set
		{
			m_AmmoText.Text = value;
		}
	}

	public WeaponTypes Type
	{
		get { return m_Type; }
	}

	//----------
	// Methods (Public)
	//----------

	public void DisplayInfinity()
	{
		m_InfinitySymbol.SetActiveRecursively(true);
	}

	public void HideInfinity()
	{
		m_InfinitySymbol.SetActiveRecursively(false);
	}

	/// <summary>
	/// Invoked by the button: switches to this button's weapon. Buttons of weapons without ammo
	/// do nothing.
	/// </summary>
	public void SelectWeapon()
	{
		if (m_Type != WeaponTypes.NotBought)
		{
			m_WeaponManager.ChangeToWeapon(m_Type);
		}
	}
}
