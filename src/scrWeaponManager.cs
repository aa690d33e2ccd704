/*
 * Manages the player's weapons: it picks the current weapon, runs the weapon-select screen,
 * updates the reload progress bars every frame, and turns touch and controller input into firing,
 * reloading, weapon cycling and special-weapon shots. Start chooses the left- or right-handed
 * buttons and progress bars, then selects weapon 0. Entering weapon select takes two steps.
 * ChangeWeapon sets m_EnteringWeaponSelect, and the next Update turns it into m_InWeaponSelect.
 * From then on, firing and reloading are blocked until ChangeToWeapon or HideWeaponSelect clears
 * the flag. The MG42 and RailGun get their own press-and-release timing in Update, driven by
 * scrTimeKeeper time.
 */
using UnityEngine;

public class scrWeaponManager : MonoBehaviour {

    // Flag set by scrMenus when the game is in the main menu.
    public bool m_InMenu;

    // Flag indicating whether or not the keys are useable to select weapons.
    private bool            m_InWeaponSelect;

    /// <summary>
    /// ChangeToWeapon and HideWeaponSelect use this count when they hide the select buttons, while
    /// ChangeWeapon shows one button for each entry of weapons.
    /// </summary>
    public int              m_WeaponCount = 6;
    
    //	UI Fire Weapon Button
    public UIButton         fireWeaponButton;

    //	Current Weapon's Ammo Count
    public SpriteText       m_AmmoCountText;
	
    //	Current Weapon's Reload Progress Bar
    public UIProgressBar    m_ProgressBar;

    private Vector3         m_CurrentWeaponProgressBarLoc;

    //	Weapon Select Buttons
    public UIButton[]               m_WeaponButtons;
    /// <summary>
    /// Only entries 0 and 1 are used. They are shown on entering weapon select and hidden again by
    /// ChangeToWeapon and HideWeaponSelect.
    /// </summary>
    public SpecialWeaponFireButton[] m_SpecialWeaponsButtons;

    //	Weapon Select Buttons Progress Bars
    public UIProgressBar[]      m_WeaponProgressBars;

    //	Main Weapon Progress Bars
    public UIProgressBar[]      m_MainWeaponProgressBars;

    /// <summary>
    /// Shows the localized AMMO label followed by the current weapon's weaponStatus. It is hidden
    /// while the select buttons are up.
    /// </summary>
    public SpriteText           weaponStatusText;

    public Transform            m_ButtonParent;

    /// <summary>
    /// Indexed by a WeaponTypes value cast to int. ChangeToWeapon and both cycling methods take
    /// weapons[(int)type] and m_MainWeaponProgressBars[(int)type] as belonging to that type.
    /// </summary>
    public Weapon[]             weapons;
    /// <summary>
    /// Slot 0 gets EngineBlast ammo and slot 1 gets Redeemer ammo in IncreaseSpecialWeaponAmmo.
    /// FireSpecialWeapon indexes the array by the SpecialWeaponTypes value.
    /// </summary>
    public Weapon[]             specialWeapons;
    protected Weapon            currWeapon;

    /// <summary>
    /// Stays -1 until Start or ChangeToWeapon sets it together with currWeapon. ChangeWeapon casts
    /// it back to a WeaponTypes value to reselect the weapon.
    /// </summary>
    private int                 currentWeapon = -1;

    /// <summary>
    /// True while the current weapon's main progress bar is filling during a reload.
    /// updateCurrentWeaponStatus clears it once the fill fraction reaches 1.
    /// </summary>
    protected bool              reloadingCheck;
    /// <summary>
    /// Holds the previous frame's reloadingCheck. On the first frame with no reload in progress,
    /// the status text is refreshed once. Starting at true makes that happen on the first such
    /// frame too.
    /// </summary>
    protected bool              wasCheckingReload = true;

    /// <summary>
    /// One flag per weapon, allocated in Start and reset by SetUpWeaponSelectButtons. It is only
    /// updated while in weapon select.
    /// </summary>
    protected bool[]            wpnsReloading;

    public GameObject           crosshairSearchRoot;    // for finding the crosshair gameobject with Crosshair.cs

    /// <summary>
    /// Start enables these and disables leftieButtons when the isLeftHanded pref is 0, and does the
    /// reverse otherwise.
    /// </summary>
    public GameObject[]         rightieButtons;
    public GameObject[]         leftieButtons;

    /// <summary>
    /// For left-handed play, Start copies these over m_MainWeaponProgressBars index by index, so
    /// this array needs at least as many entries.
    /// </summary>
    public UIProgressBar[]      m_MainWeaponProgressBarsLeftie;

    /// <summary>
    /// For left-handed play, Start replaces fireWeaponButton with this button, so FireWeapon1 and
    /// Update read it from then on.
    /// </summary>
    public UIButton             fireWeaponButtonLeftie;
	
	/// <summary>
	/// Receives the same reload fraction as the current weapon's main bar, but only while
	/// reloadingCheck is true.
	/// </summary>
	public UIProgressBar		m_ProgressBarGeneral;

    /// <summary>
    /// Taken from scrTimeKeeper.Instance in Start. f_time and f_deltaTime drive all reload and
    /// charge timing here, and b_paused stops Update's work.
    /// </summary>
    protected scrTimeKeeper     sTK;
	
	public UIButton				m_WeaponButton;

	public UIButton				m_UnavailableWeaponButton;
	
	/// <summary>
	/// Set in Start to white with alpha 180/255, about 0.706. Every bar that is reloading or ready
	/// uses this colour.
	/// </summary>
	private Color				m_DefaultProgressColour;

    //	Properties
    public Weapon CurrentWeapon
    {
        // Stays null until Start or ChangeToWeapon selects a weapon.
        get
        {
            return this.currWeapon;
        }
    }

    /// <summary>
    /// Disabled when weapon select is entered and enabled again by ChangeToWeapon.
    /// </summary>
    public MouseNTouchControl   m_cameraSteering;
    /// <summary>
    /// ChangeWeapon sets this, and the next Update moves it into m_InWeaponSelect. While it is set,
    /// further ChangeWeapon calls return at once.
    /// </summary>
    private bool                m_EnteringWeaponSelect;

    /// <summary>
    /// The rail gun is skipped here because Update fires it when the fire control is released.
    /// </summary>
    public void FireWeapon1()
    {
        if (this.currWeapon.type != WeaponTypes.RailGun)
        {
            FireWeapon1WithControlState(fireWeaponButton.controlState);
        }
    }
	
	/// <summary>
	/// Fires the current weapon with the given state, unless weapon select is open, and then
	/// refreshes the ammo text.
	/// </summary>
	public void FireWeapon1WithControlState( UIButton.CONTROL_STATE weaponButtonState )
	{
		if(!m_InWeaponSelect)
        {
            this.currWeapon.FireWeapon1Individual(weaponButtonState, Vector3.zero);

            this.weaponStatusText.Text = I18n.GetI18nStringFromTag("AMMO_UPPERCASE") + " " + this.currWeapon.weaponStatus;

            // When a shot uses up the last of the ammo, the weapon is marked unavailable and
            // ChangeWeapon opens weapon select so the player can pick another.
            if (!this.currWeapon.StillHaveAmmo())
            {
                this.currWeapon.m_Available = false;
                ChangeWeapon();
            }
        }
	}

    /// <summary>
    /// Always fires weapons slot 4 through its FireRedeemer, with a fixed ACTIVE state and zero
    /// direction, whatever arguments are passed in.
    /// </summary>
    public void FireRedeemer(UIButton.CONTROL_STATE weaponButtonState, Vector3 a_Dir)
    {
        int redeemerIndex = 4;
        this.weapons[redeemerIndex].FireRedeemer(UIButton.CONTROL_STATE.ACTIVE, Vector3.zero);
    }

    /// <summary>
    /// Fires only if that special weapon has ammo. The weapon that was current is saved first and
    /// reselected through ChangeToWeapon afterwards, which also sets the in-game state, closes
    /// weapon select and re-enables camera steering.
    /// </summary>
    public void FireSpecialWeapon(InGameSupervisor.SpecialWeaponTypes weap_type, UIButton.CONTROL_STATE weaponButtonState, Vector3 a_Dir)
    {
        if (specialWeapons[(int)weap_type].StillHaveAmmo())
        {
            Weapon tempWeapon = currWeapon;
            specialWeapons[(int)weap_type].FireSpecialWeapon(weaponButtonState, a_Dir);
            ChangeToWeapon(tempWeapon.type);
        }
    }

    /// <summary>
    /// Works as a toggle. Outside weapon select it starts entering it. Inside weapon select it
    /// reselects the current weapon, but only if that weapon still has ammo; otherwise the call
    /// does nothing and the select screen stays up.
    /// </summary>
    public void ChangeWeapon()
    {
        if (m_EnteringWeaponSelect)
        {
            return;
        }

        if (!m_InWeaponSelect)
        {
            m_EnteringWeaponSelect = true;

            m_SpecialWeaponsButtons[0].gameObject.SetActiveRecursively(true);
            m_SpecialWeaponsButtons[1].gameObject.SetActiveRecursively(true);
            weaponStatusText.gameObject.SetActiveRecursively(false);
            
            // The current weapon is deselected while the buttons are up. ChangeToWeapon or
            // ChangeWeaponImmediately selects one again.
            this.currWeapon.Deselect();
            
            this.m_cameraSteering.enabled = false;
            for (int i = 0; i < this.weapons.Length; ++i)
            {
                this.weapons[i].updateWeaponStatus(true);
                this.m_WeaponButtons[i].gameObject.SetActiveRecursively(true);
                WeaponButton weaponButton = this.m_WeaponButtons[i].GetComponent<WeaponButton>();
                // A total ammo count of -1 means unlimited ammo, so the button shows the infinity
                // mark instead of a count.
                if (weapons[i].m_TotalAmmoCount == -1)
                {
                    weaponButton.DisplayInfinity();
                }
                else
                {
                    weaponButton.HideInfinity();
                }
                // Finds the weapon whose type matches the button's Type, since a button's type may
                // differ from its slot. A button that SetUpWeaponSelectButtons set to NotBought
                // matches no weapon unless one has that type, and keeps its earlier text.
                for (int j = 0; j < this.weapons.Length; ++j)
                {
                    if (weapons[j].type == weaponButton.Type)
                    {
                        weaponButton.SetAmmoText = weapons[j].weaponStatus;
                        break;
                    }
                }
            }
        }
        else if (this.currWeapon.StillHaveAmmo())
        {
            ChangeToWeapon((WeaponTypes)currentWeapon);
        }
    }

    /// <summary>
    /// Leaves weapon select and makes a_Type current. It hides the select buttons, swaps the
    /// visible main progress bar to the one at the new index, shows the status text, and either
    /// continues a reload in progress or shows a full bar.
    /// </summary>
    public void ChangeToWeapon(WeaponTypes a_Type)
    {
        GameManager.SetStateInGame();
        this.m_cameraSteering.enabled = true;

        m_InWeaponSelect = false;
        // The crosshair is looked up under crosshairSearchRoot on every switch. If none is found,
        // its reset is skipped.
        Crosshair xhair = this.crosshairSearchRoot.GetComponentInChildren<Crosshair>();
        if (xhair != null)
        {
            xhair.ResetCrosshairPositions();
        }

        for (int i = 0; i < this.m_WeaponCount; ++i)
        {
            this.m_WeaponButtons[i].gameObject.SetActiveRecursively(false);
        }
        this.currentWeapon = (int) a_Type;
        this.currWeapon = this.weapons[this.currentWeapon];
        this.updateCurrentWeaponStatus();
        this.currWeapon.Select();

        // The old bar is hidden before m_ProgressBar is pointed at the new weapon's bar. Otherwise
        // two main bars would stay visible.
        this.m_ProgressBar.gameObject.SetActiveRecursively(false);
        this.m_ProgressBar = this.m_MainWeaponProgressBars[this.currentWeapon];
        this.m_ProgressBar.gameObject.SetActiveRecursively(true);

        weaponStatusText.gameObject.SetActiveRecursively(true);
        weaponStatusText.Text = I18n.GetI18nStringFromTag("AMMO_UPPERCASE") + " " + this.currWeapon.weaponStatus;
        this.m_SpecialWeaponsButtons[0].gameObject.SetActiveRecursively(false);
        this.m_SpecialWeaponsButtons[1].gameObject.SetActiveRecursively(false);

        // A ReloadStartTime above 0 means a reload may be running, so reloadingCheck lets
        // updateCurrentWeaponStatus fill the bar. In the other case the bar is set full straight
        // away.
        if (currWeapon.ReloadStartTime > 0.0f)
        {
            ((SpriteRoot)this.m_ProgressBar).Color = m_DefaultProgressColour;
            this.reloadingCheck = true;
        }
        else
        {
            ((SpriteRoot)this.m_ProgressBar).Color = m_DefaultProgressColour;
            this.m_ProgressBar.Value = 1.0f;
            this.reloadingCheck = false;
        }
    }

    /// <summary>
    /// Closes the select buttons without choosing a weapon. It does not touch camera steering,
    /// m_EnteringWeaponSelect or the current weapon's Select state.
    /// </summary>
    public void HideWeaponSelect()
    {
        m_InWeaponSelect = false;  
      
        for (int i = 0; i < this.m_WeaponCount; ++i)
        {
            this.m_WeaponButtons[i].gameObject.SetActiveRecursively(false);
        }
        m_SpecialWeaponsButtons[0].gameObject.SetActiveRecursively(false);
        m_SpecialWeaponsButtons[1].gameObject.SetActiveRecursively(false);
        
        
    }
	
    /// <summary>
    /// This function should only be run once at the start of the game
    /// </summary>
    private void UpdatePlayerPrefsFromCloud()
    {
    }

    void Start()
    {
        // With no saved pref the default is 0, which means right-handed.
        if (PlayerPrefs.GetInt("isLeftHanded", 0) == 0)
        {
            foreach (GameObject b in rightieButtons)
            {
                b.SetActiveRecursively(true);
            }
            foreach (GameObject b in leftieButtons)
            {
                b.SetActiveRecursively(false);
            }
        }
        else
        {
            foreach (GameObject b in rightieButtons)
            {
                b.SetActiveRecursively(false);
            }
            foreach (GameObject b in leftieButtons)
            {
                b.SetActiveRecursively(true);
            }

            // Overwriting the shared array means every later index into m_MainWeaponProgressBars
            // reaches the left-handed bars.
            for (int i = 0; i < m_MainWeaponProgressBars.Length; ++i)
            {
                m_MainWeaponProgressBars[i] = m_MainWeaponProgressBarsLeftie[i];
            }

            fireWeaponButton = fireWeaponButtonLeftie;
        }

        // Every main bar except index 0 is hidden. Bar 0 becomes the visible bar for the first
        // weapon selected below.
        for (int i = 1; i < m_MainWeaponProgressBars.Length; ++i)
        {
            m_MainWeaponProgressBars[i].gameObject.SetActiveRecursively(false);
        }

        if (!this.m_InMenu)
        {
            this.m_ProgressBar = this.m_MainWeaponProgressBars[0];
            this.m_ProgressBar.gameObject.active = true;
            m_DefaultProgressColour = new Color((float)255/255.0f, (float)255/255.0f, (float)255/255.0f, (float)180.0f/255.0f);

            // Needs to be allocated before SetUpWeaponSelectButtons, which writes one flag per
            // weapon.
            this.wpnsReloading = new bool[this.weapons.Length];
            this.SetUpWeaponSelectButtons();
            this.sTK = scrTimeKeeper.Instance;

            this.m_ProgressBar.SetColor(m_DefaultProgressColour);
            //	If for some reason no weapons were specified to the manager, this will cause errors
            //	unless you specify at least 1 weapon!
            if (this.weapons.Length <= 0)
            {
                Debug.LogError("no weapons assigned to scrFireWeapon, need at least 1");
            }
            else
            {
                this.currentWeapon = 0;
                this.currWeapon = this.weapons[this.currentWeapon];
                this.updateCurrentWeaponStatus();
                this.currWeapon.Select();
                
                if (this.fireWeaponButton == null)
                {
                    Debug.Log("scrWeaponmanager has a null weapon fire uiButton.");
                }

                // Starts the reload check so the first updateCurrentWeaponStatus computes the bar
                // fill for weapon 0.
                this.reloadingCheck = true;

                weaponStatusText.Text = I18n.GetI18nStringFromTag("AMMO_UPPERCASE") + " " + this.currWeapon.weaponStatus;
            }
        }
    }

    /// <summary>
    /// Copies one count per weapon, so a_Ammo needs at least weapons.Length entries. A value of -1
    /// marks unlimited ammo.
    /// </summary>
    public void SetAmmo(int[] a_Ammo)
    {
        for (int i = 0; i < weapons.Length; ++i)
        {
            weapons[i].m_TotalAmmoCount = a_Ammo[i];
        }
    }
    /// <summary>
    /// Copies exactly two counts: slot 0 is EngineBlast and slot 1 is Redeemer.
    /// </summary>
    public void SetSpecialAmmo(int[] a_Ammo)
    {
        for (int i = 0; i < 2; ++i)
        {
            specialWeapons[i].m_TotalAmmoCount = a_Ammo[i];
        }
    }

    public void DoNothing()
    {

    }

    /// <summary>
    /// Rebuilds the select buttons. A weapon with ammo gets its own type and tag with a
    /// default-coloured bar, and one without ammo gets NotBought with a grey bar. Each button is
    /// linked back to this manager and left hidden until ChangeWeapon shows it.
    /// </summary>
    public void SetUpWeaponSelectButtons()
    {
        for (int i = 0; i < this.weapons.Length; ++i)
        {
            this.wpnsReloading[i] = false;

            UIButton temp = this.m_WeaponButtons[i];
            WeaponButton weaponButton;
            if (this.weapons[i].StillHaveAmmo())
            {
                weaponButton = temp.GetComponent<WeaponButton>();
                weaponButton.m_Type = this.weapons[i].type;
                weaponButton.tag = this.weapons[i].type.ToString();
                this.m_WeaponProgressBars[i].gameObject.active = true;
                this.m_WeaponProgressBars[i].SetColor(m_DefaultProgressColour);
            }
            else
            {
                weaponButton = temp.GetComponent<WeaponButton>();
                weaponButton.m_Type = WeaponTypes.NotBought;
                weaponButton.tag = WeaponTypes.NotBought.ToString();
                this.m_WeaponProgressBars[i].gameObject.active = true;
                this.m_WeaponProgressBars[i].SetColor(Color.grey);
            }
            weaponButton.m_WeaponManager = this;

            temp.gameObject.SetActiveRecursively(false);
        }
    }


    /// <summary>
    /// Runs every unpaused frame. It first updates the current weapon's reload bar, then, while in
    /// weapon select, updates every weapon's bar and ammo text.
    /// </summary>
    private void updateCurrentWeaponStatus()
    {
        if (this.reloadingCheck)
        {
            this.wasCheckingReload = this.reloadingCheck;
            //	if playing... check reload
            float temp = (this.sTK.f_time - this.currWeapon.ReloadStartTime) / this.currWeapon.timeToReload;
            if (temp > 1.0f || currWeapon.ReloadStartTime == 0.0f)
            {
                temp = 1.0f;
                ((SpriteRoot)this.m_ProgressBar).Color = m_DefaultProgressColour;
                this.reloadingCheck = false;
            }
            this.m_ProgressBar.Value = temp;
			this.m_ProgressBarGeneral.Value = temp;
        }
        else
        {
            // Refreshes the ammo text once, on the frame after a reload finishes.
            if (this.wasCheckingReload)
            {
                this.weaponStatusText.Text = I18n.GetI18nStringFromTag("AMMO_UPPERCASE") + " " + this.currWeapon.weaponStatus;
            }
            this.wasCheckingReload = this.reloadingCheck;
            //otherwise start us reloading
            if (currWeapon.ReloadStartTime > 0.0f)
            {
                ((SpriteRoot)this.m_ProgressBar).Color = m_DefaultProgressColour;
                this.reloadingCheck = true;
            }
        }

        if (this.m_InWeaponSelect)
        {
            this.currWeapon.updateWeaponStatus(true);
            // update each weapons time left to reload... if we have to
            for (int i = 0; i < this.weapons.Length; ++i)
            {
                UIProgressBar wpb = this.m_WeaponProgressBars[i]; // weapon progress bar, local ref
                Weapon wpn = this.weapons[i];								// Weapon
                if (wpb != null)
                {
                    // A weapon with no ammo shows an empty bar and is not counted as reloading.
                    if (!this.weapons[i].StillHaveAmmo())
                    {
                        this.wpnsReloading[i] = false;
                        wpb.Value = 0.0f;
                    }
                    else
                    {
                        float temp = (this.sTK.f_time - wpn.ReloadStartTime) / wpn.timeToReload;
                        // A fraction of exactly 1.0 with a nonzero start time matches neither
                        // branch. The bar is set to 1 but the weapon's reloading flag keeps its
                        // earlier value.
                        if (temp > 1.0f || wpn.ReloadStartTime == 0.0f)
                        {
                            temp = 1.0f;
                            ((SpriteRoot)wpb).Color = m_DefaultProgressColour;
                            this.wpnsReloading[i] = false;
                        }
                        else if (temp < 1.0f)
                        {
                            ((SpriteRoot)wpb).Color = m_DefaultProgressColour;
                            this.wpnsReloading[i] = true;
                        }
                        wpb.Value = temp;
                    }

                    WeaponButton temppy = this.m_WeaponButtons[i].GetComponent<WeaponButton>();
                    temppy.SetAmmoText = wpn.weaponStatus;
                }
            }
        }
        else
        {
            this.currWeapon.updateWeaponStatus(false);
        }
    }

    /// <summary>
    /// Only Redeemer and EngineBlast change special ammo, in slots 1 and 0. Any other type is
    /// ignored.
    /// </summary>
    public void IncreaseSpecialWeaponAmmo(WeaponTypes weaponIdx, int amount)
    {
        if (weaponIdx == WeaponTypes.Redeemer)
        {
            specialWeapons[1].m_TotalAmmoCount += amount;
        }
        if (weaponIdx == WeaponTypes.EngineBlast)
        {
            specialWeapons[0].m_TotalAmmoCount += amount;
        }
    }

	//	tell a weapon to increase its ammo count
	public void IncreaseWeaponAmmo(int weaponIdx, int amount)
	{
		if(weaponIdx < 0 || weaponIdx >= this.weapons.Length)
		{
			Debug.LogError("scrWeaponManager:IncreaseWeaponAmmo() called indexing a weapon out of range. index = " + weaponIdx);
		}
		
        // Unlimited weapons, with a count of -1, keep -1. Any other weapon gets amount added to
        // its count.
        if (weapons[weaponIdx].m_TotalAmmoCount != -1)
        {
            this.weapons[weaponIdx].m_TotalAmmoCount += amount;
        }

        if (!weapons[weaponIdx].m_Available)
        {
            weapons[weaponIdx].m_Available = true;
        }
		//	reset the weapons reload timer
		this.weapons[weaponIdx].ReloadQuick();

        // The weapon's reload timer is reset just above. The select buttons are then rebuilt so a
        // weapon that now has ammo loses its NotBought tag and grey bar.
        this.SetUpWeaponSelectButtons();
    }

	public void SetWeaponReload(int weaponIdx, float newReloadTime)
	{
		if(weaponIdx < 0 || weaponIdx >= this.weapons.Length)
		{
			Debug.LogError("scrWeaponManager:SetWeaponReload() called indexing a weapon out of range. index = " + weaponIdx);
		}
		
		// timeToReload is the divisor in the reload fraction. Setting it to 2 instead of 4 makes a
		// bar that was half full after 2 s become full after 2 s.
		this.weapons[weaponIdx].timeToReload = newReloadTime;
	}

    public void SetWeaponFireRate(int weaponIdx, float newFireRate)
    {
        if (weaponIdx < 0 || weaponIdx >= this.weapons.Length)
        {
            Debug.LogError("scrWeaponManager:SetWeaponFireRate() called indexing a weapon out of range. index = " + weaponIdx);
        }

        this.weapons[weaponIdx].fireRate = newFireRate;
    }

    public void SetWeaponUpgradeLevel(int weaponIdx, int upgradeType, int upgradeLevel)
    {
        if (weaponIdx < 0 || weaponIdx >= this.weapons.Length)
        {
            Debug.LogError("scrWeaponManager:SetWeaponUpgradeLevel() called indexing a weapon out of range. index = " + weaponIdx);
        }
        else
        {
            // This setter is the only one of these that skips the write when the index is out of
            // range.
            weapons[weaponIdx].SetUpgradeLevel(upgradeType, upgradeLevel);
        }
    }

	public void SetWeaponMagazineSize(int weaponIdx, int newMagazineSize)
	{
		if(weaponIdx < 0 || weaponIdx >= this.weapons.Length)
		{
			Debug.LogError("scrWeaponManager:SetWeaponMagazineSize() called indexing a weapon out of range. index = " + weaponIdx);
		}
		
		this.weapons[weaponIdx].magazineSize = newMagazineSize;
	}

    public void SetWeaponMuzzleVelocity(int weaponIdx, float newMuzzleVelocity)
    {
        if (weaponIdx < 0 || weaponIdx >= this.weapons.Length)
        {
            Debug.LogError("scrWeaponManager:SetWeaponMuzzleVelocity() called indexing a weapon out of range. index = " + weaponIdx);
        }

        this.weapons[weaponIdx].muzzleVelocity = newMuzzleVelocity;
    }

    void Update()
    {
        // Turns the entry request from ChangeWeapon into the select state one frame later.
        if (this.m_EnteringWeaponSelect)
        {
            this.m_InWeaponSelect = true;
            this.m_EnteringWeaponSelect = false;
        }

        if (!this.m_InMenu && !this.sTK.b_paused)
		{
			updateCurrentWeaponStatus();
            // MG42 tap handling. Pressing records the press time once. After release, the gun
            // keeps firing every frame until 1 s has passed since the press; for example, pressed
            // at 5.0 and released at 5.2, it fires each frame until 6.0 and then resets. If
            // released after more than 1 s, it only resets.
            if (this.currWeapon.type == WeaponTypes.MG42)
            {
                if (this.fireWeaponButton.controlState == UIButton.CONTROL_STATE.ACTIVE ||
                    (ControllerInputManager.Instance != null && ControllerInputManager.Instance.ButtonIsPressed(ButtonType.Fire)
                     && LevelManager.m_LevelManager.gameStarted && !LevelManager.m_LevelManager.m_IsFlyingRedeemer)
                    )
                {
                    if (minigunStarted == 0.0f)
                    {
                        minigunStarted = (float)(this.sTK.f_time);
                    }
                }
                // A missing ControllerInputManager.Instance counts as the fire button not being
                // held, as in the press test above.
                if (minigunStarted > 0.0f && this.fireWeaponButton.controlState != UIButton.CONTROL_STATE.ACTIVE && (ControllerInputManager.Instance == null || !ControllerInputManager.Instance.ButtonIsPressed(ButtonType.Fire)))
                {
                    if ((float)(this.sTK.f_time) - minigunStarted < 1.0f)
                    {
                        this.FireWeapon1WithControlState(UIButton.CONTROL_STATE.ACTIVE);
                    }
                    else
                    {
                        minigunStarted = 0.0f;
                    }
                }
            }
            // Rail gun charge. Pressing saves the camera FOV and the start time. After 0.5 s of
            // holding, the FOV narrows by 11 degrees per second until it reaches zoomFov. On
            // release the gun fires once, and the FOV then widens by 45 degrees per second back to
            // the saved value before the state resets.
            if (currWeapon.type == WeaponTypes.RailGun)
            {
                if (this.fireWeaponButton.controlState == UIButton.CONTROL_STATE.ACTIVE ||
                    (ControllerInputManager.Instance != null && ControllerInputManager.Instance.ButtonIsPressed(ButtonType.Fire)
                    && LevelManager.m_LevelManager.gameStarted && !LevelManager.m_LevelManager.m_IsFlyingRedeemer)
                    )
                {
                    if (railgunStarted == 0.0f)
                    {
                        railgunStarted = (float)(this.sTK.f_time);
                        this.railgunEnded = 0.0f;
                        this.gameCameraFov = this.gameCamera.fov;
                    }
                }
                if (railgunStarted > 0.0f)
                {
                    if (this.fireWeaponButton.controlState != UIButton.CONTROL_STATE.ACTIVE 
                        && (ControllerInputManager.Instance == null || !ControllerInputManager.Instance.ButtonIsPressed(ButtonType.Fire))
                        )
                    {
                        if (railgunEnded == 0.0f)
                        {
                            // Calls the firing method directly because FireWeapon1 refuses to fire
                            // the rail gun. railgunEnded makes the shot happen on only one frame.
                            FireWeapon1WithControlState(UIButton.CONTROL_STATE.ACTIVE);
                            railgunEnded = (float)(this.sTK.f_time);
                        }
                        if(this.gameCamera.fov < gameCameraFov)
                        {
                            this.gameCamera.fov += (this.sTK.f_deltaTime * 45.0f);
                        }
                        else
                        {
                            railgunStarted = 0.0f;
                            railgunEnded = 0.0f;
                            this.gameCamera.fov = this.gameCameraFov;
                        }
                    }
                    else if ((float)(this.sTK.f_time) - railgunStarted > 0.5f )
                    {
                        if (this.gameCamera.fov > zoomFov)
                        {
                            this.gameCamera.fov -= (this.sTK.f_deltaTime * 11.0f);
                        }
                    }
                }

            }
            if (LevelManager.m_LevelManager.gameStarted && !LevelManager.m_LevelManager.m_IsFlyingRedeemer)
            {
                // Check Controller input
                if (ControllerInputManager.Instance != null)
                {
                    // A held controller fire button fires on every frame, except for the rail gun,
                    // which fires through its release handling above.
                    if (ControllerInputManager.Instance.ButtonIsPressed(ButtonType.Fire)
                        && LevelManager.m_LevelManager.gameStarted && currWeapon.type != WeaponTypes.RailGun)
                    {
                        FireWeapon1WithControlState(UIButton.CONTROL_STATE.ACTIVE);
                    }
                    if (ControllerInputManager.Instance.ButtonJustPressed(ButtonType.Reload) && LevelManager.m_LevelManager.gameStarted)
                    {
                        ReloadCurrentWeapon();
                    }
                    if (ControllerInputManager.Instance.ButtonJustPressed(ButtonType.PrevWeapon) && LevelManager.m_LevelManager.gameStarted)
                    {
                        SwitchToPrevWeapon();
                    }
                    if (ControllerInputManager.Instance.ButtonJustPressed(ButtonType.NextWeapon) && LevelManager.m_LevelManager.gameStarted)
                    {
                        SwitchToNextWeapon();
                    }
                    if (ControllerInputManager.Instance.ButtonJustPressed(ButtonType.Hellfire) && LevelManager.m_LevelManager.gameStarted)
                    {
                        FireSpecialWeapon(InGameSupervisor.SpecialWeaponTypes.EngineBlast, UIButton.CONTROL_STATE.ACTIVE, Vector3.zero);
                    }
                    if (ControllerInputManager.Instance.ButtonJustPressed(ButtonType.Redeemer) && LevelManager.m_LevelManager.gameStarted)
                    {
                        FireSpecialWeapon(InGameSupervisor.SpecialWeaponTypes.Redeemer, UIButton.CONTROL_STATE.ACTIVE, Vector3.zero);
                    }
                }
            }
		}
    }

    /// <summary>
    /// Walks forward through the types from MG42 to RailGun, wrapping around, and switches to the
    /// first one with ammo. maxOffset is how many types are in that range, so each other type is
    /// tried once. If none has ammo, nothing changes.
    /// </summary>
    public void SwitchToNextWeapon()
    {
		//	Move from the Current weapon up until finding a weapon that has ammo. If no weapon remains with
		//	ammo deselect the weapon.
		if(this.currWeapon == null)
		{
			Debug.LogWarning("Current weapon is null - cannot switch weapons!");
		}
		else
		{
			WeaponTypes curType = this.currWeapon.type;
			//	We are going to cycle through the weapon list so we can switch to a cheap
			//	AI weapons and ambience weapon.
			int checkIndex = (int)curType;
			int minIndex = (int)WeaponTypes.MG42;
			int maxIndex = (int)WeaponTypes.RailGun;
			//	Check from here to the end of the weapons list!
			for(int i = 1, maxOffset = maxIndex - minIndex + 1; i < maxOffset; ++i)
			{
				int indexToCheck = checkIndex + i;
				// Wraps past the top of the range back to the bottom. If MG42 were 0 and RailGun
				// 5, maxOffset is 6, and checking from type 4 with i = 2 gives 6, which becomes 0.
				if( indexToCheck > maxIndex )
				{
					indexToCheck = indexToCheck - maxOffset;
				}
				else if( indexToCheck < minIndex)
				{
					indexToCheck = indexToCheck + maxOffset;
				}
				
				// An index outside the weapons array is logged and skipped, and the search goes
				// on.
				if(indexToCheck < 0 || indexToCheck >= this.weapons.Length) {
					Debug.LogWarning("Weapon type to check index out of range! Checking weapon type [" + indexToCheck + "], weapons size = [" + this.weapons.Length + "].");
				}	
				else {
					//	Only change weapons if the weapon is available and the weapon has ammo
					//	left!
					if(this.weapons[indexToCheck].StillHaveAmmo()) {
						Debug.Log("Found the best weapon to switch to! Current weapon = [" + this.currWeapon.type + "]. Switching to weapon [" + this.weapons[indexToCheck].type + "]!");
						this.ChangeToWeaponImmediately(this.weapons[indexToCheck].type);
						return;
					}
				}
			}
		}
	}

    /// <summary>
    /// Same search as SwitchToNextWeapon, but walking downward. Values below MG42 wrap up by adding
    /// maxOffset.
    /// </summary>
    public void SwitchToPrevWeapon()
    {
        //	Move from the Current weapon up until finding a weapon that has ammo. If no weapon remains with
        //	ammo deselect the weapon.
        if (this.currWeapon == null)
        {
            Debug.LogWarning("Current weapon is null - cannot switch weapons!");
        }
        else
        {
            WeaponTypes curType = this.currWeapon.type;
            //	We are going to cycle through the weapon list so we can switch to a cheap
            //	AI weapons and ambience weapon.
            int checkIndex = (int)curType;
            int minIndex = (int)WeaponTypes.MG42;
            int maxIndex = (int)WeaponTypes.RailGun;
            //	Check from here to the end of the weapons list!
            for (int i = 1, maxOffset = maxIndex - minIndex + 1; i < maxOffset; ++i)
            {
                int indexToCheck = checkIndex - i;
                if (indexToCheck > maxIndex)
                {
                    indexToCheck = indexToCheck - maxOffset;
                }
                else if (indexToCheck < minIndex)
                {
                    indexToCheck = indexToCheck + maxOffset;
                }

                if (indexToCheck < 0 || indexToCheck >= this.weapons.Length)
                {
                    Debug.LogWarning("Weapon type to check index out of range! Checking weapon type [" + indexToCheck + "], weapons size = [" + this.weapons.Length + "].");
                }
                else
                {
                    //	Only change weapons if the weapon is available and the weapon has ammo
                    //	left!
                    if (this.weapons[indexToCheck].StillHaveAmmo())
                    {
                        Debug.Log("Found the best weapon to switch to! Current weapon = [" + this.currWeapon.type + "]. Switching to weapon [" + this.weapons[indexToCheck].type + "]!");
                        this.ChangeToWeaponImmediately(this.weapons[indexToCheck].type);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Press time of the MG42 fire control. 0 means no press is being tracked.
    /// </summary>
    protected float minigunStarted = 0.0f;

    /// <summary>
    /// railgunStarted is the charge start time and railgunEnded the time the shot fired. 0 in
    /// either means not started or not yet fired.
    /// </summary>
    protected float railgunStarted = 0.0f;
    protected float railgunEnded = 0.0f;
    protected float gameCameraFov = 0.0f;
    /// <summary>
    /// Zooming stops once the FOV is at or below this value. A per-frame step can take it slightly
    /// past.
    /// </summary>
    protected float zoomFov = 10.0f;
    public Camera gameCamera;

    /// <summary>
    /// Clears both flags so ChangeWeapon takes its entering branch and deselects the current weapon
    /// and refreshes the buttons, rather than returning early. Both flags are cleared again before
    /// Update can move the entry request into select mode, and ChangeToWeapon then selects the new
    /// weapon and hides the select UI.
    /// </summary>
    private void ChangeToWeaponImmediately(WeaponTypes a_WeaponType)
    {
        this.m_InWeaponSelect = false;
        this.m_EnteringWeaponSelect = false;
        this.ChangeWeapon();
        this.m_InWeaponSelect = false;
        this.m_EnteringWeaponSelect = false;
        this.ChangeToWeapon(a_WeaponType);
    }

    /// <summary>
    /// Ignored while in weapon select. Otherwise it reloads only when the magazine is not already
    /// full.
    /// </summary>
    public void ReloadCurrentWeapon()
    {
        if (m_InWeaponSelect)
            return;

        //	Only allow reloading of weapons that has ammo left that isn't already loaded.
        if(this.currWeapon.RoundsLeft < this.currWeapon.MagazineSize)
        {
            this.currWeapon.Reload();
        }
    }
}
