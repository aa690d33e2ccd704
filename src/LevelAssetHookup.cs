using UnityEngine;

/// <summary>
/// we need to hook up the unit spawn pool prefab created in Editor.
/// find its position in Awake, then assign at Start(), because we need to set some levelmanager variables(spawnpools)
/// that are not set until LevelManager Awake() is called.
/// </summary>

public class LevelAssetHookup : MonoBehaviour
{
    public static LevelAssetHookup m_AssetHookupScript = null;
    public PathManagerComponent m_GroundPathManager = null;
    public PathManagerComponent m_RoofPathManager = null;
    public GameObject m_Dropship = null;
    public KillsText m_KillsText = null;
    public SniperManager m_sniperManager = null;

    private GameObject m_unitPrefabGO = null;
    private Transform m_unitSpawnPoolManagerXform = null;
    private Transform m_GOPoolsXform = null;
    private GameObject m_GOPoolsGO = null;
    public GameObjectPoolPrefabHookup[] m_GameObjectPoolPrefabs;

    private string m_UnitPrefabsName = "PersistentUnitPrefabs";
    private string m_UnitSpawnPoolName = "UnitSpawnPoolManager";
    private string m_GameObjectPoolName = "WeaponObjectsEnemy";

    /// <summary>
    /// Use Awake() to find the GameObject with the UnitSpawnPoolManagerScript already attached.
    /// Cannot use Start() because LevelManager has not yet been called, and so m_UnitSpawnPools has not been constructed 
    /// so we cant add to it.
    /// </summary>

    private void Awake()
    {
        //create a reference to this script
        Debug.Log("LevelAssetHookup Awake called: finding prefabs to assign later");
        // Only the first instance to wake claims the static reference; a later duplicate keeps
        // running but is never reachable through it.
        if (m_AssetHookupScript == null)
        {
            m_AssetHookupScript = this;
        }

        //get a reference to all the persistent unit prefabs
        m_unitPrefabGO = GameObject.Find(m_UnitPrefabsName);		
        if (m_unitPrefabGO == null)
        {
            Debug.LogError("LevelAssetHookup: cannot find unitprefabs persitent GO named " + m_UnitPrefabsName);
            // Without the root nothing below can be found, so the pool prefabs stay unassigned and
            // Start skips the dropship and sniper wiring too.
            return;
        }
        else
        {
            //find the unitSpawnpools, which is already attached to one of the persistent unit prefabs
            m_unitSpawnPoolManagerXform = m_unitPrefabGO.transform.FindChild(m_UnitSpawnPoolName);
            if (m_unitSpawnPoolManagerXform == null)
            {
                Debug.LogError("LevelAssetHookup: could not find UnitSpawnPoolManager named " + m_UnitSpawnPoolName);
            }

            m_GOPoolsXform = m_unitPrefabGO.transform.FindChild(m_GameObjectPoolName);
            if (m_GOPoolsXform == null)
            {
                Debug.LogError("LevelAssetHookup: could not find GameObjectPoolManager named " + m_GameObjectPoolName);
            }

            Transform prefabRoot = null;
            
            // Each entry is matched by child name under the persistent root; entries with an empty
            // or unknown name are logged and skipped, so other pools still get their prefab.
            for (int prefabIndex = 0; prefabIndex < m_GameObjectPoolPrefabs.Length; prefabIndex++)
            {
                GameObjectPoolPrefabHookup prefab = m_GameObjectPoolPrefabs[prefabIndex];

                if (prefab.nameOfPrefab == null || prefab.nameOfPrefab == string.Empty)
                {
                    Debug.LogError("LevelAssetHookup: GameObjectPoolPrefab entry " + prefabIndex + " had an empty name, so cant get the prefab for this pool");
                    continue;
                }

                //find the child prefab for this pool in the persistent unit prefabs
                prefabRoot = m_unitPrefabGO.transform.FindChild(prefab.nameOfPrefab);
                if (prefabRoot == null)
                {
                    Debug.LogError("LevelAssetHookup: cannot find " + prefab.nameOfPrefab + " child in prefab root " + m_UnitPrefabsName);
                    continue;
                }

                //we found a child prefab, now affix it to the relevant poolManager
                prefab.poolManager.m_Prefab = prefabRoot.gameObject;
                
            }//foreach prefab to hook up

        }//else we found the unitprefabs persitent GO
    }////////////////////////////////////
    /// <summary>
    /// hook up the unit spawnpools we found and serialized to the appropriate list, that LevelManager contains now
    /// </summary>

	void Start() 
    {
        Debug.Log("LevelAssetHookup: start() called. hooking up assets");
        //unitspawnpools...loop thru each not just the first, because there may be more than one on the prefab
        if (m_unitSpawnPoolManagerXform)
		{
			// LevelManager sets its static reference and builds its lists in its own Awake, so by
			// Start it should exist; if not, these pools are never registered.
			if (LevelManager.m_LevelManager == null) {
				Debug.LogError ("LevelAssetHookup cannot work as the levelManager has not had its static reference set yet.");
			}
			else
			{
				// GetComponents covers every UnitSpawnPoolManager on this one transform, since
				// several can sit on the same object.
				UnitSpawnPoolManager[] UnitSpawnPoolManagers = m_unitSpawnPoolManagerXform.GetComponents<UnitSpawnPoolManager>();
				for (int i = 0; i < UnitSpawnPoolManagers.Length; i++)
				{
					LevelManager.m_LevelManager.m_SpawnPools.Add(UnitSpawnPoolManagers[i]);
				}
			}
        }

		//objectpools...loop thru all the children on the prefab too, because they are all grouped together
		if (m_GOPoolsXform)
		{
			if (LevelManager.m_LevelManager == null) {
				Debug.LogError ("LevelAssetHookup cannot work as the levelManager has not had its static reference set yet.");
			}
			else
			{
				// Object pools are grouped as children of one parent, so this searches the
				// children as well.
				GameObjectPoolManager[] GOPoolManagers = m_GOPoolsXform.GetComponentsInChildren<GameObjectPoolManager>();
				for (int i = 0; i < GOPoolManagers.Length; i++)
				{
					LevelManager.m_LevelManager.m_GOPools.Add(GOPoolManagers[i]);                
				}
			}
		}

		if (m_unitPrefabGO != null) //the prefab with the hookup pools on them
		{
			//set up dropship variables
			if(m_Dropship == null){
				Debug.LogError("LevelAssetHookup: has no dropship");
			}
			else
			{
				// Passing true includes inactive units, so pooled units that are switched off
				// still get the dropship.
				ai_BehaviourCollection[] behColArray = m_unitPrefabGO.GetComponentsInChildren<ai_BehaviourCollection>(true);
				foreach(ai_BehaviourCollection behCol in behColArray)
				{
					behCol.m_Dropship = m_Dropship;
				}
			}

			//set up sniper manager var
			if(m_sniperManager == null)
			{
				Debug.LogError("LevelAssetHookup: has no snipermanager");
			}
			else
			{
				ai_Alien_Sniper[] sniperArray =  m_unitPrefabGO.GetComponentsInChildren<ai_Alien_Sniper>(true);
				foreach(ai_Alien_Sniper sniper in sniperArray)
				{
					sniper.m_SniperManager = m_sniperManager;
				}
			}
		}     

	}///////////////////////////////////

    private void Update () 
    {

    }///////////////////////////
}
