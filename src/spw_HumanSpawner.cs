/*
 * Draws pooled humans on a fixed interval and drops each at a random flat offset within
 * m_SpawnRadius, parented under m_HumanContainer.
 */
using UnityEngine;

[AddComponentMenu("Game Systems/Spawners/Human Spawner")]
public class spw_HumanSpawner : MonoBehaviour {
	 public float m_SpawnRadius;
    public float m_SpawnRate;
	private float m_Timer = 0.0f;
    public GameObjectPoolManager[] m_pool;
	public GameObject m_HumanContainer = null;

	void Update () {
		m_Timer += Time.deltaTime;
        if (m_Timer >= m_SpawnRate)
        {
            Vector2 pos = Random.insideUnitCircle * m_SpawnRadius;
            Vector3 position = transform.position + new Vector3(pos.x, 0, pos.y);
            // Random.Range on ints excludes the upper bound, so each pool in the array has an
            // equal chance of being picked.
            int index = Random.Range(0, m_pool.Length);

            GameObject g = m_pool[index].GetFreeGameObject();
            if (g != null)
            {
                g.transform.position = position;
                g.transform.rotation = Quaternion.identity;
                g.transform.parent = m_HumanContainer.transform;
            }

            m_Timer = 0.0f;
        }
	}

}
