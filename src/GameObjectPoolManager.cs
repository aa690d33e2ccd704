using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps a fixed ring of pre-made objects that are switched on and off instead of instantiated and
/// destroyed. An object counts as free exactly when it is inactive.
/// </summary>
public class GameObjectPoolManager : MonoBehaviour
{
    // Array containing all objects in this pool
    public GameObject[]     m_Pool;
    
    // prefab to clone from to build the pool if we dont already have one
    public GameObject       m_Prefab = null;
    
    public string m_prefabName = string.Empty;
    public int  m_PoolSize = 0;				// Size of pool
    
    // parent transform to ensure all object get the same parent
    public Transform        m_ParentTransform;
    
    // index into pool of next availale object
    // using a linear search-as-required pattern
    protected int           m_FreeObjectIndex;
    
    // flag to determine if pool has been populated or not
    protected bool          m_PopulatedSpawnPool = false;
    
    // if true then the m_Prefab object lives in the scene
    // from the offset we need to ensure the pool has count+1 size
    // so we can use the m_Prefab in the scene as the last instance in the pools
    public bool             m_IsPrefabInScene = false;

    /// <summary>
    /// Counts objects handed out and freed. It is not recomputed from the pool's active flags.
    /// </summary>
    public int              numFreeObjects;
    
    // may as well override object pool size for crap devices
    public int              m_CrapDevicePoolSize = -1;

    // if false we wont create a pool up front
    public bool m_BuildPool = true;

    // if the object prefab needs an Awake() or Start() call before
    // cloning then we may want to delay the createion of the pool until after those calls
    // by default we'll do it in Awake()
    public bool m_InitialiseInAwake = true;

    // # frames of delay to use when parenting an instantiated pool object to this pool parent
    public int m_NumFrameDelayTransform = 1;

    /// <summary>
    /// An empty name skips the lookup, so the pool stays unbuilt until m_Prefab is assigned.
    /// </summary>
    private void FindPrefab()
    {
        if (m_prefabName == string.Empty)
            return;

        m_Prefab = GameObject.Find(m_prefabName);
    }
    private void Awake()
    {
        if (m_InitialiseInAwake)
            Initialise();
    }

    private void Start()
    {
        if (m_InitialiseInAwake == false)
            Initialise();
    }

    private void Initialise()
    {
        // if we're a crap device the overide the pool size
        if (Util.GetAndroidTegraPlatformIndex() < 2 &&  m_CrapDevicePoolSize > -1)
        {
            m_PoolSize = m_CrapDevicePoolSize;
        }

        if (m_BuildPool)
        {
            if (m_Prefab != null)
            {
                PopulateSpawnPool();
            }
            else
            {
                FindPrefab();
                if (m_Prefab != null)
                {
                    PopulateSpawnPool();
                }
            }
        }
    }

    void Update()
    {
        // if the prefab wasnt found at Initialise() time
        // try to find it every frame.. yes its expensive
        // but only for one frame
        if (m_BuildPool && m_Prefab == null)
        {
            FindPrefab();
            if (m_Prefab != null)
            {
                PopulateSpawnPool();
            }
        }
    }

    public void DePopulateSpawnPool()
    {
        // The last slot is destroyed only if it was cloned. A scene prefab placed there is just
        // switched off, so the scene object survives.
        if (m_PopulatedSpawnPool && m_Pool.Length > 0)
        {
            //	destroy each object in the pool - except the last one if that is 
            //	an m_Prefab instance in the scene.
            for (int i = 0; i < m_Pool.Length - 1 ; ++i)
            {
                m_Pool[i].SetActiveRecursively(false);
                Destroy(m_Pool[i]);
            }
            //	Make sure the reference pool in the m_Prefab is shut off
            //	in case it is the pool in the game.
            m_Pool[m_Pool.Length - 1].SetActiveRecursively(false);

            //	Destroy the last instance only if there isnt an instance of the prefab
            //	in the scene!
            if (!m_IsPrefabInScene)
            {
                Destroy(m_Pool[m_Pool.Length -1]);
            }
        
            //	Get rid of the pool
            m_Pool = null;
            //	Reset our state to an empty pool with no populated data.
            m_FreeObjectIndex = 0;
            numFreeObjects = 0;
            m_PopulatedSpawnPool = false;
        }
    }

    protected virtual void AboutToPopulateSpawnPool() { }

    /// <summary>
    /// Does nothing if the pool is already built or the size is 0 or less, so calling it again is
    /// harmless.
    /// </summary>
    public void PopulateSpawnPool()
    {
        if (!m_PopulatedSpawnPool)
        {
            if (m_PoolSize > 0)
            {
                AboutToPopulateSpawnPool();
                
                //check to see if a parent transform has been defined
                if (m_ParentTransform == null)
                {
                    // assume this manager is to be the container for the pool
                    m_ParentTransform = transform;
                }

                //	Create the pool of objects
                m_Pool = new GameObject[m_PoolSize];
            
                //	If the prefab is in the scene already, and we're asking for a pool that
                //	can hold the scene prefab object, then there must be m_PoolSize - 1
                //	pool objects instantiated using the prefab.
                for (int i = 0; i < m_PoolSize - 1; ++i)
                {
                    m_Pool[i] = (GameObject)GameObject.Instantiate(m_Prefab);
                    this.StartCoroutine(SetParentTransformDelayed(m_NumFrameDelayTransform, m_Pool[i].transform, m_ParentTransform));
                    // Deactivation waits two frames, so each clone is active during its first
                    // frames before being marked free.
                    this.StartCoroutine(SetGameObjectActiveDelayed(2, m_Pool[i], false));
                }
            
                //	Check if the parent object was the last in the array or not.
                //	If it was, the parent can stay unchanged, but if not the parent must
                //	also be placed in this pools' array.
                if (m_IsPrefabInScene)
                {
                    m_Pool[m_PoolSize-1] = m_Prefab;
                    this.StartCoroutine(SetParentTransformDelayed(m_NumFrameDelayTransform, m_Pool[m_PoolSize-1].transform, m_ParentTransform));
                    // the last member of the pool, which is in the scene, turn it off
                    this.StartCoroutine(SetGameObjectActiveDelayed(3, m_Pool[m_PoolSize-1], false));
                }
                else
                {
                    m_Pool[m_PoolSize-1] = (GameObject)GameObject.Instantiate(m_Prefab);
                    this.StartCoroutine(SetParentTransformDelayed(m_NumFrameDelayTransform, m_Pool[m_PoolSize-1].transform, m_ParentTransform));
                    this.StartCoroutine(SetGameObjectActiveDelayed(2, m_Pool[m_PoolSize-1], false));
                }

                //	Make sure we start at the first object in the pool as the 
                //	first free object.
                m_FreeObjectIndex = 0;
                numFreeObjects = m_PoolSize;
        
                m_PopulatedSpawnPool = true;
            }
        }
    }

    /// <summary>
    /// Waits numFrames frames, then reparents. The parenting is skipped if either transform was
    /// destroyed in the meantime.
    /// </summary>
    IEnumerator SetParentTransformDelayed(int numFrames, Transform child, Transform parent)
    {
        for (int i = 0; i < numFrames; ++i)
        {
            yield return null;
        }
        if (child != null && parent != null)
            child.parent = parent;
    }

    IEnumerator SetGameObjectActiveDelayed(int numFrames, GameObject go, bool active)
    {
        for (int i = 0; i < numFrames; ++i)
        {
            yield return null;
        }
        if (go != null)
            go.SetActiveRecursively(active);
    }

    /// <summary>
    /// Marks every object free at once and restarts the search from slot 0.
    /// </summary>
    public void DeactivateAll()
    {
        foreach (GameObject g in m_Pool)
		{
			g.gameObject.SetActiveRecursively(false);
		}		
		numFreeObjects = m_PoolSize;	
        m_FreeObjectIndex = 0;
    }

    public GameObject GetFreeGameObject()
    {
        return GetFreeGameObject(false);
    }

    /// <summary>
    /// With mustReturn true, the object at the search index is returned even if it is already
    /// active, so a live object can be reused. With false, a busy slot starts a search of the ring
    /// for an inactive one.
    /// </summary>
    public GameObject GetFreeGameObject(bool mustReturn)
    {
        int index = m_FreeObjectIndex;
        if (m_Prefab == null || m_Pool == null)
        {
            Debug.LogError("asking for a game object & havent found our prefab yet", gameObject);
        }

        //	If we will accept a pool object that is currently active, then just return
        //	the next object.
        if (!mustReturn && m_Pool[index].active == true)
        {
            //	We do not just pass back the next free object, we check that the object we're about to return
            //	isn't currently marked as active. We just search linealy starting from the next object for one that isnt
            //	currently in use.
            for(int i = 1; i < m_Pool.Length; ++i) {
				int newVal =(m_FreeObjectIndex + i) % m_Pool.Length;
                if(m_Pool[newVal].active == false) {
					index = newVal;
					break;
				}
			}
			
			//	If we didnt find a free object just return, dont change the array index.
			if(index == m_FreeObjectIndex) {
				return null;
			}
        }

        //	increment the next free index, holding it in [0..size)
        m_FreeObjectIndex = (index + 1) % m_Pool.Length;

        GameObject ret = m_Pool[index];
        if (ret != null)
        {
            ret.SetActiveRecursively(true);

            // Pooled enemies are marked alive and put back on the radar each time they are handed
            // out.
            enemy tempEnemy = ret.GetComponentInChildren<enemy>();
            if (tempEnemy != null)
            {
                tempEnemy.m_ImAlive = true;
                tempEnemy.RegisterOnRadar();
            }
        }

        --numFreeObjects;
        return ret;
    }

    /// <summary>
    /// Makes an object free again by deactivating it. The search index is not moved, because the
    /// next search finds the inactive slot anyway.
    /// </summary>
    public void FreeObject(GameObject oldObj)
    {
        numFreeObjects++;
        oldObj.gameObject.SetActiveRecursively(false);
    }
}


[System.Serializable]
public class GameObjectPoolPrefabHookup
{
    public GameObjectPoolManager poolManager;
    public string nameOfPrefab;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
