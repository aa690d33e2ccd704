/*
 * Empty component with no fields or behaviour beyond MonoBehaviour.
 */
using UnityEngine;

public class PatrolNodeComponent : MonoBehaviour
{
}
