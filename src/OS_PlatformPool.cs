/*
 * Pools OS_Platform objects through a lazily created singleton. New instances come from the
 * "Platform/Platform_N" prefab with an OS_Platform component added, and doObjectDie returns one to
 * the cemetery for reuse.
 */
using SolmeRix;
using UnityEngine;

public class OS_PlatformPool : GameObjectManage<OS_Platform>
{
    private static OS_PlatformPool _Manage = null;
    public static OS_PlatformPool Manage
    {
        get
        {
            if (_Manage == null) {
                _Manage = new OS_PlatformPool();
                _Manage.Init();
            }
            return _Manage;
        }
    }

    protected override void Init()
    {
        initObjectCemetery(1);
    }

    public override OS_Platform createObject(int typeIndex)
    {
        return base.createObject(typeIndex);
    }

    protected override GameObject onNeedLoadNewPrefab(int typeIndex)
    {
        string nameTemp = string.Format("Platform_{0:D}", typeIndex);
        GameObject prefabTemp = ResourcesManage.Manage.loadAsset<GameObject>("Platform/", nameTemp);
        return prefabTemp;
    }

    protected override OS_Platform onNeedCreateNewObject(int typeIndex)
    {
        GameObject tempObj = getNewObject(typeIndex);
        // OS_LevelManager requests only type 0, so every platform comes from Platform_0.
        return tempObj.AddComponent<OS_Platform>();
    }

    public override void doObjectDie(OS_Platform t)
    {
        objectIntoCemetery(t);
    }
}
