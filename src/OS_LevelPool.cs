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
        OS_Level os_V = base.createObject(typeIndex);
        return os_V;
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
        OS_Level os_Corpse = tempObj.AddComponent<OS_Level>();
        os_Corpse.levelType = (typeIndex == 8) ? LevelType.Boss : LevelType.Common;
        return os_Corpse;
    }

    public override void doObjectDie(OS_Level t)
    {
        objectIntoCemetery(t);
    }
}
