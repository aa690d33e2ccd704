using UnityEngine;

/// <summary>
/// Heat-haze image effect on the game camera while the engine blast burns. ThrusterBurn switches
/// it on when a burn starts and off when it ends; its enabled state is all the game sets.
/// </summary>
public class ThrusterBurnDistortEffect : MonoBehaviour
{
}
