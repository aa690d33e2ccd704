/*
 * Only in the editor, a press logs a message and asks the level manager to spawn a drone; a
 * private method does the same for a teleporter.
 */
using UnityEngine;

public class SecretDroneSpawnerButton : MonoBehaviour
{
    void OnPress()
    {
        if (Application.isEditor)
        {
            Debug.Log("Secret drone spawn button pressed! Spawning a drone!");
            LevelManager.m_LevelManager.SpawnDrone();
        }
    }

    private void SpawnTeleporter()
    {
        if (Application.isEditor)
        {
            Debug.Log("Secret teleporter button pressed! Spawning a teleporter...");
            LevelManager.m_LevelManager.SpawnTeleporter();
        }
    }
}
