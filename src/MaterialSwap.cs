using UnityEngine;

/// <summary>
/// This class contains the data used to swap materials. This class should be refactored out of Destructible Material as well as 
/// WaypointAnimationManager
/// </summary>
[System.Serializable]
public class MaterialSwap
{
    public GameObject meshObj; // which game object to modify
    public int materialIndex; // which material are we going to swap?
    public Material materialSwap; // the material to put in place

    public void Swap()
    {
        if (meshObj != null && meshObj.renderer != null && meshObj.renderer.materials != null)
        {
            // Renderer.materials returns a copy, so the array has to be assigned back for the swap
            // to take effect.
            Material[] mats = meshObj.renderer.materials;

            // An index past the last material is ignored without an error; a negative index would
            // throw.
            if (materialIndex < mats.Length)
            {
                mats[materialIndex] = materialSwap;
                meshObj.renderer.materials = mats;
            }
        }
    }
}
