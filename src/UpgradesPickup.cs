/*
 * A destructible pickup that is collected when a player's hits destroy it. Each time it is enabled
 * it picks a weighted random weapon type and starts a timer that resets it after the linger time.
 * Collecting it announces the reward and grants cash or ammo through the stats or weapon manager.
 * Reset then hides it and frees its spawn point. PickupManager sets the cash-or-ammo choice and
 * amounts when it spawns the pickup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpgradesPickup: DestructibleObject
{
	public scrWeaponManager		m_Manager;
	public InGameSupervisor		m_Supervisor;

	protected ShuffleBag		m_UpgradeShuffleBag;
	protected ShuffleBag		m_WeaponTypeBag;

	public	WeaponTypes			m_WeaponType;
	public float				m_PickUpDuration;
	public float				m_PickUpLingerTime;

	public bool					m_IncreaseAmmo;
	public int					m_AmountOfAmmoToAdd;

	public int					m_AmountOfCashToAdd;
	
	public scrAudioMute			sfxManager;
	public int sfxPickupIndex;
	
	private PickupSpawnPoint	m_SpawnPoint;
	
	private string[]			weaponAmmoStringTags = {"MINIGUN_ROUNDS", "AUTO_CANNON_ROUNDS", "MORTAR_SHELLS", "GRENADES", "ROCKETS", "RAILGUN_BOLTS", "HELLFIRE_FUEL_CELLS", "REDEEMER_ROCKETS"};
	/// <summary>
	/// These are weights per weapon type index. OnEnable skips indices 0 and 1, so only types 2 to
	/// 7 are drawn, and types 6 and 7 at a weight of 10 are rarer than the others at 50.
	/// </summary>
	private int[]				weaponAmmoChances = {0, 0, 50, 50, 50, 50, 10, 10};
	/// <summary>
	/// This is the ammo granted per weapon type index, and PickUp uses it in place of the amount
	/// set at spawn.
	/// </summary>
	private int[]				weaponAmmoCounts = {0, 0, 5, 5, 5, 5, 1, 1};

	public PickupSpawnPoint SpawnPoint
	{
		get
		{
			return m_SpawnPoint;
		}
		set
		{
			m_SpawnPoint = value;
		}
	}

	void OnEnable()
	{
		m_WeaponTypeBag = new ShuffleBag();
		for ( int i = 2; i < 8; i++ )
		{
			m_WeaponTypeBag.Add( i, weaponAmmoChances[ i ] );
		}

		m_WeaponTypeBag.ShuffleList();
		m_WeaponType = ( WeaponTypes )m_WeaponTypeBag.Next();

		// This starts the timer that calls Reset after m_PickUpLingerTime seconds.
		StartCoroutine( TimeToLive( this, m_PickUpLingerTime ));
	}

	public override void TakeHit( GameObject owner, int damage, WeaponTypes weaponType )
	{
		enemy		_enemy = owner.GetComponentInChildren<enemy>();

		// Only hits whose owner has an enemy component of the Player unit type do damage, and all
		// other hits are ignored.
		if ( _enemy != null && _enemy.m_UnitType == Util.UnitType.Player )
		{
			health -= damage;

			if ( health <= 0 )
			{
				PickUp();
			}
		}
	}

	public virtual void Reset()
	{
		health = startHealth;
		gameObject.SetActiveRecursively( false );

		if ( m_SpawnPoint != null )
		{
			m_SpawnPoint.Used = false;
		}
		
		transform.position = Vector3.zero;
	}

	public virtual void SetUpgrade()
	{
		if ( m_IncreaseAmmo )
		{
			// Redeemer and EngineBlast ammo goes through the special-weapon call, and every other
			// type is passed by its index.
			if ( m_WeaponType == WeaponTypes.Redeemer || m_WeaponType == WeaponTypes.EngineBlast )
			{
				m_Manager.IncreaseSpecialWeaponAmmo(m_WeaponType, m_AmountOfAmmoToAdd);
			}
			else
			{
				m_Manager.IncreaseWeaponAmmo( ( int )m_WeaponType, m_AmountOfAmmoToAdd );
			}
		}
		else
		{
			StatsManager.Instance.IncreaseAmountOfMoneyFound( m_AmountOfCashToAdd );
		}
	}

	public virtual void PickUp()
	{
		// Then remove it
		gameObject.SetActiveRecursively(false);
		// The root is reactivated right after the whole hierarchy is hidden, so only its children
		// stay hidden until Reset deactivates it.
		gameObject.active = true;
		
		// If the player lacks this pickup's weapon and it is not the current one, the weapon is
		// unlocked and the reward becomes ammo even if it was spawned as cash.
		if ( m_Manager.CurrentWeapon.type != m_WeaponType )
		{
			for ( int i = 0; i < m_Manager.weapons.Length; i++ )
			{
				if ( m_Manager.weapons[ i ].type == m_WeaponType && !m_Manager.weapons[ i ].m_Available )
				{
					m_Manager.weapons[ i ].m_Available = true;
					m_IncreaseAmmo = true;
					break;
				}
			}
		}

		m_AmountOfAmmoToAdd = weaponAmmoCounts[ ( int )m_WeaponType ];

		if(StatsManager.Instance != null)
		{
			StatsManager.Instance.IncreaseNumOfPickups();
		}
		
		if ( !m_IncreaseAmmo )
		{
			// The "C0" format shows the amount as currency with no decimals.
			MessageManager.Instance().Message( "Announcements", I18n.GetI18nStringFromTag( "YOU_GRABBED" ) + " " + m_AmountOfCashToAdd.ToString( "C0" ) );
		}
		else
		{
			MessageManager.Instance().Message( "Announcements", "+" + m_AmountOfAmmoToAdd + " " + I18n.GetI18nStringFromTag( weaponAmmoStringTags[ ( int )m_WeaponType ] ) );
		}
		// SetUpgrade reads m_IncreaseAmmo and the amounts set above, and Reset then hides the
		// pickup and frees its spawn point.
		SetUpgrade();
		
		Reset();
		
		// Play the SFX if we have one
		if (sfxManager != null)
		{
			sfxManager.PlaySFX(sfxPickupIndex);
		}
	}

	public static IEnumerator TimeToLive( UpgradesPickup a_Object, float a_Duration )
	{
		yield return new WaitForSeconds ( a_Duration );
		a_Object.Reset();
	}
}
