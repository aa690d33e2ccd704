using UnityEngine;

/// <summary>
/// A category button on a hangar shop panel's selection page (a weapon, the radar, the shields,
/// the skins, the IAP page...). Clicking it fills the panel's list with that category's upgrades.
/// </summary>
public class HangarChangeWeapon : MonoBehaviour
{
	public InGameSupervisor.UpgradableObjects m_Type;
	public ShopPanels m_ShopPanel;

	// Used when the button is clicked
	private void OnClick()
	{
		m_ShopPanel.UpdateWeapons(m_Type);
	}
}
