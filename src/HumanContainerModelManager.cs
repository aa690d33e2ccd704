/*
 * Instantiates one human model from the Resources folder, parents it under m_ParentTransform and
 * points the enemy script's deathFX at the matching explosion manager. Awake calls CreateHuman,
 * and m_HasInstantiated makes any later public call do nothing. The cheerleader check wins over
 * the bikini one. Only the hazmat fallback looks at m_ShouldUseHighRes to choose between the high
 * and low prefabs.
 */
using UnityEngine;

public class HumanContainerModelManager : MonoBehaviour
{
    private const string RESOURCES_DIRECTORY = "HumanPrefabs/";
    
    private const string HAZMAT_LOW_FILE = "BiohazardHuman-LOW_prefab";
    private const string HAZMAT_HIGH_FILE = "BiohazardHuman_prefab";
    private const string CHEERLEADER_FILE = "human_cheerleader_prefab";
    private const string BIKINI_FILE = "human_swimsuit_prefab";
    
    public enemy m_HumanScript;
    
    public scrParticleEffectManager m_HazmatExplodeManager;
    public scrParticleEffectManager m_CheerleaderExplodeManager;
    public scrParticleEffectManager m_BikiniExplodeManager;
    public Transform m_ParentTransform;
    
    /// <summary>
    /// Public, so a serialized value of true is already in place when Awake runs and suppresses
    /// spawning entirely.
    /// </summary>
    public bool m_HasInstantiated = false;
    public GameObject m_HumanInstance;
    public bool m_ShouldUseHighRes = false;
    
    private bool SpawnCheerleader
    {
        get
        {
            return (GameManager.Instance.IsUsingCheerleader);
        }
    }
    
    private bool SpawnBikiniGirl
    {
        get
        {
            return (GameManager.Instance.IsUsingBikiniGirl);
        }
    }
    
    public bool UseHighRes
    {
        get
        {
            return (m_ShouldUseHighRes);
        }
    }
    
    private void Awake()
    {
        CreateHuman();
    }

    public void CreateHuman()
    {
        if (!m_HasInstantiated)
        {
            // The flag is set before any loading, so if the load or instantiate throws, later
            // calls will not retry.
            m_HasInstantiated = true;
            
            if (SpawnCheerleader)
            {
                CreateHuman(CHEERLEADER_FILE);
                SetParticleEffectManager(m_CheerleaderExplodeManager);
            }
            else if (SpawnBikiniGirl)
            {
                CreateHuman(BIKINI_FILE);
                SetParticleEffectManager(m_BikiniExplodeManager);
            }
            else
            {
                SetParticleEffectManager(m_HazmatExplodeManager);
                
                if (UseHighRes)
                {
                    CreateHuman(HAZMAT_HIGH_FILE);
                }
                else
                {
                    CreateHuman(HAZMAT_LOW_FILE);
                }
            }
        }
    }
    
    private void CreateHuman(string resourceName)
    {
        // The path is RESOURCES_DIRECTORY plus the file name, e.g.
        // "HumanPrefabs/human_swimsuit_prefab" for the bikini case.
        m_HumanInstance = (GameObject) Object.Instantiate(Resources.Load(RESOURCES_DIRECTORY + resourceName, typeof(GameObject)));
        m_HumanInstance.transform.parent = m_ParentTransform;
    }
    
    private void SetParticleEffectManager(scrParticleEffectManager manager)
    {
        m_HumanScript.deathFX = manager;
    }
}
