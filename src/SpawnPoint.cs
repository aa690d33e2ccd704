/*
 * Marks a place in the scene where units can appear, holding the allowed unit types, a spawn
 * radius and a set of drone routes. On enable it registers with the level manager when one exists
 * and points each route back at itself, and on disable it unregisters. The random getters pick
 * uniformly from their arrays, and they log a warning and fall back when an array is empty.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour 
{
    public Util.UnitType[] m_SpawnableUnits;
    public float m_SpawnRadius = 0;
    public int spawnSegment;
    public DroneSpawnData[] m_DroneSpawnData;
    public int m_RoofIndex = -1;

    public DroneSpawnData RandomDroneSpawnData
    {
        get
        {
            if(m_DroneSpawnData == null || m_DroneSpawnData.Length == 0)
            {
                Debug.LogWarning("Spawn point [" + name + "] has no drone spawn data assigned!", gameObject);
                return null;
            }

            // Random.Range with int bounds excludes the upper bound, so the index always lands in
            // 0..Length-1.
            return m_DroneSpawnData[Random.Range(0, m_DroneSpawnData.Length)];
        }
    }

	void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, m_SpawnRadius);
	}

    void OnEnable()
    {
        if(LevelManager.m_LevelManager != null)
        {
            LevelManager.m_LevelManager.AddNewSpawnPoint(this);
        }

        // Gives each route a back-reference to this point, so code holding only a DroneSpawnData
        // can reach its spawn point.
        foreach(DroneSpawnData droneSpawnData in m_DroneSpawnData)
        {
            droneSpawnData.m_SpawnPoint = this;
        }
    }

    void OnDisable()
    {
        LevelManager.m_LevelManager.RemoveSpawnPoint(this);
    }

    public Vector3 RandomSpawnPosition()
    {
        // Picks a uniform point in a disc of m_SpawnRadius and lays it flat on the XZ plane at the
        // spawn point's own height; for example, radius 3 can yield an offset of (1.2, 0, -2.5).
        Vector2 pos = Random.insideUnitCircle * m_SpawnRadius;
        return transform.position + new Vector3(pos.x, 0, pos.y);
    }

    /// <summary>
    /// Describes one drone route: scout areas, final targets and rally points are read by position,
    /// and walker spawn points are returned as components, with Vector3.zero or null as the
    /// fallback for an empty array.
    /// </summary>
    [System.Serializable]
    public class DroneSpawnData
    {
        [HideInInspector]
        public SpawnPoint m_SpawnPoint;
        public GameObject[] m_DroneScoutAreas;
        public GameObject[] m_DroneFinalTargets;
        public GameObject[] m_WalkerRallyPoints;
        public SpawnPoint[] m_WalkerSpawnPoints;

        public Vector3 RandomDroneScoutPosition
        {
            get
            {
                if(m_DroneScoutAreas == null || m_DroneScoutAreas.Length == 0)
                {
                    Debug.LogWarning("DroneSpawnData has no drone scout areas assigned!");
                    return Vector3.zero;
                }

                return m_DroneScoutAreas[Random.Range(0, m_DroneScoutAreas.Length)].transform.position;
            }
        }

        public Vector3 RandomDroneFinalPosition
        {
            get
            {
                if(m_DroneFinalTargets == null || m_DroneFinalTargets.Length == 0)
                {
                    Debug.LogWarning("DroneSpawnData has no drone final points assigned!");
                    return Vector3.zero;
                }

                return m_DroneFinalTargets[Random.Range(0, m_DroneFinalTargets.Length)].transform.position;
            }
        }

        public Vector3 RandomWalkerRallyPosition
        {
            get
            {
                if(m_WalkerRallyPoints == null || m_WalkerRallyPoints.Length == 0)
                {
                    Debug.LogWarning("DroneSpawnData has no walker rally points assigned!");
                    return Vector3.zero;
                }

                return m_WalkerRallyPoints[Random.Range(0, m_WalkerRallyPoints.Length)].transform.position;
            }
        }

        public SpawnPoint RandomWalkerSpawnPoint
        {
            get
            {
                if(m_WalkerSpawnPoints == null || m_WalkerSpawnPoints.Length == 0)
                {
                    Debug.LogWarning("DroneSpawnData has no walker spawn points assigned!");
                    return null;
                }

                return m_WalkerSpawnPoints[Random.Range(0, m_WalkerSpawnPoints.Length)];
            }
        }
    }
}
