/*
 * Implements the four LevelSpawnDetails hooks with log messages only, so a level using these
 * details spawns nothing extra.
 */
using UnityEngine;

public class DefaultLevelSpawnDetails : LevelSpawnDetails 
{
    /// <summary>
    /// Each hook ignores the LevelManager it receives.
    /// </summary>
    public override void OnLevelBegin(LevelManager levelManager) 
    {
        Debug.Log("Default Level Spawn Details: OnLevelBegin");   
    }
    
    public override void OnLevelEnd(LevelManager levelManager) 
    {
        Debug.Log("Default Level Spawn Details: OnLevelEnd");   
    }
    
    public override void OnSpawnDifficultOpponents(LevelManager levelManager) 
    {
        Debug.Log("Default Level Spawn Details: SpawnDifficultOpponents");   
    }

    public override void OnSpawnLevelSpecial(LevelManager levelManager) 
    {
        Debug.Log("Default Level Spawn Details: SpawnLevelSpecial");           
    }
}
