/*
 * Keeps a fixed pool of pickups that are created and hidden in Start, and activates one hidden
 * pickup each time the spawning delay has passed. Spawn points come from a shuffle bag of indices.
 * A point without a radius holds at most one pickup, tracked by its Used flag. A point with a
 * radius can hold several, scattered near it. Each spawned pickup is set to give cash from a
 * weighted bag or ammo for its weapon type. It is parented to its spawn point, so the point it
 * leaves can be freed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupManager : MonoBehaviour
{
	public InGameSupervisor				m_InGameSupervisor;
	public scrWeaponManager				m_WeaponManager;
	public UpgradesPickup				m_PickupPrefab;

	/// <summary>
	/// Start fills the spawn point bag with indices into this list, so its order decides which
	/// index means which point.
	/// </summary>
	public List<PickupSpawnPoint>		m_SpawnPoints = new List<PickupSpawnPoint>();
	public List<UpgradesPickup>			m_ListPickups = new List<UpgradesPickup>();
	
	/// <summary>
	/// This sets the pool size: no pickups are created after Start, so at most this many are active
	/// at once.
	/// </summary>
	public int							m_MaxNumPickups	= 15;
	public float						m_SpawningDelay;

	[HideInInspector]
	public int[]						m_AmountOfAmmoPerWeapon = new int[8];

	[HideInInspector]
	public int[]						m_CashValues = new int[5];
	[HideInInspector]
	public int[]						m_CashChances = new int[5];

	[HideInInspector]
	public int							m_CashOrAmmoChance = 50;

	/// <summary>
	/// This holds the time of the last spawn, or of Start, and the spawning delay is measured from
	/// it.
	/// </summary>
	float								m_StartTime;
	ShuffleBag							m_SpawnPointShuffleBag;
	ShuffleBag							m_CashShuffleBag;
	ShuffleBag							m_CashOrAmmoBag;

	// Use this for initialization
	void Start()
	{
		m_StartTime = Time.time;

		m_SpawnPointShuffleBag = new ShuffleBag();
		m_CashShuffleBag = new ShuffleBag();
		m_CashOrAmmoBag = new ShuffleBag();

		for ( int i = 0; i < m_SpawnPoints.Count; i++ )
		{
			m_SpawnPointShuffleBag.Add( i );
		}

		// Initialise the cash shuffle bag
		for ( int i = 0; i < m_CashValues.Length; i++ )
		{
			m_CashShuffleBag.Add( m_CashValues[ i ], m_CashChances[ i ] );
		}

		// In this bag 0 means cash and 1 means ammo, and the two weights always sum to 100.
		m_CashOrAmmoBag.Add( 0, m_CashOrAmmoChance );
		m_CashOrAmmoBag.Add( 1, 100 - m_CashOrAmmoChance );

		for ( int i = 0; i < m_MaxNumPickups; i++ )
		{
			m_ListPickups.Add( Instantiate( m_PickupPrefab ) as UpgradesPickup );
			m_ListPickups[ i ].transform.parent = transform;
			m_ListPickups[ i ].m_Manager = m_WeaponManager;
			m_ListPickups[ i ].m_Supervisor = m_InGameSupervisor;
			m_ListPickups[ i ].gameObject.SetActiveRecursively( false );
		}
	}
	
	// Update is called once per frame
	void Update()
	{

		if (Time.time - m_StartTime > m_SpawningDelay)
		{
			int	index = m_SpawnPointShuffleBag.Next();

			// The cash-or-ammo choice is drawn once per frame and applies to whichever pickup
			// spawns this frame.
			int cashOrAmmo = m_CashOrAmmoBag.Next();
			// Each pass either spawns into the first hidden pickup and breaks, or moves on to
			// another spawn point when the current one cannot take a pickup.
			for ( int i = 0; i < m_ListPickups.Count; i++ )
			{
				if ( !m_SpawnPoints[ index ].Used || m_SpawnPoints[ index ].m_EnableSpawningRadius )
				{
					if ( !m_ListPickups[ i ].gameObject.active )
					{
						// Start the delay off for the next spawn
						m_StartTime = Time.time;

						// Test for available spawning radius
						if ( m_SpawnPoints[ index ].m_EnableSpawningRadius )
						{
							Vector3		position = m_SpawnPoints[ index ].transform.position;
							float		radius = m_SpawnPoints[ index ].m_SpawningRadius;
							// The pickup lands between the point's position and up to radius
							// further along x and z, and keeps the point's height.
							m_ListPickups[ i ].transform.position = new Vector3( Random.Range( position.x, position.x + radius ), position.y, Random.Range( position.z, position.z + radius ) );
						}
						else
						{
							m_SpawnPoints[ index ].Used = true;
							m_ListPickups[ i ].transform.position = m_SpawnPoints[ index ].transform.position;
						}

						// The pickup is still parented to the spawn point it used before. That
						// point is freed here unless it is the same point being reused.
						PickupSpawnPoint	_parent = m_ListPickups[ i ].transform.parent.GetComponent<PickupSpawnPoint>();
						if ( _parent != null && _parent != m_SpawnPoints[ index ] )
						{
							_parent.Used = false;
						}

						// Randomly decide whether the pickup gives cash or ammo
						if ( cashOrAmmo == 0 && !m_CashShuffleBag.IsEmpty() )
						{
							m_ListPickups[ i ].m_IncreaseAmmo = false;
							m_ListPickups[ i ].m_AmountOfCashToAdd = m_CashShuffleBag.Remove();
						}
						else
						{
							m_ListPickups[ i ].m_IncreaseAmmo = true;
						}

						// Set the spawn point as the parent for the pickup
						m_ListPickups[ i ].transform.parent = m_SpawnPoints[ index ].transform;
						m_ListPickups[ i ].SpawnPoint = m_SpawnPoints[ index ];
						m_ListPickups[ i ].gameObject.SetActiveRecursively( true );
						// This must follow the activation above, because enabling the pickup runs
						// its OnEnable, which picks m_WeaponType.
						m_ListPickups[ i ].m_AmountOfAmmoToAdd = m_AmountOfAmmoPerWeapon[ ( int )m_ListPickups[ i ].m_WeaponType ];
						break;
					}
				}

				// A used point or one without a radius is replaced by a new draw, while a free
				// radius point keeps its index for the next pass.
				if ( m_SpawnPoints[ index ].Used || !m_SpawnPoints[ index ].m_EnableSpawningRadius )
				{
					index = m_SpawnPointShuffleBag.Next();
				}
			}
		}
	}
}
