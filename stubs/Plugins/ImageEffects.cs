// Stand-in for Unity's Standard Assets image effects (Pro): PostEffectsBase and the film-grain
// NoiseEffect. No image is post-processed here; the components hold their settings.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
}

public class NoiseEffect : MonoBehaviour
{
	public float grainIntensityMin = 0.1f;
	public float grainIntensityMax = 0.2f;
}
