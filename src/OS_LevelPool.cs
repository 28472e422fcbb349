/*
 * Pools OS_Level objects behind a lazily created singleton. New instances come from the
 * "Platform/Level/Level_N" prefab with an OS_Level component added, and doObjectDie puts one back
 * in the cemetery for reuse.
 */
using SolmeRix;
using UnityEngine;

public class OS_LevelPool : GameObjectManage<OS_Level>
{
    private static OS_LevelPool _Manage = null;
    public static OS_LevelPool Manage
    {
        get
        {
            if (_Manage == null) {
                _Manage = new OS_LevelPool();
                _Manage.Init();
            }
            return _Manage;
        }
    }

    protected override void Init()
    {
        initObjectCemetery(10);
    }

    public override OS_Level createObject(int typeIndex)
    {
        return base.createObject(typeIndex);
    }

    protected override GameObject onNeedLoadNewPrefab(int typeIndex)
    {
        string nameTemp = string.Format("Level_{0:D}", typeIndex);
        GameObject prefabTemp = ResourcesManage.Manage.loadAsset<GameObject>("Platform/Level/", nameTemp);
        return prefabTemp;
    }

    protected override OS_Level onNeedCreateNewObject(int typeIndex)
    {
        GameObject tempObj = getNewObject(typeIndex);
        OS_Level level = tempObj.AddComponent<OS_Level>();
        // Type index 8 is marked as the boss level; every other index is a common level.
        level.levelType = (typeIndex == 8) ? LevelType.Boss : LevelType.Common;
        return level;
    }

    public override void doObjectDie(OS_Level t)
    {
        objectIntoCemetery(t);
    }
}
