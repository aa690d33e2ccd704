using UnityEngine;

[System.Serializable]
public class DestructibleStage
{
    /// <summary>
    /// Hit points are reduced by this amount to move into the next stage.
    /// </summary>
    public float damageThreshold; // amount to subtract from item hitpoint to go into the next stage

    public int hitSfx = -1; // index of the sound to play when taking a hit

    public int deathSfx = -1; // index of the sound to play when removing this stage or embracing the patron saint of death

    public scrAudioMute soundFx;

    public scrParticleEffectManager hitFX; // particle effect manager (when getting hit)

    public scrParticleEffectManager deathFX; // particle effect manager (when destroyed)

    public MaterialSwap[] materialSwaps; // materials to swap on the current target

    public Animation transition = null; // transition to play when embracing the patron saint of death

    public GameObject[] lodHide; // things to hide when embracing the patron saint of death

    public GameObject[] lodShow; // things to show when embracing the patron saint of death

    public bool explodable; // can i be destroyed?

    public float blastRadius = 3.0f; // blast radius to use when exedee'ing

    public float forceApplied = 10.0f; // force to apply when exedee'ing

    public int damageInflicted = 10; // damage to apply when exedee'ing

    public float explosionDelay = 0.1f; // delay to plan exxedee explosions

    public void Init()
    {
        // Init hides the lodShow objects so they only appear once ChangeStage runs; null entries
        // are skipped here.
        foreach (GameObject lod in lodShow)
        {
            if (lod != null) lod.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// myTransform is not used; the change only switches the LOD object sets.
    /// </summary>
    public void ChangeStage(Transform myTransform)
    {
        // ChangeStage has no null checks, so an empty slot in lodHide or lodShow throws here.
        foreach (GameObject lod in lodHide)
            lod.SetActiveRecursively(false);

        foreach (GameObject lod in lodShow)
            lod.SetActiveRecursively(true);
    }
}
