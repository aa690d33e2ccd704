// Stand-in for the Detonator explosion framework: no particles are drawn; an explosion is marked
// and logged.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public int explodeCount;

	public void Explode()
	{
		explodeCount++;
		Debug.Log("Detonator [" + name + "] exploded at " + transform.position);
	}
}
