/*
 * Keeps a fixed pool of scrParticleEffect instances cloned from one prefab and hands them out in
 * turn. Start picks the pool size and registers with FrameStaggerManager to get a frame slot, and
 * Update builds the pool on the frame whose counter equals that slot. Init creates the pool,
 * DeactivateAll resets and hides every entry, and after that GetFreeEffect returns entries round
 * robin.
 */
using UnityEngine;

public class scrParticleEffectManager : MonoBehaviour 
{
    /// <summary>
    /// Built by Init when buildPool is true; otherwise it must already hold the effects, because
    /// DeactivateAll and GetFreeEffect read it directly.
    /// </summary>
    public scrParticleEffect[] particlePool;
    public scrParticleEffect particle;
    public int poolSize;
    /// <summary>
    /// Index of the next effect that GetFreeEffect returns.
    /// </summary>
    protected int idx;

    /// <summary>
    /// When true, the last pool slot takes the particle object itself instead of a new clone.
    /// </summary>
    public bool m_IsPrefabInScene = false;

    // Pool size used on low-end Android/Tegra devices; -1 keeps the normal pool size.
    public int crapDevicePoolSize = -1;
    public bool buildPool = true;

    protected bool init = true;

    private int m_StaggerFrame = 0;
    private int m_CurrentFrame = 0;
    private bool bRegistered = false;

    void Start()
    {
        if (Util.GetAndroidTegraPlatformIndex() < 3 && crapDevicePoolSize > -1)
        {
            // Low-end devices use a smaller pool, because instantiating new particles is expensive.
            poolSize = crapDevicePoolSize;
        }

	    if (FrameStaggerManager.m_Manager != null)
	    {
            if (!FrameStaggerManager.m_Manager.ContainsClass(typeof(scrParticleEffectManager)))
		    {
                FrameStaggerManager.m_Manager.RegisterClass(typeof(scrParticleEffectManager), 0, 3, 1);
		    }
            m_StaggerFrame = FrameStaggerManager.m_Manager.GetStaggeredIndex(typeof(scrParticleEffectManager));
            bRegistered = true;
	    }
    }
	
    // Update is called once per frame
    void Update()
    {
        // Registers here if FrameStaggerManager did not exist yet when Start ran.
        if (!bRegistered && FrameStaggerManager.m_Manager != null)
	    {
            if (!FrameStaggerManager.m_Manager.ContainsClass(typeof(scrParticleEffectManager)))
		    {
                FrameStaggerManager.m_Manager.RegisterClass(typeof(scrParticleEffectManager), 0, 3, 1);
		    }
            m_StaggerFrame = FrameStaggerManager.m_Manager.GetStaggeredIndex(typeof(scrParticleEffectManager));
            bRegistered = true;
	    }

	    if (init)
	    {
            // m_CurrentFrame counts from 0 to 3 and wraps, so with a slot of 2 the pool is built
            // on the third Update; init is then cleared and this block stops running.
            if (m_CurrentFrame == m_StaggerFrame)
		    {
                Init();
                init = false;
		    }
            m_CurrentFrame++;
            if (m_CurrentFrame > 3)
		    {
                m_CurrentFrame = 0;
		    }
	    }
    }

    public void Init()
    {
		int i;
        if (buildPool == true)
        {
            // The pool is rebuilt from scratch: existing entries are destroyed first, then
            // poolSize - 1 clones are made and the last slot is filled separately, so a poolSize
            // of 1 makes no clones in the loop.
            if (poolSize > 0)
            {
                if (particlePool != null)
                {
                    foreach (scrParticleEffect pe in particlePool)
                    {
                        Destroy(pe.gameObject);
                    }
                }
                particlePool = new scrParticleEffect[poolSize];
                for (i = 0; i < poolSize - 1; i++)
                {
                    particlePool[i] = Instantiate(particle) as scrParticleEffect;
                    particlePool[i].transform.parent = transform;
                    particlePool[i].transform.localPosition = Vector3.zero;
                }
                if (m_IsPrefabInScene)
                {
                    particlePool[poolSize - 1] = particle.GetComponent<scrParticleEffect>();
                    particlePool[poolSize - 1].transform.parent = transform;
                    particlePool[poolSize - 1].transform.localPosition = Vector3.zero;
                    particlePool[poolSize - 1].gameObject.SetActiveRecursively(true);
                }
                else
                {
                    particlePool[poolSize - 1] = Instantiate(particle) as scrParticleEffect;
                    particlePool[poolSize - 1].transform.parent = transform;
                    particlePool[poolSize - 1].transform.localPosition = Vector3.zero;
                    particlePool[poolSize - 1].gameObject.SetActiveRecursively(true);
                }
            }
        }
        DeactivateAll();
    }

    public void DeactivateAll()
    {
        foreach (scrParticleEffect impact in particlePool)
        {
            impact.Init();
            impact.gameObject.SetActiveRecursively(false);
        }
        idx = 0;
    }

    /// <summary>
    /// Returns the next pool entry, reset and activated, and advances idx with wraparound: with
    /// three entries, successive calls return slots 0, 1, 2, 0. An entry that is still playing is
    /// reset and reused. Returns null only when the pool is empty.
    /// </summary>
    public scrParticleEffect GetFreeEffect()
    {
        if (particlePool.Length > 0)
        {
            scrParticleEffect impact = particlePool[idx];
            impact.Init();
            impact.gameObject.SetActiveRecursively(true);
            idx++;
            if (idx >= particlePool.Length)
            {
                idx = 0;
            }
            return impact;
        }
        return null;
    }
}
