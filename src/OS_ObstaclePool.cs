/*
 * Pools OS_Obstacle objects through a lazily created singleton. When there is nothing to reuse, it
 * loads "Platform/Obstacle/Obstacle_N" and adds an OS_Obstacle component. doObjectDie returns an
 * obstacle to the cemetery.
 */
using SolmeRix;
using UnityEngine;

public class OS_ObstaclePool : GameObjectManage<OS_Obstacle>
{
    private static OS_ObstaclePool _Manage = null;
    public static OS_ObstaclePool Manage
    {
        get
        {
            if (_Manage == null) {
                _Manage = new OS_ObstaclePool();
                // Init runs once, on the first access of Manage, before any object is created.
                _Manage.Init();
            }
            return _Manage;
        }
    }

    protected override void Init()
    {
        initObjectCemetery(1);
    }

    public override OS_Obstacle createObject(int typeIndex)
    {
        return base.createObject(typeIndex);
    }

    protected override GameObject onNeedLoadNewPrefab(int typeIndex)
    {
        string nameTemp = string.Format("Obstacle_{0:D}", typeIndex);
        GameObject prefabTemp = ResourcesManage.Manage.loadAsset<GameObject>("Platform/Obstacle/", nameTemp);
        return prefabTemp;
    }

    protected override OS_Obstacle onNeedCreateNewObject(int typeIndex)
    {
        GameObject tempObj = getNewObject(typeIndex);
        return tempObj.AddComponent<OS_Obstacle>();
    }

    public override void doObjectDie(OS_Obstacle t)
    {
        objectIntoCemetery(t);
    }
}
