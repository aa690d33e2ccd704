/*
 * At Start, writes queue to the first shared material, then queues[i] to each slot i that both
 * arrays cover, so a non-empty queues array overrides slot 0 too.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
[AddComponentMenu ("Effects/SetRenderQueue")]
public class scrSetRenderQueue : MonoBehaviour
{
	public int[] queues;

	public int queue = 1;

	protected void Start()
	{
		if (!GetComponent<Renderer>() || 
		    !GetComponent<Renderer>().sharedMaterial ||
		    queues == null)
		{
			return;
		}
		
		GetComponent<Renderer>().sharedMaterial.renderQueue = queue;
		
		for (int i = 0; i < queues.Length && i < GetComponent<Renderer>().sharedMaterials.Length; i++)
		{
			GetComponent<Renderer>().sharedMaterials[i].renderQueue = queues[i];
		}
	}
}
