/*
 * Drives several MaterialLoaders together: IncrementMaterial advances the first loader's skin and
 * reapplies the others, and SetMaterial selects setIndex on all of them.
 */
using UnityEngine;

public class MaterialLoaderSetter : MonoBehaviour
{
    public MaterialLoader[] objectsToSet;
    public int setIndex;

    void IncrementMaterial()
    {
        int i = 0;
        foreach (MaterialLoader go in objectsToSet)
        {
            if (i == 0)
            {
                go.NextSkin();
            }
            else
            {
                go.SetMaterial();
            }
            i++;
        }
    }

    void SetMaterial()
    {
        foreach (MaterialLoader go in objectsToSet)
        {
            go.SelectSkin(setIndex);
        }
    }
}
