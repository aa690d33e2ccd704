/*
 * Runs one shop panel's scroll list and switches it between two kinds of content: the selection
 * buttons for upgradable objects, and the upgrade, skin or purchase buttons for one chosen object
 * type. ChangePanel and Reset fill the list with the selection buttons. UpdateWeapons replaces
 * them with the buttons for a single type, and Back either returns from that list to the selection
 * list or leaves the shop. The same button containers are added again on every rebuild, so each
 * rebuild starts with ClearScrollList. The m_Menu field records which list is showing, and Back
 * reads it to decide what to do.
 */
using UnityEngine;
using System.Collections;

public class ShopPanels : MonoBehaviour {
	public enum UpgradesMenuEnum {
		UpgradableSelection = 0,
		AutoCannon,
		Bofors,
		Mortar,
		RailGun,
		GrenadeLauncher,
		RocketLauncher,
		Radar,
		Shields
	}
	
	/// <summary>
	/// Records which list is on screen. Only UpgradableSelection means the selection list; Back
	/// treats every other value as an upgrade list and rebuilds the selection list instead of
	/// leaving the shop.
	/// </summary>
	private UpgradesMenuEnum m_Menu;
	public ShopManager m_ShopManager = null;
	public ShopManager.ShopPanelsEnum m_PanelType;
	
	public SpriteText m_UpgradesHeading = null;
	public UIScrollList m_UpgradesScrollList = null;
	/// <summary>
	/// UpdateWeapons reuses these containers for the AutoCannon, Radar and HazmatSkins lists. Each
	/// container's first child must carry the component that case reads, either UpgradeButton or
	/// SkinsButton.
	/// </summary>
	public UIListItemContainer[] m_UpgradeButtons1 = null;
	/// <summary>
	/// Used by the Bofors, Shields and DropshipSkins lists.
	/// </summary>
	public UIListItemContainer[] m_UpgradeButtons2 = null;
	/// <summary>
	/// Used by the Mortar and HumanChickModels lists.
	/// </summary>
	public UIListItemContainer[] m_UpgradeButtons3 = null;
	/// <summary>
	/// Used by the GrenadeLauncher and IAP lists.
	/// </summary>
	public UIListItemContainer[] m_UpgradeButtons4 = null;
	/// <summary>
	/// Used by the RocketLauncher and ConvertMedals lists.
	/// </summary>
	public UIListItemContainer[] m_UpgradeButtons5 = null;
	/// <summary>
	/// Used only by the RailGun list.
	/// </summary>
	public UIListItemContainer[] m_UpgradeButtons6 = null;
	/// <summary>
	/// Reset and Back show these in the selection list. An entry with a child can be filtered out;
	/// an entry with no child is always shown.
	/// </summary>
	public UIListItemContainer[] m_UpgradableObjectSelectionButtons = null;
	
	public GameObject textBack = null;
	
	public string menuTextTag;
	/// <summary>
	/// Resolves menuTextTag through I18n on every read rather than caching it. Back uses the result
	/// as the heading when it rebuilds the selection list.
	/// </summary>
	public string menuText
	{
		get
		{
			return I18n.GetI18nStringFromTag(menuTextTag);
		}
	}
	public MenuManager m_MenuManager = null;
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Makes this panel the shop's active one. It tells the ShopManager, rebuilds the selection
	/// list through Reset, and shifts the scroll list along z. If a ControllerButtonChoiceManager
	/// exists in the scene, it sets that manager's hangar page to match the panel type. FBExtras
	/// has no case in the switch, so it leaves the page unchanged.
	/// </summary>
	public void ChangePanel() {
		m_ShopManager.ChangePanel(m_PanelType);
		Reset();
		// This is paired with the +0.05 in DeselectPanel. Two ChangePanel calls without a
		// DeselectPanel between them leave the list 0.1 off its starting z.
		m_UpgradesScrollList.transform.Translate(0, 0, -0.05f);
		// FindObjectOfType searches the scene on every call and returns null when no such object
		// exists, which the check below handles.
		ControllerButtonChoiceManager cbcm = (ControllerButtonChoiceManager)FindObjectOfType(typeof(ControllerButtonChoiceManager));
		if(cbcm != null) {
			switch(m_PanelType) {
				case ShopManager.ShopPanelsEnum.Weapons:
					cbcm.CurrentHangarPage = ControllerButtonChoiceManager.HangarPage.HangarWeapons;
					break;
				case ShopManager.ShopPanelsEnum.Dropship:
					cbcm.CurrentHangarPage = ControllerButtonChoiceManager.HangarPage.HangarDropship;
					break;
				case ShopManager.ShopPanelsEnum.Extras:
					cbcm.CurrentHangarPage = ControllerButtonChoiceManager.HangarPage.HangarExtras;
					break;
			}
		}
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Empties the list, hides the heading and undoes the z shift made in ChangePanel. It does not
	/// deactivate the panel's own GameObject.
	/// </summary>
	public void DeselectPanel() {
		ClearScrollList();
		m_UpgradesHeading.gameObject.SetActiveRecursively(false);
		m_UpgradesScrollList.transform.Translate(0, 0, 0.05f);
	}
	
	/// <summary>
	/// Moves back one step. From an upgrade list it rebuilds the selection list, with menuText as
	/// the heading. From the selection list it leaves the shop.
	/// </summary>
	public void Back() {
		if(m_Menu != UpgradesMenuEnum.UpgradableSelection) {
			m_UpgradesHeading.Text = menuText;
			
			ClearScrollList();
			// This applies the same filtering as Reset but does not reactivate the heading.
			for(int i = 0; i < m_UpgradableObjectSelectionButtons.Length; ++i) {
				if(m_UpgradableObjectSelectionButtons[i].transform.childCount > 0) {
					FacebookTwitterButton fbtwitterButton = m_UpgradableObjectSelectionButtons[i].transform.GetChild(0).GetComponent<FacebookTwitterButton>();
					if(fbtwitterButton != null) {
						// A social button whose option was already used, or whose target is
						// LorriTec, is left out of the list.
						if(fbtwitterButton.HasUsedOption()) {
							continue;
						} else if(fbtwitterButton.m_SocialTarget == FacebookTwitterButton.SocialTarget.LorriTec){
							Debug.LogWarning("social target is lorritec - skipping!");
							continue;
						}
					}
					
					if(Constants.IAP_DISABLED == true) {
						// easier to do that per-case...
						HangarChangeWeapon hcw = m_UpgradableObjectSelectionButtons[i].transform.GetChild(0).GetComponent<HangarChangeWeapon>();
						if(hcw != null && hcw.m_Type == InGameSupervisor.UpgradableObjects.IAP) {
							Debug.LogWarning("This is IAP button type for non-IAP build! Skipping it!");
							continue;
						}
					}
				}
				
				// The button must be activated again because ClearScrollList deactivated every
				// item that was on the list before.
				m_UpgradableObjectSelectionButtons[i].gameObject.SetActiveRecursively(true);
				m_UpgradesScrollList.AddItem(m_UpgradableObjectSelectionButtons[i].gameObject);
			}
			
			m_UpgradesScrollList.gameObject.SetActiveRecursively(true);
			m_Menu = UpgradesMenuEnum.UpgradableSelection;
		} else {
			// Without a MenuManager, Back loads the ShopManager's main-menu level. With one, it
			// hides this panel and hands control to the main menu.
			if(m_MenuManager == null) {
				rzr_LevelLoadManager.Instance.LoadLevel(m_ShopManager.mainMenuLevel);
			} else {
				gameObject.SetActiveRecursively(false);
				m_MenuManager.ActivateMainMenu();
			}
		}
	}
	
	/// <summary>
	/// Deactivates each item before clearing the list. The items are this panel's own containers,
	/// kept in its arrays and added again later, so they are hidden here rather than left showing
	/// outside the list.
	/// </summary>
	void ClearScrollList() {
		for(int i = 0; i < m_UpgradesScrollList.Count; ++i) {
			m_UpgradesScrollList.GetItem(i).gameObject.SetActiveRecursively(false);
		}
		
		m_UpgradesScrollList.ClearList(false);
	}
	
	/// <summary>
	/// Replaces the list with the buttons for a_Type and sets the heading and m_Menu to match. A
	/// type with no case leaves the list empty and m_Menu unchanged, but the scroll list is still
	/// activated at the end.
	/// </summary>
	public void UpdateWeapons(InGameSupervisor.UpgradableObjects a_Type) {
		
		string upgradableName = string.Empty;
		UpgradeButton upgradeButton = null;
		WeaponUpgradeState ups = null;
		
		ClearScrollList();
		
		// offset maps a button index to an upgrade index, using upgrade index = i - offset. With
		// offset 1, the button at i = 2 shows upgrade 1. With offset 0, the two indices are equal.
		int offset = 0;
		switch(a_Type) {
			case InGameSupervisor.UpgradableObjects.AutoCannon:
				m_Menu = UpgradesMenuEnum.AutoCannon;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("AUTO_CANNON_UPGRADES");
				offset = 0;
				for(int i = 0; i < m_UpgradeButtons1.Length; ++i) {
					upgradeButton = m_UpgradeButtons1[i].transform.GetChild(0).GetComponent<UpgradeButton>();
					
					Debug.Log("Loading minigun upgrades at i = " + i + ", total length = " + m_UpgradeButtons1.Length + ".");
					Debug.Log("Button found. Name = [" + m_UpgradeButtons1[i].name + "], and buyAmmo = [" + upgradeButton.m_BuyAmmo + "].");
					
					// An upgrade button gets its state table, current level and name from
					// InGameSupervisor, each looked up by (int)a_Type and i - offset. An ammo
					// button skips those lookups and only gets a type number and "+amount suffix"
					// text.
					if(upgradeButton.m_BuyAmmo == false) {
						ups = m_ShopManager.m_InGameSupervisor.GetUpgradeState((int)(a_Type), i - offset);
						upgradeButton.m_UpgradeType = i - offset;
						upgradeButton.m_CurrentLevel = m_ShopManager.m_InGameSupervisor.GetUpgradeLevel((int)a_Type, i - offset);
						upgradableName = m_ShopManager.m_InGameSupervisor.GetUpgradeName((int)(a_Type), upgradeButton.m_UpgradeType);
						upgradeButton.m_MyName = upgradableName;
						upgradeButton.m_SpriteTextName.Text = upgradableName.ToUpper();
						
						// A level at or past the last state shows MAX with the current value. For
						// example, with 4 states, level 3 gives 3+1 >= 4 and shows "MAX @" state
						// 3, while level 2 shows state 2 "TO" state 3.
						if(upgradeButton.m_CurrentLevel+1 >= ups.states.Length) {
							upgradeButton.m_SpriteTextEffect.Text = I18n.GetI18nStringFromTag("MAX") + " @ " + ups.GetState(upgradeButton.m_CurrentLevel);
						} else {
							upgradeButton.m_SpriteTextEffect.Text = ups.GetState(upgradeButton.m_CurrentLevel) + " " + I18n.GetI18nStringFromTag("TO") + " " + ups.GetState(upgradeButton.m_CurrentLevel+1);
						}
						upgradeButton.UpdateUpgradeLevel();
					} else {
						// Ammo buttons in the AutoCannon, Bofors and Mortar lists get i + 1 as
						// their type. The GrenadeLauncher, RocketLauncher and RailGun lists use i.
						upgradeButton.m_UpgradeType = i + 1;
						upgradeButton.m_SpriteTextEffect.Text = "+" + upgradeButton.m_AmountOfAmmo + " " + upgradeButton.AmmoSuffix;
					}
					
					m_UpgradesScrollList.AddItem(m_UpgradeButtons1[i]);
				}
				
				break;
			case InGameSupervisor.UpgradableObjects.Bofors:
				m_Menu = UpgradesMenuEnum.Bofors;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("BOFORS_UPGRADES");
				offset = 0;
				for(int i = 0; i < m_UpgradeButtons2.Length; ++i) {
					upgradeButton = m_UpgradeButtons2[i].transform.GetChild(0).GetComponent<UpgradeButton>();
					
					if(upgradeButton.m_BuyAmmo == false) {
						ups = m_ShopManager.m_InGameSupervisor.GetUpgradeState((int)(a_Type), i - offset);
						upgradeButton.m_CurrentLevel = m_ShopManager.m_InGameSupervisor.GetUpgradeLevel((int)(a_Type), i - offset);
						upgradeButton.m_UpgradeType = i - offset;
						upgradableName = m_ShopManager.m_InGameSupervisor.GetUpgradeName((int)(a_Type), upgradeButton.m_UpgradeType);
						upgradeButton.m_MyName = upgradableName;
						upgradeButton.m_SpriteTextName.Text = upgradableName.ToUpper();
						
						if(upgradeButton.m_CurrentLevel+1 >= ups.states.Length) {
							upgradeButton.m_SpriteTextEffect.Text = I18n.GetI18nStringFromTag("MAX") + " @ " + ups.GetState(upgradeButton.m_CurrentLevel);
						} else {
							upgradeButton.m_SpriteTextEffect.Text = ups.GetState(upgradeButton.m_CurrentLevel) + " " + I18n.GetI18nStringFromTag("TO") + " " + ups.GetState(upgradeButton.m_CurrentLevel+1);
						}
						upgradeButton.UpdateUpgradeLevel();
					} else {
						upgradeButton.m_UpgradeType = i + 1;
						upgradeButton.m_SpriteTextEffect.Text = "+" + upgradeButton.m_AmountOfAmmo + " " + upgradeButton.AmmoSuffix;
					}
					m_UpgradesScrollList.AddItem(m_UpgradeButtons2[i]);
				}
				break;
			case InGameSupervisor.UpgradableObjects.Mortar:
				m_Menu = UpgradesMenuEnum.Mortar;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("HOWITZER_UPGRADES");
				// Mortar, GrenadeLauncher, RocketLauncher and RailGun all use offset 1, so their
				// button at i = 1 maps to upgrade 0.
				offset = 1;
				for(int i = 0; i < m_UpgradeButtons3.Length; ++i) {
					upgradeButton = m_UpgradeButtons3[i].transform.GetChild(0).GetComponent<UpgradeButton>();
					
					if(upgradeButton.m_BuyAmmo == false) {
						ups = m_ShopManager.m_InGameSupervisor.GetUpgradeState((int)(a_Type), i - offset);
						upgradeButton.m_CurrentLevel = m_ShopManager.m_InGameSupervisor.GetUpgradeLevel((int)(a_Type), i - offset);
						upgradeButton.m_UpgradeType = i - offset;
						upgradableName = m_ShopManager.m_InGameSupervisor.GetUpgradeName((int)(a_Type), upgradeButton.m_UpgradeType);
						upgradeButton.m_MyName = upgradableName;
						upgradeButton.m_SpriteTextName.Text = upgradableName.ToUpper();
						
						if(upgradeButton.m_CurrentLevel+1 >= ups.states.Length) {
							upgradeButton.m_SpriteTextEffect.Text = I18n.GetI18nStringFromTag("MAX") + " @ " + ups.GetState(upgradeButton.m_CurrentLevel);
						} else {
							upgradeButton.m_SpriteTextEffect.Text = ups.GetState(upgradeButton.m_CurrentLevel) + " " + I18n.GetI18nStringFromTag("TO") + " " + ups.GetState(upgradeButton.m_CurrentLevel+1);
						}
						upgradeButton.UpdateUpgradeLevel();
					} else {
						upgradeButton.m_UpgradeType = i + 1;
						upgradeButton.m_SpriteTextEffect.Text = "+" + upgradeButton.m_AmountOfAmmo + " " + upgradeButton.AmmoSuffix;
					}
					m_UpgradesScrollList.AddItem(m_UpgradeButtons3[i]);
				}
				break;
			case InGameSupervisor.UpgradableObjects.GrenadeLauncher:
				m_Menu = UpgradesMenuEnum.GrenadeLauncher;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("GRENADE_LAUNCHER_UPGRADES");
				offset = 1;
				for(int i = 0; i < m_UpgradeButtons4.Length; ++i) {
					upgradeButton = m_UpgradeButtons4[i].transform.GetChild(0).GetComponent<UpgradeButton>();
					
					if(upgradeButton.m_BuyAmmo == false) {
						ups = m_ShopManager.m_InGameSupervisor.GetUpgradeState((int)(a_Type), i - offset);
						upgradeButton.m_CurrentLevel = m_ShopManager.m_InGameSupervisor.GetUpgradeLevel((int)(a_Type), i - offset);
						upgradeButton.m_UpgradeType = i - offset;
						upgradableName = m_ShopManager.m_InGameSupervisor.GetUpgradeName((int)(a_Type), upgradeButton.m_UpgradeType);
						upgradeButton.m_MyName = upgradableName;
						upgradeButton.m_SpriteTextName.Text = upgradableName.ToUpper();
						
						if(upgradeButton.m_CurrentLevel+1 >= ups.states.Length) {
							upgradeButton.m_SpriteTextEffect.Text = I18n.GetI18nStringFromTag("MAX") + " @ " + ups.GetState(upgradeButton.m_CurrentLevel);
						} else {
							upgradeButton.m_SpriteTextEffect.Text = ups.GetState(upgradeButton.m_CurrentLevel) + " " + I18n.GetI18nStringFromTag("TO") + " " + ups.GetState(upgradeButton.m_CurrentLevel+1);
						}
						upgradeButton.UpdateUpgradeLevel();
					} else {
						// In this case an ammo button's type is i, not i + 1.
						upgradeButton.m_UpgradeType = i;
						upgradeButton.m_SpriteTextEffect.Text = "+" + upgradeButton.m_AmountOfAmmo + " " + upgradeButton.AmmoSuffix;
					}
					
					m_UpgradesScrollList.AddItem(m_UpgradeButtons4[i]);
				}
				break;
			case InGameSupervisor.UpgradableObjects.RocketLauncher:
				m_Menu = UpgradesMenuEnum.RocketLauncher;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("ROCKET_LAUNCHER_UPGRADES");
				offset = 1;
				for(int i = 0; i < m_UpgradeButtons5.Length; ++i) {
					upgradeButton = m_UpgradeButtons5[i].transform.GetChild(0).GetComponent<UpgradeButton>();
					
					if(upgradeButton.m_BuyAmmo == false) {
						ups = m_ShopManager.m_InGameSupervisor.GetUpgradeState((int)(a_Type), i - offset);
						upgradeButton.m_CurrentLevel = m_ShopManager.m_InGameSupervisor.GetUpgradeLevel((int)(a_Type), i - offset);
						upgradeButton.m_UpgradeType = i - offset;
						upgradableName = m_ShopManager.m_InGameSupervisor.GetUpgradeName((int)(a_Type), upgradeButton.m_UpgradeType);
						upgradeButton.m_MyName = upgradableName;
						upgradeButton.m_SpriteTextName.Text = upgradableName.ToUpper();
						
						if(upgradeButton.m_CurrentLevel+1 >= ups.states.Length) {
							upgradeButton.m_SpriteTextEffect.Text = I18n.GetI18nStringFromTag("MAX") + " @ " + ups.GetState(upgradeButton.m_CurrentLevel);
						} else {
							upgradeButton.m_SpriteTextEffect.Text = ups.GetState(upgradeButton.m_CurrentLevel) + " " + I18n.GetI18nStringFromTag("TO") + " " + ups.GetState(upgradeButton.m_CurrentLevel+1);
						}
						upgradeButton.UpdateUpgradeLevel();
					} else {
						upgradeButton.m_UpgradeType = i;
						upgradeButton.m_SpriteTextEffect.Text = "+" + upgradeButton.m_AmountOfAmmo + " " + upgradeButton.AmmoSuffix;
					}
					
					m_UpgradesScrollList.AddItem(m_UpgradeButtons5[i]);
				}
				break;
			case InGameSupervisor.UpgradableObjects.RailGun:
				m_Menu = UpgradesMenuEnum.RailGun;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("RAIL_GUN_UPGRADES");
				offset = 1;
				for(int i = 0; i < m_UpgradeButtons6.Length; ++i) {
					upgradeButton = m_UpgradeButtons6[i].transform.GetChild(0).GetComponent<UpgradeButton>();
					
					if(upgradeButton.m_BuyAmmo == false) {
						ups = m_ShopManager.m_InGameSupervisor.GetUpgradeState((int)(a_Type), i - offset);
						upgradeButton.m_CurrentLevel = m_ShopManager.m_InGameSupervisor.GetUpgradeLevel((int)(a_Type), i - offset);
						upgradeButton.m_UpgradeType = i - offset;
						upgradableName = m_ShopManager.m_InGameSupervisor.GetUpgradeName((int)(a_Type), upgradeButton.m_UpgradeType);
						upgradeButton.m_MyName = upgradableName;
						upgradeButton.m_SpriteTextName.Text = upgradableName.ToUpper();
						
						if(upgradeButton.m_CurrentLevel+1 >= ups.states.Length) {
							upgradeButton.m_SpriteTextEffect.Text = I18n.GetI18nStringFromTag("MAX") + " @ " + ups.GetState(upgradeButton.m_CurrentLevel);
						} else {
							upgradeButton.m_SpriteTextEffect.Text = ups.GetState(upgradeButton.m_CurrentLevel) + " " + I18n.GetI18nStringFromTag("TO") + " " + ups.GetState(upgradeButton.m_CurrentLevel+1);
						}
						upgradeButton.UpdateUpgradeLevel();
					} else {
						upgradeButton.m_UpgradeType = i;
						upgradeButton.m_SpriteTextEffect.Text = "+" + upgradeButton.m_AmountOfAmmo + " " + upgradeButton.AmmoSuffix;
					}
					
					m_UpgradesScrollList.AddItem(m_UpgradeButtons6[i]);
				}
				break;
			case InGameSupervisor.UpgradableObjects.Radar:
				m_Menu = UpgradesMenuEnum.Radar;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("RADAR_UPGRADES");
				// The Radar and Shields lists hold only upgrade buttons. There is no ammo check,
				// and the index i is passed unchanged as the upgrade index.
				for(int i = 0; i < m_UpgradeButtons1.Length; ++i) {
					upgradeButton = m_UpgradeButtons1[i].transform.GetChild(0).GetComponent<UpgradeButton>();
					ups = m_ShopManager.m_InGameSupervisor.GetUpgradeState((int)(a_Type), i);
					upgradeButton.m_CurrentLevel = m_ShopManager.m_InGameSupervisor.GetUpgradeLevel((int)(a_Type), i);
					upgradeButton.m_UpgradeType = i;
					upgradableName = m_ShopManager.m_InGameSupervisor.GetUpgradeName((int)(a_Type), upgradeButton.m_UpgradeType);
					upgradeButton.m_MyName = upgradableName;
					upgradeButton.m_SpriteTextName.Text = upgradableName.ToUpper();
					
					if(upgradeButton.m_CurrentLevel+1 >= ups.states.Length) {
						upgradeButton.m_SpriteTextEffect.Text = I18n.GetI18nStringFromTag("MAX") + " @ " + ups.GetState(upgradeButton.m_CurrentLevel);
					} else {
						upgradeButton.m_SpriteTextEffect.Text = ups.GetState(upgradeButton.m_CurrentLevel) + " " + I18n.GetI18nStringFromTag("TO") + " " + ups.GetState(upgradeButton.m_CurrentLevel+1);
					}
					upgradeButton.UpdateUpgradeLevel();
					m_UpgradesScrollList.AddItem(m_UpgradeButtons1[i]);
				}
				break;
			case InGameSupervisor.UpgradableObjects.Shields:
				m_Menu = UpgradesMenuEnum.Shields;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("SHIELD_UPGRADES");
				for(int i = 0; i < m_UpgradeButtons2.Length; ++i) {
					upgradeButton = m_UpgradeButtons2[i].transform.GetChild(0).GetComponent<UpgradeButton>();
					ups = m_ShopManager.m_InGameSupervisor.GetUpgradeState((int)(a_Type), i);
					upgradeButton.m_CurrentLevel = m_ShopManager.m_InGameSupervisor.GetUpgradeLevel((int)(a_Type), i);
					upgradeButton.m_UpgradeType = i;
					upgradableName = m_ShopManager.m_InGameSupervisor.GetUpgradeName((int)(a_Type), upgradeButton.m_UpgradeType);
					upgradeButton.m_MyName = upgradableName;
					upgradeButton.m_SpriteTextName.Text = upgradableName.ToUpper();
					
					if(upgradeButton.m_CurrentLevel+1 >= ups.states.Length) {
						upgradeButton.m_SpriteTextEffect.Text = I18n.GetI18nStringFromTag("MAX") + " @ " + ups.GetState(upgradeButton.m_CurrentLevel);
					} else {
						upgradeButton.m_SpriteTextEffect.Text = ups.GetState(upgradeButton.m_CurrentLevel) + " " + I18n.GetI18nStringFromTag("TO") + " " + ups.GetState(upgradeButton.m_CurrentLevel+1);
					}
					upgradeButton.UpdateUpgradeLevel();
					m_UpgradesScrollList.AddItem(m_UpgradeButtons2[i]);
				}
			break;
			// m_Menu is set to Radar here and in the cases below. Back only compares m_Menu with
			// UpgradableSelection, so these lists still send Back to the selection list.
			case InGameSupervisor.UpgradableObjects.DropshipSkins:
				m_Menu = UpgradesMenuEnum.Radar;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("DROPSHIP_SKINS_TITLE");
				for(int i = 0; i < m_UpgradeButtons2.Length; ++i) {
					SkinsButton skinButton = m_UpgradeButtons2[i].transform.GetChild(0).GetComponent<SkinsButton>();
					
					// Each skin button refreshes its own display; this method sets none of its
					// fields.
					skinButton.UpdateSkinsButton();
					
					m_UpgradesScrollList.AddItem(m_UpgradeButtons2[i]);
				}
			break;
			case InGameSupervisor.UpgradableObjects.HazmatSkins:
				m_Menu = UpgradesMenuEnum.Radar;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("HAZMAT_SKINS_TITLE");
				for(int i = 0; i < m_UpgradeButtons1.Length; ++i) {
					SkinsButton skinButton = m_UpgradeButtons1[i].transform.GetChild(0).GetComponent<SkinsButton>();
					
					skinButton.UpdateSkinsButton();
					
					m_UpgradesScrollList.AddItem(m_UpgradeButtons1[i]);
				}
			break;
			case InGameSupervisor.UpgradableObjects.HumanChickModels:
				m_Menu = UpgradesMenuEnum.Radar;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("SWIMSUIT_SKINS_TITLE");
				for(int i = 0; i < m_UpgradeButtons3.Length; ++i) {
					// These buttons carry GirlModelPurchaseButton instead of SkinsButton, but they
					// are refreshed the same way.
					GirlModelPurchaseButton skinButton = m_UpgradeButtons3[i].transform.GetChild(0).GetComponent<GirlModelPurchaseButton>();
					
					skinButton.UpdateSkinsButton();
					
					m_UpgradesScrollList.AddItem(m_UpgradeButtons3[i]);
				}
			break;
			case InGameSupervisor.UpgradableObjects.IAP:
				m_Menu = UpgradesMenuEnum.Radar;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("BUY_MEDALS_TITLE");
				// NO UPDATING NECESSARY
				for(int i = 0; i < m_UpgradeButtons4.Length; ++i) {
					m_UpgradesScrollList.AddItem(m_UpgradeButtons4[i]);
				}
				break;
			// As in the IAP case, the buttons are added unchanged with no refresh.
			case InGameSupervisor.UpgradableObjects.ConvertMedals:
				m_Menu = UpgradesMenuEnum.Radar;
				m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("CONVERT_MEDALS_TITLE");
				for(int i = 0; i < m_UpgradeButtons5.Length; ++i) {
					m_UpgradesScrollList.AddItem(m_UpgradeButtons5[i]);
				}
				break;
		}
		
		// The scroll list is activated after filling, even when no case matched.
		m_UpgradesScrollList.gameObject.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Rebuilds the selection list. The heading text depends on the panel type: Extras and FBExtras
	/// share one heading, and any other type keeps the current text. Unlike Back, Reset reactivates
	/// the heading that DeselectPanel hid, then filters and adds the selection buttons and sets
	/// m_Menu to UpgradableSelection.
	/// </summary>
	public void Reset() {				
		switch(m_PanelType) {
			case ShopManager.ShopPanelsEnum.Weapons:
			m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("WEAPON_UPGRADES_HEADING");
			break;
			
			case ShopManager.ShopPanelsEnum.Dropship:
			m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("DROPSHIP_UPGRADES_HEADING");
			break;
			
			case ShopManager.ShopPanelsEnum.Extras:
			case ShopManager.ShopPanelsEnum.FBExtras:
			m_UpgradesHeading.Text = I18n.GetI18nStringFromTag("EXTRA_UPGRADES_HEADING");
			break;
		}
		m_UpgradesHeading.gameObject.SetActiveRecursively(true);
		
		ClearScrollList();
		for(int i = 0; i < m_UpgradableObjectSelectionButtons.Length; ++i) {
			
			if(m_UpgradableObjectSelectionButtons[i].transform.childCount > 0) {
				FacebookTwitterButton fbtwitterButton = m_UpgradableObjectSelectionButtons[i].transform.GetChild(0).GetComponent<FacebookTwitterButton>();
				if(fbtwitterButton != null) {
					// A social button is left out when its option was already used, or when its
					// target is the one skipped below.
					if(fbtwitterButton.HasUsedOption()) {
						continue;
					} else if(fbtwitterButton.m_SocialTarget == FacebookTwitterButton.SocialTarget.LorriTec){
						Debug.LogWarning("social target is lorritec - skipping!");
						continue;
					}
				}
				
				// When IAP is disabled, a selection button whose first child is a
				// HangarChangeWeapon of type IAP is skipped, so the IAP list cannot be reached
				// from here.
				if(Constants.IAP_DISABLED == true) {
					// easier to do that per-case...
					HangarChangeWeapon hcw = m_UpgradableObjectSelectionButtons[i].transform.GetChild(0).GetComponent<HangarChangeWeapon>();
					if(hcw != null && hcw.m_Type == InGameSupervisor.UpgradableObjects.IAP) {
						Debug.LogWarning("This is IAP button type for non-IAP build! Skipping it!!");
						continue;
					}
				}
			}
			
			// Buttons with no child skip all the checks above and are always added.
			m_UpgradableObjectSelectionButtons[i].gameObject.SetActiveRecursively(true);
			m_UpgradesScrollList.AddItem(m_UpgradableObjectSelectionButtons[i].gameObject);
		}
		
		m_UpgradesScrollList.gameObject.SetActiveRecursively(true);
		m_Menu = UpgradesMenuEnum.UpgradableSelection;
	}
	
	/// <summary>
	/// This is a coroutine, so it has to be started with StartCoroutine to run. It waits two
	/// seconds of scaled game time and then calls Reset.
	/// </summary>
	public IEnumerator ResetToMain() {
		yield return new WaitForSeconds(2.0f);
		Reset();
	}
}
