/*
 * Spawns pooled enemies on a timer at a random flat offset around this spawner, parented under
 * m_EnemyContainer.
 */
using UnityEngine;

[AddComponentMenu("Game Systems/Spawners/Enemy Spawner")]
public class spw_EnemySpawner : MonoBehaviour {

	public ai_UnitLogic[] m_EnemyPrefabs;
	public float m_SpawnRadius;
    public float m_SpawnRate;
	private float m_Timer = 0.0f;
    public GameObjectPoolManager[] m_pool;
	
	public GameObject m_EnemyContainer = null;
	
	// Update is called once per frame
	void Update () {
		m_Timer += Time.deltaTime;
		if (m_Timer >= m_SpawnRate) {
			Vector2 pos = Random.insideUnitCircle * m_SpawnRadius;
			Vector3 position 		= transform.position + new Vector3(pos.x, 0, pos.y);

            int index = Random.Range(0, m_pool.Length);

            GameObject g = m_pool[index].GetFreeGameObject();
            if (g != null)
            {
                g.transform.position = position;
                g.transform.rotation = Quaternion.identity;
                g.transform.parent = m_EnemyContainer.transform;
            }

			// Resets even when the pool had nothing free, so the next try waits a full interval;
			// leftover time is dropped, so a rate of 2 reached at 2.03 restarts from 0.
			m_Timer = 0.0f;
		}
	}
}
