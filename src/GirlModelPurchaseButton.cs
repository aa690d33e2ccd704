using UnityEngine;
using System.Collections;

public class GirlModelPurchaseButton : MonoBehaviour
{
	public GirlModelPurchaseButton.ModelType m_ModelType;
	public ShopManager m_ShopManager;
	public scrPopupDialog m_PopupDialog;
	public SpriteText m_SkinTitle;
	public SpriteText m_SkinSubheading;
	public SpriteText m_SkinCost;
	private int m_MedalsCost;
	public GirlModelPurchaseButton[] m_OtherGirlButtons;
	private bool m_MustUpdateDetails = true;

	// Property to indicate if the player has purchased this model
	private bool HasPurchased
	{
		get
		{
			switch (m_ModelType)
			{
				// Return if user has purchased bikini girl
				case ModelType.BikiniGirl:
					return GameManager.Instance.HasPurchasedBikiniGirl;

				case ModelType.Cheerleader:
					return GameManager.Instance.HasPurchasedCheerleader;

				default:
					// Any other model type never counts as purchased or active.
					return false;
			}
		}
	}

	// Property to indicate if the player has this model activated
	private bool IsCurrentlyActivated
	{
		get
		{
			switch(m_ModelType)
			{
				// Return if user has activated bikini girl
				case ModelType.BikiniGirl:
					return GameManager.Instance.IsUsingBikiniGirl;

				case ModelType.Cheerleader:
					return GameManager.Instance.IsUsingCheerleader;

				default:
					return false;
			}
		}
	}

	// Update the skin button
	public void UpdateSkinsButton()
	{
		if (!HasPurchased)
		{
			// They haven't purchased it so show medal cost
			if (m_MedalsCost == 1)
			{
				// Only exactly 1 uses the singular, so 0 reads as plural. "N0" adds digit grouping
				// with no decimals, such as 1500 giving "1,500" in an English culture.
				m_SkinCost.Text = m_MedalsCost.ToString("N0") + " " + I18n.GetI18nStringFromTag("MEDAL_SINGULAR");
			}
			else
			{
				m_SkinCost.Text = m_MedalsCost.ToString("N0") + " " + I18n.GetI18nStringFromTag("MEDAL_PLURAL");
			}
		}
		else if (IsCurrentlyActivated)
		{
			// Purchased and in use, so show it as activated
			m_SkinCost.Text = I18n.GetI18nStringFromTag("ACTIVATED");
		}
		else
		{
			// Purchased but not in use, so offer to activate it
			m_SkinCost.Text = I18n.GetI18nStringFromTag("ACTIVATE_SKIN");
		}
	}

	// Awake is called when the script instance is being loaded
	private void Awake () 
	{
		// The cost is read once here. A label built before Awake would show 0.
		m_MedalsCost = Util.GetGirlCostInMedals(m_ModelType);
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// The iCloud callback only raises this flag, so the label is rebuilt at most once per
		// frame here. It starts true so the first frame fills the label after Awake has set the
		// cost.
		if (m_MustUpdateDetails)
		{
			m_MustUpdateDetails = false;
			UpdateSkinsButton();
		}
	}
	
	// OnEnable is called when object is made visible/instantiated
	private void OnEnable()
	{
		iCloudManager.keyValueStoreDidChangeEvent += ICloudKeyValueStoreChanged;
	}

	// OnDisable called when object is made non-visible/destroyed
	private void OnDisable()
	{
		// Remove this callback method
		iCloudManager.keyValueStoreDidChangeEvent -= ICloudKeyValueStoreChanged;
	}

	// Called when the user changes some stuff on icloud
	private void ICloudKeyValueStoreChanged(ArrayList changedValues)
	{
		// Mark that text must be updated on the buttons
		m_MustUpdateDetails = true;
	}

	// Used when the button is clicked, showing purchase dialog or toggling the skin
	private void OnClick()
	{
		// Check if player has purchased this
		if (HasPurchased)
		{
			// If not already activated, activate it
			if (!IsCurrentlyActivated)
			{
				ActivateSkin();
			}
			// Otherwise deactivate it to go back to the default
			else
			{
				DeactivateSkin();
			}
		}
		else
		{
			// Purchase this
			PurchaseSkin();
		}
	}
	
	// Called when the active skin is clicked,
	// to deactivate it for default skin
	private void DeactivateSkin()
	{
		Debug.Log("Now going to deactivate the girl [" + m_ModelType + "].");
		
		// Set game manager to we no longer using, to get default
		GameManager.Instance.IsUsingBikiniGirl = false;
		// Both flags are cleared whichever type this button is, so deactivating always falls back
		// to the default model.
		GameManager.Instance.IsUsingCheerleader = false;

		// Update the other buttons that also might be active
		foreach (GirlModelPurchaseButton girlButton in m_OtherGirlButtons)
		{
			girlButton.UpdateSkinsButton();
		}
		
		// Update this one and finished
		UpdateSkinsButton();
	}
	
	// Called to activate this skin
	private void ActivateSkin()
	{
		Debug.Log("Now going to activate the girl [" + m_ModelType + "].");
		
		// Set game manager variables to true based on the type of skin
		GameManager.Instance.IsUsingBikiniGirl = m_ModelType == ModelType.BikiniGirl;
		// At most one skin flag ends up true, so activating this one switches the other off. The
		// other buttons are refreshed because one of them may still read "activated".
		GameManager.Instance.IsUsingCheerleader = m_ModelType == ModelType.Cheerleader;
		
		// Update the other buttons that also might have been active
		foreach (GirlModelPurchaseButton girlButton in m_OtherGirlButtons)
		{
			girlButton.UpdateSkinsButton();
		}
		
		UpdateSkinsButton();
	}
	
	// Used when a skin needs to be purchased, uses player medals
	private void PurchaseSkin()
	{
		Debug.Log("Now going to purchase the girl [" + m_ModelType + "]");
		
		// Check if the player can purchase it with medals
		if (m_ShopManager.AffordMedalPurchase(m_MedalsCost))
		{
			// Display confirmation dialog for purchasing, incase of mistake
			m_PopupDialog.ShowDialog(I18n.GetI18nStringFromTag("ARE_YOU_SURE"),
				I18n.GetI18nStringFromTag("PURCHASE_SKIN_CONFIRMATION"), false);
			ShowDialog();
		}
		else
		{
			// Since you cant then check if iaps are disabled
			if(Constants.IAP_DISABLED == true)
			{
				// No IAPs, just show can get more medals by playing
				m_PopupDialog.ShowDialog(I18n.GetI18nStringFromTag("NOT_ENOUGH_MEDALS"),
					I18n.GetI18nStringFromTag("DONT_HAVE_ENOUGH_MEDALS_SKIN"), true);
				ShowDialog();
			}
			else
			{
				// IAPs are enabled so show dialog, explaining they can get more medals by playing or iap
				m_PopupDialog.ShowDialog(I18n.GetI18nStringFromTag("NOT_ENOUGH_MEDALS"),
					I18n.GetI18nStringFromTag("DONT_HAVE_ENOUGH_MEDALS_SKIN") + "\n" + I18n.GetI18nStringFromTag("GET_MORE_MEDALS_NOW"), false);
				ShowDialogNotEnoughMedals();
			}
		}
	}

	// Method to set the button callbacks of the purchase dialog
	public void ShowDialog()
	{
		// Callbacks are passed by method name as strings, so renaming YesButton or NoButton must
		// be matched here. The last two names both map to NoButton, so either of those dialog
		// actions just closes it.
		m_PopupDialog.SetButtonMethods(this, "YesButton", "NoButton", "NoButton"); 
	}

	// Method to set the button callbacks of the not enough medals dialog, offering to buy medals
	public void ShowDialogNotEnoughMedals()
	{
		// YesButtonIAP is passed by name; a rename must be matched here.
		m_PopupDialog.SetButtonMethods(this, "YesButtonIAP", "NoButton", "NoButton"); 
	}

	// Callback triggered when Yes is clicked for buying the skin with enough medals
	public void YesButton()
	{
		// Disable the dialog
		m_PopupDialog.Disable();

		// Mark in game manager the purchased skin as true
		if (m_ModelType == GirlModelPurchaseButton.ModelType.BikiniGirl)
		{
			// The owned flag is set before medals are taken, then ActivateSkin switches to the new
			// skin and refreshes every button label.
			GameManager.Instance.HasPurchasedBikiniGirl = true;
		}
		else if (m_ModelType == GirlModelPurchaseButton.ModelType.Cheerleader)
		{
			GameManager.Instance.HasPurchasedCheerleader = true;
		}
		
		// Log items bought stats
		Google.analytics.logPageView("/RazorSalvation_Shop_Click_BuyGirl - " + m_ModelType.ToString()); 

		// Carry out the purchase
		m_ShopManager.DoMedalsPurchase(m_MedalsCost);
		
		// Activate the newly purchased skin
		ActivateSkin();
	}

	// Called when user clicks no on a dialog, to close it
	public void NoButton()
	{
		m_PopupDialog.Disable();
	}

	// Callback when Yes is clicked on the not enough medals dialog
	public void YesButtonIAP()
	{
		// Disable this dialog
		m_PopupDialog.Disable();

		// Change to the third shop panel
		ShopPanels overheatShopPanel = m_ShopManager.m_ShopPanels[2];
		// Index 2 is the third panel, so m_ShopPanels must hold at least three entries.
		overheatShopPanel.ChangePanel();
		
		// Now update it to our IAP table
		overheatShopPanel.UpdateWeapons(InGameSupervisor.UpgradableObjects.IAP);
	}

	// The types of models that are purchasable
	public enum ModelType
	{
		BikiniGirl,
		Cheerleader
	}
}
