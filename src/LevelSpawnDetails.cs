/*
 * Abstract MonoBehaviour whose subclasses receive the LevelManager at level begin, level end,
 * difficult-opponent spawns and level-special spawns.
 */
using UnityEngine;

public abstract class LevelSpawnDetails : MonoBehaviour
{
	public abstract void OnLevelBegin(LevelManager levelManager);
	public abstract void OnLevelEnd(LevelManager levelManager);
	public abstract void OnSpawnDifficultOpponents(LevelManager levelManager);
	public abstract void OnSpawnLevelSpecial(LevelManager levelManager);
}
