using UnityEngine;

/// <summary>
/// Radar blip record. Holds the tracked object, its blip and real ids, and its range.
/// </summary>
public class RadarContact : MonoBehaviour {
	public GameObject objectonRadarGO;
	public int blipId;
	public int realId;
	public float range;

	void OnEnable () {
	}
	void OnDisable () {
	
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
