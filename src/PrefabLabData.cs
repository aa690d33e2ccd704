/*
 * Component holding one public string field, Data, and no behaviour.
 */
using UnityEngine;

public class PrefabLabData : MonoBehaviour
{
	public string Data;
}
