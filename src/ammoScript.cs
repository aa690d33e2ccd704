using UnityEngine;

/// <summary>
/// Sits on a weapon's ammo-type display (Weapon.ammoTypes). It knows which weapon is currently
/// feeding it and can override that weapon's impact effect with the effect of its ammunition.
/// </summary>
public class ammoScript : MonoBehaviour
{
	// Impact effect of this ammunition. When set, the weapon uses it instead of its default
	// impact effect (a hit object's own effect still comes first).
	public scrParticleEffectManager hitFX;

	// Optional label showing the ammo left of the selected weapon.
	public SpriteText m_AmmoText;

	/// <summary>
	/// Shows the given weapon's ammo on the label, when there is one.
	/// </summary>
	public void Select(Weapon a_Weapon)
	{
		if (m_AmmoText != null)
		{
			m_AmmoText.Text = a_Weapon.weaponStatus;
		}
	}
}
