using UnityEngine;

/*
 * Triggers when an object collides with the script owner
 */
[RequireComponent (typeof(Collider))]
public class WalkerFootScript : MonoBehaviour {

    //Example to set up effects that spawn after a trigger is activated
    //Attach a particle manager and set it in the editor.
    //You can then add whatever code you like
    public scrParticleEffectManager m_ParticleManager;

	/// <summary>
	/// Needs a trigger collider; each entry into a "ground" layer object repositions and fires one
	/// pooled effect.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		//Spawn particle effect if triggered by objects from a specific layer
		if(other.gameObject.layer == LayerMask.NameToLayer("ground"))
		{
			// Assumes the pool always returns an effect.
			scrParticleEffect effect = m_ParticleManager.GetFreeEffect();

			effect.gameObject.SetActiveRecursively(true);
			effect.transform.position = this.transform.position;
			effect.targetPos = this.transform.position;

			effect.TriggerEffect(other.gameObject);
		}
	}
}
