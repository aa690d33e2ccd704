/*
 * Drives one shop button, which either buys the next upgrade level or buys a batch of ammo.
 * Upgrade checks funds through ShopManager and opens a confirmation popup or an "insufficient
 * cash" popup. ShowDialog then routes the popup's buttons by name to YesButton and NoButton.
 * YesButton charges realCost. It then raises, labels, redraws and saves the level, or it adds
 * ammo. UpdateUpgradeLevel works out realCost and the price label, and builds the level pips the
 * first time it runs. An iCloud change only sets a flag, and the next Update does the refresh.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class UpgradeButton : MonoBehaviour
{
	public InGameSupervisor.UpgradableObjects m_Type;
	public int m_UpgradeType;
	// Weapon - 0 - Normal
	// Weapon - 1 - Special
	// Ship - 0 - MaxSpeed
	// Ship - 1 - Acceleration
	// Ship - 2 - Health
	// Ship - 3 - Health Rate
	// Ship - 4 - Health Flat Rate
	// etc
	public bool m_BuyAmmo;
	public bool m_SpecialAmmo;
	/// <summary>
	/// The ammo added by each purchase when m_BuyAmmo is set.
	/// </summary>
	public int m_AmountOfAmmo = 100;
	public Vector3 m_UpgradeStartPos;
	public PackedSprite m_UpgradeOn;
	public PackedSprite m_UpgradeOff;
	/// <summary>
	/// The maximum level, and also the number of pip pairs that are built.
	/// </summary>
	public int m_UpgradeLevel = 5;
	public int m_CurrentLevel = 0;
	public float m_Spacing = 10.0f;
	public string m_MyName;
	
	public List<PackedSprite> m_Upgrades = new List<PackedSprite>();
	public List<PackedSprite> m_UpgradesOff = new List<PackedSprite>();
	
	public SpriteText m_SpriteTextEffect;
	public SpriteText m_SpriteTextName;
	public ShopManager m_ShopManager;
	public scrPopupDialog m_PopupDialog;
	
	public int cost;
	/// <summary>
	/// Set only by UpdateUpgradeLevel and charged by YesButton; it stays 0 until Start has run.
	/// </summary>
	private int realCost;
	public SpriteText costString;

    public string AmmoSuffix
    {
        get { return I18n.GetI18nStringFromTag(m_AmmoSuffixTag); }
    }

	/// <summary>
	/// Localisation tag that AmmoSuffix looks up each time it is read.
	/// </summary>
	public string m_AmmoSuffixTag = "GRENADES";
	
	// Use this for initialization
	private void Start () 
	{
		UpdateUpgradeLevel();
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// The refresh is deferred to Update, so the event handler only raises a flag and the work
		// runs at most once per frame.
		if (m_MustUpdateDetails)
        {
            m_MustUpdateDetails = false;
            UpdateUpgradeLevel();
        }
	}
      
    private void OnEnable ()
    {
        // Paired with the unsubscribe in OnDisable, so only enabled buttons react to store
        // changes.
        iCloudManager.keyValueStoreDidChangeEvent += ICloudKeyValueStoreChanged;
    }
    
    private void OnDisable()
    {
        iCloudManager.keyValueStoreDidChangeEvent -= ICloudKeyValueStoreChanged;
    }
    
    private bool m_MustUpdateDetails = false;
    
    private void ICloudKeyValueStoreChanged (System.Collections.ArrayList changedValues)
    {
        // The changed values are ignored; any change triggers a full refresh.
        m_MustUpdateDetails = true;
    }
	
	
	public void Upgrade()
	{	
		// At the maximum level a click does nothing; this check also applies when m_BuyAmmo is
		// set.
		if (m_CurrentLevel != m_UpgradeLevel)
		{
			if (m_ShopManager.AffordPurchase(realCost))
			{
				if (!m_BuyAmmo)
				{
					m_PopupDialog.ShowDialog (I18n.GetI18nStringFromTag ("ARE_YOU_SURE"),
						I18n.GetI18nStringFromTag ("PURCHASE_UPGRADE_CONFIRMATION"),
						false);
				}
				else
				{
					m_PopupDialog.ShowDialog (I18n.GetI18nStringFromTag ("ARE_YOU_SURE"),
						I18n.GetI18nStringFromTag ("PURCHASE_AMMO_CONFIRMATION"),
						false);
				}

				// The popup's buttons are wired after its text is set, in both branches.
				ShowDialog();
			}
			else
			{
				m_PopupDialog.ShowDialog (I18n.GetI18nStringFromTag ("NOT_ENOUGH_CASH"),
					I18n.GetI18nStringFromTag ("DONT_HAVE_ENOUGH_MONEY"),true);
				ShowDialog();
			}
		}
	}
	
	public void ShowDialog()
	{
		// Methods are passed by name as strings, so renaming YesButton or NoButton means updating
		// this call; the third button also goes to NoButton.
		m_PopupDialog.SetButtonMethods(this,"YesButton","NoButton","NoButton");	
	}
	
	public void YesButton()
	{
		m_PopupDialog.Disable ();
		
		// subtract the money you just spent
		m_ShopManager.DoPurchase ( realCost );
			
			
		if (!m_BuyAmmo)
		{
			// Clamped so the level never goes past m_UpgradeLevel.
			m_CurrentLevel ++;
			if (m_CurrentLevel > m_UpgradeLevel)
			{
				m_CurrentLevel = m_UpgradeLevel;
			}
			
			// For example, at level 2 of 5 the label reads "state(2) TO state(3)", and at level 5
			// it reads "MAX @ state(5)".
			if (m_CurrentLevel >= m_UpgradeLevel)
			{
				m_SpriteTextEffect.Text = I18n.GetI18nStringFromTag ("MAX") + " @ " + m_ShopManager.GetWeaponState((int)m_Type,m_UpgradeType,m_CurrentLevel);
			}
			else
			{
				m_SpriteTextEffect.Text = m_ShopManager.GetWeaponState((int)m_Type,m_UpgradeType,m_CurrentLevel) + " " + I18n.GetI18nStringFromTag ("TO") + " " + m_ShopManager.GetWeaponState((int)m_Type,m_UpgradeType,m_CurrentLevel+1);
			}
			// Runs before SaveUpgrade, so the price and pips already show the new level.
			UpdateUpgradeLevel();
			
			m_ShopManager.SaveUpgrade((int)m_Type,m_UpgradeType,m_CurrentLevel);
			
			Google.analytics.logPageView("/RazorSalvation_Shop_Click_BuyUpgrade - " + m_Type.ToString() + " UpgradeType: " + m_UpgradeType + " Current Level: " + m_CurrentLevel);
			Debug.Log("UpgradeButton - Type: " + m_Type.ToString() + " UpgradeType: " + m_UpgradeType + " Current Level: " + m_CurrentLevel);
		}
		else
		{
			Google.analytics.logPageView("/RazorSalvation_Shop_Click_BuyAmmo - " + m_Type.ToString() + " Amount: " + m_AmountOfAmmo);
			if (!m_SpecialAmmo)
				m_ShopManager.IncreaseAmmo((int)m_Type,m_UpgradeType,m_AmountOfAmmo);
			else
				m_ShopManager.IncreaseSpecialAmmo((int)m_Type,m_AmountOfAmmo);
		}
	
	}
	
	public void NoButton()
	{
		m_PopupDialog.Disable ();
	}
	
	public void UpdateUpgradeLevel()
	{
        // Ammo buttons keep the fixed cost; for upgrades, cost is replaced below when a next level
        // exists.
        realCost = cost;
		if (!m_BuyAmmo)
		{
			if (m_CurrentLevel < m_UpgradeLevel)
            {
                // The price is that of the next level, so a button at level 2 shows the level 3
                // cost; "N0" adds digit grouping, as in 12500 becoming 12,500.
                realCost = m_ShopManager.m_InGameSupervisor.GetUpgradeCost((int)m_Type, m_UpgradeType, m_CurrentLevel + 1);
				costString.Text = "$" + realCost.ToString("N0");
	        }
            else
            {
                costString.Text = I18n.GetI18nStringFromTag("MAX");
            }
            
			// Pips are built only once; each slot gets an on and an off sprite at the same spot,
			// for example at x 0, 10, 20, 30 and 40 for five levels with spacing 10.
			if (m_Upgrades.Count == 0)
			{
				for (int i = 0; i < m_UpgradeLevel; i ++)
				{
					PackedSprite number = Instantiate(m_UpgradeOn) as PackedSprite;
					number.transform.parent = transform;
					number.transform.localPosition = m_UpgradeStartPos + (Vector3.right * (m_Spacing * i));
					m_Upgrades.Add(number);
					number = Instantiate(m_UpgradeOff) as PackedSprite;
					number.transform.parent = transform;
					number.transform.localPosition = m_UpgradeStartPos + (Vector3.right * (m_Spacing * i));
					m_UpgradesOff.Add(number);
				}
			}
			// Exactly one sprite of each pair is visible; at level 2, slots 0 and 1 show on and
			// slots 2 to 4 show off.
			for (int i = 0; i < m_UpgradeLevel; i ++)
			{
				m_Upgrades[i].Hide(i >= m_CurrentLevel);
				m_UpgradesOff[i].Hide(i < m_CurrentLevel);
				m_Upgrades[i].gameObject.SetActiveRecursively(i < m_CurrentLevel);
				m_UpgradesOff[i].gameObject.SetActiveRecursively(i >= m_CurrentLevel);
			}
		}
		else
		{
            costString.Text = "$" + realCost.ToString("N0");
		}
	}

    /// <summary>
    /// Adds a space at each lower-to-upper case boundary and turns '_' and '-' into spaces;
    /// "MaxSpeed_up" becomes "Max Speed up".
    /// </summary>
    private string HumanizeString(string source)
    {
        var newText = new StringBuilder();
        // '\0' is not lowercase, so a leading capital gets no space before it.
        var lastChar = '\0';
        foreach (var c in source)
        {
            if (char.IsLower(lastChar) && char.IsUpper(c)) // marks end of a word
            {
                newText.Append(' ');
            }

            if (c == '_' || c == '-')
            {
                newText.Append(' ');
            }
            else
            {
                newText.Append(c);
            }
            lastChar = c;
        }
        return newText.ToString();
    }
}
