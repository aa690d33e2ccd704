/*
 * Turns off the PostEffectsBase component on this object whenever it is enabled on a device whose
 * Tegra platform index is below 3.
 */
using UnityEngine;

public class scrPostEffectsRemover : MonoBehaviour
{
    private void OnEnable()
    {
        if (Util.GetAndroidTegraPlatformIndex() < 3)
        {
            PostEffectsBase pe = (PostEffectsBase)GetComponent(typeof(PostEffectsBase));
            pe.enabled = false;
        }
    }
}
