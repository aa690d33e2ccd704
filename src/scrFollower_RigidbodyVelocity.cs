/*
 * Keeps this object at a fixed offset from the target each frame; a zero offset is measured at
 * Start.
 */
using UnityEngine;

public class scrFollower_RigidbodyVelocity : MonoBehaviour {
    public Rigidbody target;
    public Vector3 offset;

    void Start(){
		
        if (offset == Vector3.zero)
		{
	        offset = transform.position - target.transform.position;
		}
	}
	
    void Update()
    {
        transform.position = target.transform.position + offset;
	}
}
