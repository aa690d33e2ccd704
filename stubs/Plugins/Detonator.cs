// Stand-in for the Detonator explosion framework: no particles are drawn; an explosion is logged.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public void Explode()
	{
		Debug.Log("Detonator [" + name + "] exploded at " + transform.position);
	}
}
