/*
 * Before the pool is filled, gives an in-scene human prefab its human through
 * HumanContainerModelManager if it has one; other unit types and prefabs not in the scene are left
 * as they are.
 */
using UnityEngine;

public class UnitSpawnPoolManager : GameObjectPoolManager
{
    public Util.UnitType m_UnitType;

    protected override void AboutToPopulateSpawnPool()
    {
        if(m_UnitType == Util.UnitType.Human)
        {
            if(m_IsPrefabInScene)
            {
                HumanContainerModelManager humanContainerModelManager = m_Prefab.GetComponent<HumanContainerModelManager>();
                if(humanContainerModelManager != null)
                {
                    humanContainerModelManager.CreateHuman();
                }
            }
        }
    }
}
