/*
 * Runs the in-game shop screen and tracks two currencies. Money is persisted through
 * SecurePlayerPrefs, the medal total is read from Util, and both are shown in text fields. Panel
 * switches and upgrade or ammo requests are passed on to the panels and to InGameSupervisor. Medal
 * packs are bought through the Android billing plugin. BuyIAP records the pending pack index and
 * product id and sets inProgress, and the billing events subscribed in OnEnable either credit
 * medals or clear that pending state and hide the loading wheel. Medals can also be converted to
 * money at a fixed rate, with a popup when the player has too few.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class ShopManager : MonoBehaviour {
    public SpriteText m_Money, m_Medals;
    /// <summary>
    /// Blocks a second purchase while one awaits its billing callback; BuyIAP sets it and each
    /// result handler clears it.
    /// </summary>
    private bool inProgress = false;
    public enum ShopPanelsEnum { Weapons = 0, Dropship = 1, Extras = 2, FBExtras = 3 };
    private ShopPanelsEnum m_CurrentPanel;
    private int m_MoneyAvailable, m_MedalsAvailable;
    public InGameSupervisor m_InGameSupervisor;
    public UIButton m_BackButton;
    public UIPanelManager m_PanelManager;
    public ShopPanels[] m_ShopPanels;
    public scrPopupDialog m_PopupDialog;
    public string mainMenuLevel;
    /// <summary>
    /// Set by the cloud key-value callback and consumed on the next Update, so the medal display is
    /// refreshed from the frame loop rather than inside the callback.
    /// </summary>
    private bool m_MustUpdateMedalsCount;

    public GameObject m_LoadingWheel;
	
	/// <summary>
	/// Subscribes the six billing handlers and then initialises the shop on every enable; OnDisable
	/// removes the same six handlers so the static events stop calling into a disabled shop.
	/// </summary>
	void OnEnable()
	{
			IABAndroidManager.purchaseSucceededEvent += purchaseSucceededAndroid;
			IABAndroidManager.purchaseCancelledEvent += purchaseCancelled;
			IABAndroidManager.purchaseFailedEvent += purchaseFailed;
			IABAndroidManager.purchaseRefundedEvent += purchaseRefunded;
			IABAndroidManager.transactionRestoreFailedEvent += restoreTransactionsFailed;
			IABAndroidManager.transactionsRestoredEvent += restoreTransactionsFinished;

				InitialiseShop ();
	}
	
	void OnDisable()
	{
			IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededAndroid;
			IABAndroidManager.purchaseCancelledEvent -= purchaseCancelled;
			IABAndroidManager.purchaseFailedEvent -= purchaseFailed;
			IABAndroidManager.purchaseRefundedEvent -= purchaseRefunded;
			IABAndroidManager.transactionRestoreFailedEvent -= restoreTransactionsFailed;
			IABAndroidManager.transactionsRestoredEvent -= restoreTransactionsFinished;
	}

    void Update()
    {
        if (m_MustUpdateMedalsCount)
        {
            m_MustUpdateMedalsCount = false;
            UpdateMedalsAvailable();
        }
    }


    /// <summary>
    /// Only raises the flag; the recount itself happens in Update.
    /// </summary>
    void ICloudKeyValueStoreChanged(ArrayList changedValues)
    {
        m_MustUpdateMedalsCount = true;
    }

    /// <summary>
    /// Medals per pack, index-aligned with medalPackIAP; index 2 gives 30 medals for the product
    /// ending in ".03".
    /// </summary>
    private static int[] medalPackCounts = new int[] { 5, 12, 30, 150, 300 };
    private static string[] medalPackIAP = new string[] { ".01", ".02", ".03", ".04", ".05" };
    private static string IAP_Prefix { get { return "razor.salvationthd.medalpack"; } }

    /// <summary>
    /// Builds one full product id per pack by appending each suffix to IAP_Prefix, in the same
    /// order as medalPackCounts.
    /// </summary>
    public static string[] GetAllIAPRequests()
    {
        string[] spids = new string[medalPackIAP.Length];
        for (int i = 0; i < medalPackIAP.Length; i++)
        {
            spids[i] = IAP_Prefix + medalPackIAP[i];
        }
        return spids;
    }

    /// <summary>
    /// Bucks received per medal, so converting 3 medals yields 30000.
    /// </summary>
    public const int MEDAL_CONVERSION_RATE = 10000;

    /// <summary>
    /// Key for the stored balance; the same key with ".init" appended marks that the starting bonus
    /// was granted.
    /// </summary>
    public static string cashPrefString = "razor.bucks.beta1";
    private int rbStartBonus = 5000;
    /// <summary>
    /// On the first run the ".init" flag reads 0, so it is set to 1 and rbStartBonus is added,
    /// giving a new player 5000. Later runs see 1 and skip the bonus. The method then shows the
    /// money, opens the Weapons panel, points the back button at it and refreshes the medals.
    /// </summary>
    private void InitialiseShop()
    {
        int money = SecurePlayerPrefs.GetInt(cashPrefString, 0, true);
        if (SecurePlayerPrefs.GetInt(cashPrefString + ".init", 0, true) == 0)
        {
            SecurePlayerPrefs.SetInt(cashPrefString + ".init", 1);
            money += rbStartBonus;
            SecurePlayerPrefs.SetInt(cashPrefString, money);
        }

        UpdateMoneyAvailable(money);
        m_CurrentPanel = ShopPanelsEnum.Weapons;
        m_ShopPanels[(int)m_CurrentPanel].ChangePanel();

        if (m_BackButton != null)
            m_BackButton.scriptWithMethodToInvoke = m_ShopPanels[(int)m_CurrentPanel];

        UpdateMedalsAvailable();
    }

    private void UpdateMoneyAvailable()
    {
        UpdateMoneyAvailable(SecurePlayerPrefs.GetInt(cashPrefString, 0, true));
    }
    /// <summary>
    /// Caches the balance that AffordPurchase checks, and shows it after a newline in the current
    /// culture's currency format with no decimals.
    /// </summary>
    private void UpdateMoneyAvailable(int money)
    {
        m_MoneyAvailable = money;
        m_Money.Text = "\n" + m_MoneyAvailable.ToString("C0");
    }

    private void UpdateMedalsAvailable()
    {
        UpdateMedalsAvailable(Util.GetTotalMedalsCount());
    }

    /// <summary>
    /// m_MedalsAvailable is the cached count that AffordMedalPurchase and ConvertMedalsToBucks
    /// compare against.
    /// </summary>
    private void UpdateMedalsAvailable(int medals)
    {
        m_MedalsAvailable = medals;
        m_Medals.Text = m_MedalsAvailable.ToString("N0");
    }
    
    /// <summary>
    /// Deselects the old panel, records the new one and retargets the back button. The enum value
    /// is used directly as an index into m_ShopPanels, so the array order must match
    /// ShopPanelsEnum.
    /// </summary>
    public void ChangePanel(ShopPanelsEnum a_ChangeTo)
    {
        int l_Index = (int)m_CurrentPanel;
        m_ShopPanels[l_Index].DeselectPanel();
        m_CurrentPanel = a_ChangeTo;

        if (m_BackButton != null)
            m_BackButton.scriptWithMethodToInvoke = m_ShopPanels[(int)m_CurrentPanel];
    }

    public void SaveUpgrade(int a_Type, int a_UpgradeType, int a_UpgradeLevel)
    {
        m_InGameSupervisor.SetUpgradeLevel(a_Type, a_UpgradeType, a_UpgradeLevel);
    }

    /// <summary>
    /// Fetches the upgrade state for the type and upgrade kind, then returns its description for
    /// the requested level.
    /// </summary>
    public string GetWeaponState(int a_Type, int a_UpgradeType, int a_UpgradeLevel)
    {
        WeaponUpgradeState l_State = null;
        l_State = m_InGameSupervisor.GetUpgradeState(a_Type, a_UpgradeType);
        return l_State.GetState(a_UpgradeLevel);
    }

    public void IncreaseAmmo(int a_Type, int a_AmmotType, int a_Amount)
    {
        m_InGameSupervisor.IncreaseAmmo(a_Type, a_AmmotType, a_Amount);
    }

    public void IncreaseSpecialAmmo(int a_Type, int a_Amount)
    {
        m_InGameSupervisor.IncreaseSpecialAmmo(a_Type, a_Amount);
    }

    /// <summary>
    /// A cost equal to the balance counts as affordable: cost 500 with 500 available returns true.
    /// </summary>
    public bool AffordPurchase(int a_Cost)
    {
        if (a_Cost <= m_MoneyAvailable)
            return true;

        return false;
    }

    /// <summary>
    /// On success it subtracts from the cached balance, stores the new value and redraws it; on
    /// failure nothing changes.
    /// </summary>
    public bool DoPurchase(int a_Cost)
    {
        if (AffordPurchase(a_Cost))
        {
            m_MoneyAvailable -= a_Cost;
            SecurePlayerPrefs.SetInt(cashPrefString, m_MoneyAvailable);
            m_Money.Text = "\n" + m_MoneyAvailable.ToString("C0");
            return true;
        }
        return false;
    }

    public bool AffordMedalPurchase(int a_MedalCost)
    {
        if (a_MedalCost <= m_MedalsAvailable)
            return true;

        return false;
    }

    /// <summary>
    /// When the count covers the cost, it re-reads the medal total from Util rather than adjusting
    /// m_MedalsAvailable here.
    /// </summary>
    public bool DoMedalsPurchase(int a_MedalCost)
    {
        if (AffordMedalPurchase(a_MedalCost))
        {
            UpdateMedalsAvailable();
            return true;
        }
        return false;
    }    

    /// <summary>
    /// Grants a fixed 25000 whatever button is passed.
    /// </summary>
    public void AddMoney(FacebookTwitterButton button)
    {
        AddMoney(25000);
    }

    /// <summary>
    /// Adds to the cached balance, persists it under cashPrefString and redraws it in the same
    /// format as DoPurchase.
    /// </summary>
    public void AddMoney(int amount)
    {
        m_MoneyAvailable+=amount;
        SecurePlayerPrefs.SetInt(cashPrefString, m_MoneyAvailable);
        m_Money.Text = "\n" + m_MoneyAvailable.ToString("C0");
    }

    /// <summary>
    /// Records the purchase in Util under the receipt key, then reloads the total so the display
    /// includes it.
    /// </summary>
    public void AddMedals(string receipt, int amount)
    {
        Util.AddIAPMedalsPurchased(receipt, amount);
        UpdateMedalsAvailable();
    }

    /// <summary>
    /// The key joins the device id with the current time as an OLE Automation date, so each
    /// conversion is stored under its own key; the total is then reloaded.
    /// </summary>
    public void UpdateConvertedMedals(int amount)
    {
        Util.AddMedalsConverted(SystemInfo.deviceUniqueIdentifier + "-" + DateTime.Now.ToOADate().ToString(), amount);
        UpdateMedalsAvailable();
    }

    /// <summary>
    /// Out-of-range indexes return 0 instead of throwing; both -1 and 5 give 0.
    /// </summary>
    public int GetNumMedalsFromIAPPack(int iapIndex)
    {
        if (iapIndex >= 0 && medalPackCounts.Length > iapIndex)
            return medalPackCounts[iapIndex];
        else
            return 0;

    }

    /// <summary>
    /// The index picks the product suffix here and later the medal count that purchaseSuccessful
    /// credits, so it must be between 0 and 4.
    /// </summary>
    public void BuyMedalsIAP(int iapIndex)
    {
        string iapPid = IAP_Prefix + medalPackIAP[iapIndex];
        BuyIAP(iapPid, iapIndex);
    }

    /// <summary>
    /// Starts a purchase only when none is pending and Android billing is supported. It stores the
    /// index and product id so purchaseSuccessful can match the callback. If billing is unsupported
    /// it shows an alert and re-checks support for a later attempt.
    /// </summary>
    private void BuyIAP(string iapPid, int index)
    {
        if (!inProgress)
        {
            if (GameManager.Instance.m_BillingSupportedAndroid)
            {
                m_LoadingWheel.SetActiveRecursively(true);
                inProgress = true;
                Debug.Log("IABAndroid - billing is available! Trying to buy iap [" + iapPid + "], index [" + index + "].");
                medalPackIndex = index;
                pid = iapPid;
                IABAndroid.purchaseProduct(iapPid);
            }
            else
            {
                Debug.LogWarning("Unable to purchase product [" + index + "] as billing is unavailable!");
                EtceteraAndroid.showAlert("Error", "Market not reachable", "Okay");
                GameManager.Instance.CheckForBillingSupportedAndroid();
            }
        }
        else
        {
            Debug.LogWarning("Cannot purchase product as another purchase is in progress...");
        }
    }

    void productListReceived(List<StoreKitProduct> productList)
    {
        Debug.Log("SHOPMANAGER Just got productlist back from storeKit plugin. Num products = [" + productList.Count + "].");
    }

    /// <summary>
    /// Clears the pending purchase state but does not hide the loading wheel.
    /// </summary>
    void productListRequestFailed(string error)
    {
        Debug.Log("productListRequestFailed: " + error);
        inProgress = false;
        medalPackIndex = -1;
    }

    void receiptValidationSuccessful()
    {
        Debug.Log("receipt validation successful");
    }

    void receiptValidationFailed(string error)
    {
        Debug.Log("receipt validation failed with error: " + error);
    }

    void receiptValidationRawResponseReceived(string response)
    {
        Debug.Log("receipt validation raw response: " + response);
    }

    /// <summary>
    /// The failure, cancel and refund handlers all clear the pending purchase and hide the wheel,
    /// so a new purchase can start.
    /// </summary>
    void purchaseFailed(string error)
    {
        Debug.Log("purchase failed with error: " + error);
        inProgress = false;
        medalPackIndex = -1;
        m_LoadingWheel.SetActiveRecursively(false);
    }

    void purchaseCancelled(string error)
    {
        Debug.Log("purchase cancelled with error: " + error);
        inProgress = false;
        medalPackIndex = -1;
        m_LoadingWheel.SetActiveRecursively(false);
    }

    void purchaseRefunded(string productID)
    {
        Debug.Log("Purchase refunded with product ID: " + productID);
        inProgress = false;
        medalPackIndex = -1;
        m_LoadingWheel.SetActiveRecursively(false);

    }

    void purchaseSuccessfulNew(StoreKitTransaction transaction)
    {
    }
	
	/// <summary>
	/// The Android callback supplies only the product id, so it is passed as both identifier and
	/// receipt, with quantity 1.
	/// </summary>
	void purchaseSucceededAndroid(string productID)
	{
		//call with Android productId;
		purchaseSuccessful(productID, productID, 1);
	}
	
	/// <summary>
	/// Product id of the pending purchase, set in BuyIAP and compared with the id reported on
	/// success.
	/// </summary>
	string pid = string.Empty;
	
    /// <summary>
    /// The receipt key is the current time plus the receipt's hash code, so repeat purchases of one
    /// product get different keys. Medals are credited only when the reported id matches pid, using
    /// the count at medalPackIndex; pack index 1 adds 12. Pending state is cleared either way.
    /// </summary>
    void purchaseSuccessful(string productIdentifier, string receipt, int quantity)
    {
        m_LoadingWheel.SetActiveRecursively(false);
        string hashedReceipt = DateTime.Now.ToOADate().ToString() + receipt.GetHashCode().ToString();
        Debug.Log("purchased product: " + productIdentifier + ", quantity: " + quantity + ", receipt = [" + receipt + "].\n\nHashed receipt:\n" + hashedReceipt);
		
		Google.analytics.logEvent("/RazorSalvation", "Shop", "Click", "BuyMedals - "+productIdentifier, quantity);
		Google.analytics.logPageView("/RazorSalvation_Shop_Click_BuyMedals - "+productIdentifier+" - "+quantity);
		
		if ( pid == productIdentifier) {
			AddMedals(hashedReceipt, medalPackCounts[medalPackIndex]);
		}
		
        inProgress = false;
        medalPackIndex = -1;
    }

    /// <summary>
    /// Restore results end any pending purchase just like a failed purchase.
    /// </summary>
    void restoreTransactionsFailed(string error)
    {
        m_LoadingWheel.SetActiveRecursively(false);
        Debug.Log("restoreTransactionsFailed: " + error);

        inProgress = false;
        medalPackIndex = -1;
    }

    void restoreTransactionsFinished()
    {
        m_LoadingWheel.SetActiveRecursively(false);
        Debug.Log("restoreTransactionsFinished");
        inProgress = false;
        medalPackIndex = -1;
    }

    /// <summary>
    /// With enough medals it records the conversion and adds medals times the rate: 2 medals become
    /// 20000 bucks. Otherwise it shows a popup and then wires its buttons. With IAP disabled every
    /// button only closes the popup. With IAP enabled the text adds a prompt to get more medals,
    /// and Yes leads to YesButtonMedals.
    /// </summary>
    public void ConvertMedalsToBucks(int numMedalsToConvert)
    {
        if (m_MedalsAvailable >= numMedalsToConvert)
        {
            UpdateConvertedMedals(numMedalsToConvert);
            AddMoney(numMedalsToConvert * ShopManager.MEDAL_CONVERSION_RATE);
            Debug.Log("Just converted [" + numMedalsToConvert + "] into [" + numMedalsToConvert * ShopManager.MEDAL_CONVERSION_RATE + "] bucks.");
        }
        else
        {
            Debug.LogWarning("You do not have enough medals to convert! Your medal count = " + m_MedalsAvailable + ", requested conversion count = " + numMedalsToConvert + ".");

            if (Constants.IAP_DISABLED)
            {
                m_PopupDialog.ShowDialog(I18n.GetI18nStringFromTag("NOT_ENOUGH_MEDALS"), I18n.GetI18nStringFromTag("DONT_HAVE_ENOUGH_MEDALS_CONVERT"), true);
                ShowDialogNotEnoughMedalsNoIAP();
            }
            else
            {
                m_PopupDialog.ShowDialog(I18n.GetI18nStringFromTag("NOT_ENOUGH_MEDALS"), I18n.GetI18nStringFromTag("DONT_HAVE_ENOUGH_MEDALS_CONVERT") + "\n" + I18n.GetI18nStringFromTag("GET_MORE_MEDALS_NOW"), false);
                ShowDialogNotEnoughMedals();
            }



        }
    }

    /// <summary>
    /// All three popup buttons call NoButton, which only closes the dialog.
    /// </summary>
    public void ShowDialogNotEnoughMedalsNoIAP()
    {
        m_PopupDialog.SetButtonMethods(this, "NoButton", "NoButton", "NoButton");
    }

    public void ShowDialogNotEnoughMedals()
    {
        m_PopupDialog.SetButtonMethods(this, "YesButtonMedals", "NoButton", "NoButton");
    }

    public void NoButton()
    {
        m_PopupDialog.Disable();
    }

    /// <summary>
    /// Closes the popup, opens the panel at index 2 (the Extras position in ShopPanelsEnum) and
    /// lists its IAP items.
    /// </summary>
    public void YesButtonMedals()
    {
        m_PopupDialog.Disable();
        ShopPanels l_shop = m_ShopPanels[2];
        l_shop.ChangePanel();
        l_shop.UpdateWeapons(InGameSupervisor.UpgradableObjects.IAP);
    }
	
	 
	/// <summary>
	/// -1 means no pack is pending; BuyIAP sets it and each result handler resets it.
	/// </summary>
	private int medalPackIndex = -1;
}
