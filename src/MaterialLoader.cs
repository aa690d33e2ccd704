/*
 * Swaps skin materials onto this object's renderer. The chosen skin index is kept in
 * SecurePlayerPrefs under a key picked by m_SkinCategory. Each MaterialData entry names a material
 * slot and one resource path per skin, and SetMaterial loads, copies and assigns the path at that
 * index for every entry. NextSkin and SelectSkin change the stored index and then call
 * SetMaterial, which first destroys the copies made last time. The first entry's path count sets
 * how many skins there are.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Renderer))]
public class MaterialLoader : MonoBehaviour
{
	public string 				m_URL;
	
    private string              m_PPrefsKey;
    public Util.SkinCategory    m_SkinCategory;

    public MaterialData[]		m_MaterialData;
    public MaterialData[]       m_AndroidMaterialDataOverride;
    private int                 m_PPrefsResult;

    private List<Material>      m_LoadedMaterials;

    private MaterialData[] MaterialDataInUse
    {
        get
        {
            // The Android override replaces the whole list only when it is non-empty and the Tegra
            // platform index is above 1.
            if (m_AndroidMaterialDataOverride != null && m_AndroidMaterialDataOverride.Length > 0 && Util.GetAndroidTegraPlatformIndex() > 1)
            {
                return m_AndroidMaterialDataOverride;
            }

            return m_MaterialData;
        }
    }

    void Awake()
    {
        // The key must be set before SetMaterial reads it; skin 0 is recorded as bought on every
        // Awake.
        m_PPrefsKey = Util.SkinsPlayerPrefs[(int)m_SkinCategory];

        // start with the basic skins and always have it
        SecurePlayerPrefs.SetInt(m_PPrefsKey + ".bought.0", 1);
    
        SetMaterial();
    }

    public void NextSkin()
    {
        // get increment the setting
        int current = SecurePlayerPrefs.GetInt(m_PPrefsKey, 0, true);
        current++;
        // Wraps to 0 past the last skin: with 3 paths and a stored 2, the increment gives 3, which
        // wraps to 0.
        if (current < 0 || MaterialDataInUse.Length <= 0 || current >= MaterialDataInUse[0].m_MaterialsToLoad.Length)
        {
            current = 0;
        }

        // skip until a purchased skin is found
        while (!Util.HasBoughtSkin(m_SkinCategory, (Util.SkinType)current))
        {
            // Keeps stepping, with the same wrap, until HasBoughtSkin accepts the index.
            current++;
            if (current < 0 ||
                MaterialDataInUse.Length <= 0 ||
                current >= MaterialDataInUse[0].m_MaterialsToLoad.Length)
            {
                current = 0;
            }
        }

        SecurePlayerPrefs.SetInt(m_PPrefsKey, current);

        // set the new material
        SetMaterial();
    }

    /// <summary>
    /// Ignores an index outside the first entry's path list or one whose path is empty; otherwise
    /// it stores the index and reapplies the materials.
    /// </summary>
    public void SelectSkin(int index)
    {
        // do nothing if set out of bounds
        if(index < 0 || 
            MaterialDataInUse.Length <= 0 ||
            index >= MaterialDataInUse[0].m_MaterialsToLoad.Length ||
            MaterialDataInUse[0].m_MaterialsToLoad[index] == string.Empty)
        {
            return;
        }

        // save the setting
        SecurePlayerPrefs.SetInt(m_PPrefsKey, index);

        // set the material
        SetMaterial();
    }

    public void SetMaterial()
    {
        if(m_LoadedMaterials == null)
        {
            m_LoadedMaterials = new List<Material>();
        }
        else
        {
            // clear out the old materials
            ClearMaterials();
        }

        // get the skin we're supposed to use
        m_PPrefsResult = SecurePlayerPrefs.GetInt(m_PPrefsKey, -1, true);

        // make sure not out of bounds
        if( m_PPrefsResult < 0 )
        {
            // A missing key (default -1) or a negative value falls back to skin 0, so the check
            // below always passes.
            m_PPrefsResult = 0;
        }

        if(m_PPrefsResult > -1)
        {
            for(int i = 0; i < MaterialDataInUse.Length; i++)
            {
                // load the resource
				Material newMaterial = (Material) jalvibexAssetBundleResources.Load(m_URL + MaterialDataInUse[i].m_MaterialsToLoad[m_PPrefsResult], typeof(Material));
                
                if(newMaterial != null)
                {
                    // Each assigned material is a copy, and ClearMaterials later destroys it.
                    newMaterial = (Material)GameObject.Instantiate(newMaterial);
                }
                
                if (newMaterial == null)
                {
                    Debug.LogWarning("FILE NOT FOUND: [" + m_URL + MaterialDataInUse[i].m_MaterialsToLoad[m_PPrefsResult] + "].");
                }

                // set it on the renderer
                Material[] materials = renderer.sharedMaterials;
                // A material that was not found still clears its slot and adds null to the list.
                materials[MaterialDataInUse[i].m_MaterialIndex] = newMaterial;
                renderer.sharedMaterials = materials;

                m_LoadedMaterials.Add(newMaterial);
            }
        }
    }
    
    /// <summary>
    /// Nulls every slot listed in MaterialDataInUse, then destroys each copy that SetMaterial
    /// recorded.
    /// </summary>
    public void ClearMaterials()
    {
    	// clear out the materials we changed now so we dont leak memory
        for(int i = 0; i < MaterialDataInUse.Length; i++)
        {
            Material[] materials = renderer.sharedMaterials;
            materials[MaterialDataInUse[i].m_MaterialIndex] = null;
            renderer.sharedMaterials = materials;
        }

        for(int i = 0; i < m_LoadedMaterials.Count; i++)
        {
            UnityEngine.Object.Destroy(m_LoadedMaterials[i]);
        }

        m_LoadedMaterials.Clear();
    }

    /// <summary>
    /// Counts the skins whose ".bought.N" flag is non-zero, for N across the first entry's paths,
    /// and returns 0 when there are no entries.
    /// </summary>
    public int NumberSkinsAvailable()
    {
        int count = 0;

        if (MaterialDataInUse.Length > 0)
        {
            for (int i = 0; i < MaterialDataInUse[0].m_MaterialsToLoad.Length; i++)
            {
                if (SecurePlayerPrefs.GetInt(m_PPrefsKey + ".bought." + i, 0, true) != 0)
                {
                    count++;
                }
            }
        }

        return count;
    }
}
