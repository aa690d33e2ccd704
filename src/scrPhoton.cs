/*
 * Acts as a one-shot projectile: hitting anything not tagged BouncySurface spawns one explosion
 * burst at its position and destroys it.
 */
using UnityEngine;

public class scrPhoton : MonoBehaviour {

	
	public ParticleEmitter explosionEmitter;
	public float explosionRadius=5;
	public float power=10;
	
	protected bool detonated;	
	protected Vector3 originScale;

	
	// Use this for initialization
	void Start () {
		originScale=transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision other){
		if (other.gameObject.tag != "BouncySurface") {
			// The flag stops a second collision in the same frame from spawning another explosion
			// before Destroy takes effect.
			if(!detonated){
				detonated=true;
				
				GameObject exp=Instantiate(explosionEmitter.gameObject) as GameObject;
				exp.transform.position=transform.position;
				exp.active=true;
				exp.particleEmitter.Emit(50);
			}
			
			Destroy(gameObject);

		}
	}
}
