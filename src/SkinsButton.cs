/*
 * A shop button for one skin. It shows the skin's medal cost, or whether the owned skin is active,
 * and when clicked it either activates an owned skin or runs a purchase through a popup. The popup
 * calls YesButton, NoButton or YesButtonIAP back by name, so those method names must match the
 * strings passed to SetButtonMethods. Activating a skin refreshes the sibling buttons and reloads
 * materials of the same category. An iCloud key-value change only raises a flag, and the next
 * Update redraws the label.
 */
using UnityEngine;
using System.Collections;

public class SkinsButton : MonoBehaviour
{
	public Util.SkinCategory m_SkinCategory;
	public Util.SkinType m_SkinType;
	public ShopManager m_ShopManager;
	public scrPopupDialog m_PopupDialog;
	public SpriteText m_SkinTitle;
	public SpriteText m_SkinSubheading;
	public SpriteText m_SkinCost;
	
	/// <summary>
	/// Read once in Awake, so a cost change in Util after that is not seen by this button.
	/// </summary>
	private int m_MedalsCost;
	
	public SkinsButton[] m_OtherSkinsButtons;
	
	public MaterialLoader[] m_MaterialsToUpdateImmediately;
	
	/// <summary>
	/// Several change events before the next frame still cause only one refresh, because Update
	/// clears the flag before redrawing.
	/// </summary>
	private bool m_MustUpdateDetails = false;
	
	private bool HasPurchased
	{
		get
		{
			return Util.HasBoughtSkin(m_SkinCategory, m_SkinType);
		}
	}
	private bool IsCurrentlyActivated
	{
		get
		{
			return (Util.GetCurrentSkinTypeActivated(m_SkinCategory) == m_SkinType);
		}
	}
	
	private string PlayerPrefsKeySkinBought
	{
		get
		{
			return Util.GetSkinBoughtPlayerPrefsString(m_SkinCategory, m_SkinType);
		}
	}
	
	//----------
	// Methods (Private)
	//----------
	
	private void Awake()
	{
		m_MedalsCost = Util.GetSkinCostInMedals(m_SkinCategory, m_SkinType);
	}
	
	public void UpdateSkinsButton()
	{
		// Update the skins buttons purchased or activated texts.
		if (!HasPurchased)
		{
			// Only a cost of exactly 1 uses the singular tag, and 0 falls to the plural. "N0" adds
			// group separators and no decimals, so 1500 shows as "1,500" in a culture that uses
			// commas.
			if (m_MedalsCost == 1)
			{
				m_SkinCost.Text = m_MedalsCost.ToString("N0") + " " + I18n.GetI18nStringFromTag("MEDAL_SINGULAR");
			}
			else
			{
				m_SkinCost.Text = m_MedalsCost.ToString("N0") + " " + I18n.GetI18nStringFromTag("MEDAL_PLURAL");
			}
		}
		else
		{
			if (IsCurrentlyActivated)
			{
				m_SkinCost.Text = I18n.GetI18nStringFromTag("ACTIVATED");
			}
			else
			{
				m_SkinCost.Text = I18n.GetI18nStringFromTag("ACTIVATE_SKIN");
			}
		}
	}
	
	void Update()
	{
		if (m_MustUpdateDetails == true)
		{
			m_MustUpdateDetails = false;
			UpdateSkinsButton();
		}
	}
	
	private void OnEnable()
	{
		// The handler is removed in OnDisable, so only enabled buttons react to iCloud changes.
		iCloudManager.keyValueStoreDidChangeEvent += ICloudKeyValueStoreChanged;
	}
	
	private void OnDisable()
	{
		iCloudManager.keyValueStoreDidChangeEvent -= ICloudKeyValueStoreChanged;
	}
	
	private void ICloudKeyValueStoreChanged(ArrayList changedValues)
	{
		m_MustUpdateDetails = true;
	}
	
	private void OnClick()
	{
		if (HasPurchased == true)
		{
			// If not activated, then activate it.
			if (IsCurrentlyActivated == false)
			{
				ActivateSkin();
			}
			else
			{
				Debug.Log("Skin [" + m_SkinCategory + "] for skinType [" + m_SkinType + "] already activated. Doing nothing.");
			}
		}
		else
		{
			PurchaseSkin();
		}
	}
	
	private void ActivateSkin()
	{
		Debug.Log("Now going to activate the skin [" + m_SkinCategory + "] for skinType [" + m_SkinType + "].");
		
		// The other buttons read this stored choice through IsCurrentlyActivated, which is why
		// they are refreshed after it is set.
		Util.SetCurrentSkinTypeActivated(m_SkinCategory, m_SkinType);
		
		// Now refresh all other buttons, having updated their state in the above function.
		foreach (SkinsButton skin in m_OtherSkinsButtons)
		{
			skin.UpdateSkinsButton();
		}
		UpdateSkinsButton();
		
		if (m_MaterialsToUpdateImmediately != null &&
			m_MaterialsToUpdateImmediately.Length > 0)
		{
			foreach (MaterialLoader mat in m_MaterialsToUpdateImmediately)
			{
				// Only materials of this button's category change, and the skin type's enum value
				// is used as the skin index.
				if (mat.m_SkinCategory == m_SkinCategory)
				{
					mat.SelectSkin((int)m_SkinType);
				}
			}
		}
	}
	
	
	private void PurchaseSkin()
	{
		Debug.Log("Now going to purchase the skin [" + m_SkinCategory + "] for skinType [" + m_SkinType + "].");
		
		// If the player can afford it, a confirmation is shown. If not and IAP is disabled, a
		// notice with cancel is shown. Otherwise the dialog offers to buy medals.
		if (m_ShopManager.AffordMedalPurchase(m_MedalsCost))
		{
			m_PopupDialog.ShowDialog(I18n.GetI18nStringFromTag("ARE_YOU_SURE"),
				I18n.GetI18nStringFromTag("PURCHASE_SKIN_CONFIRMATION"),
				false);
			ShowDialog();
		}
		else if (Constants.IAP_DISABLED)
		{
			// Show cancel button if IAP disabled
			m_PopupDialog.ShowDialog(I18n.GetI18nStringFromTag("NOT_ENOUGH_MEDALS"),
				I18n.GetI18nStringFromTag("DONT_HAVE_ENOUGH_MEDALS_SKIN"),
				true);
			ShowDialog();
		}
		else
		{
			// Offer to get more medals from the shop.
			m_PopupDialog.ShowDialog(I18n.GetI18nStringFromTag("NOT_ENOUGH_MEDALS"),
				I18n.GetI18nStringFromTag("DONT_HAVE_ENOUGH_MEDALS_SKIN") + "\n" + I18n.GetI18nStringFromTag("GET_MORE_MEDALS_NOW"),
				false);
			ShowDialogNotEnoughMedals();
		}
	}
	
	public void ShowDialog()
	{
		// These strings name methods on this component, so renaming those methods breaks the
		// dialog buttons.
		m_PopupDialog.SetButtonMethods(this,
			"YesButton",
			"NoButton",
			"NoButton");
	}
	
	public void ShowDialogNotEnoughMedals()
	{
		m_PopupDialog.SetButtonMethods(this,
			"YesButtonIAP",
			"NoButton",
			"NoButton");
	}
	
	//----------
	// Methods (Public)
	//----------
	
	public void YesButton()
	{
		m_PopupDialog.Disable();
		// The bought flag is written to SecurePlayerPrefs and iCloud under the same key before the
		// medals are deducted and the skin is activated.
		SecurePlayerPrefs.SetInt(PlayerPrefsKeySkinBought, 1);		
		Google.analytics.logPageView("/RazorSalvation_Shop_Click_BuySkin - " + PlayerPrefsKeySkinBought);
		iCloudBinding.setInt(1, PlayerPrefsKeySkinBought);
		// Deduct the medals for the skin and activate it.
		m_ShopManager.DoMedalsPurchase(m_MedalsCost);
		ActivateSkin();
	}
	
	public void NoButton()
	{
		m_PopupDialog.Disable();
	}
	
	public void YesButtonIAP()
	{
		m_PopupDialog.Disable();
		// Switches to the third shop panel and lists the IAP items so the player can buy medals.
		ShopPanels panel = m_ShopManager.m_ShopPanels[2];
		panel.ChangePanel();
		panel.UpdateWeapons(InGameSupervisor.UpgradableObjects.IAP);
	}
}
