/*
 * Pools reusable effect objects. The lazily created Manager singleton sets up its cemetery on
 * first access. When the base pool has nothing to reuse, it loads the "Effects/Effect_N" prefab,
 * places the new instance under one shared "GameEffects" parent and attaches an OS_Effects
 * component. doObjectDie hands an effect back for reuse.
 */
using UnityEngine;
using SolmeRix;

public class OS_EffectsPool : GameObjectManage<OS_Effects>
{
    private static OS_EffectsPool _manager = null;

    public static OS_EffectsPool Manager
    {
        get
        {
            if (_manager == null) {
                _manager = new OS_EffectsPool();
                _manager.Init();
            }
            return _manager;
        }
    }

    private Transform _effectParent;
    /// <summary>
    /// Built on first use as a child of the game manager's transform, so OS_GameManager.Interface
    /// must already exist before the first effect is created.
    /// </summary>
    private Transform effectParent
    {
        get
        {
            if (_effectParent == null) {
                GameObject goTemp = new GameObject();
                goTemp.transform.SetParent(OS_GameManager.Interface.transform);
                goTemp.name = "GameEffects";
                _effectParent = goTemp.transform;
            }
            return _effectParent;
        }
    }

    protected override void Init()
    {
        initObjectCemetery(11);
    }

    public override OS_Effects createObject(int typeIndex)
    {
        return base.createObject(typeIndex);
    }

    protected override GameObject onNeedLoadNewPrefab(int typeIndex)
    {
        // D formatting writes the index as a plain integer, so type 3 loads "Effect_3".
        string nameTemp = string.Format("Effect_{0:D}", typeIndex);
        GameObject prefabTemp = ResourcesManage.Manage.loadAsset<GameObject>("Effects/", nameTemp);
        return prefabTemp;
    }

    protected override OS_Effects onNeedCreateNewObject(int typeIndex)
    {
        GameObject tempObj = getNewObject(typeIndex);
        tempObj.transform.SetParent(effectParent);
        return tempObj.AddComponent<OS_Effects>();
    }

    public override void doObjectDie(OS_Effects t)
    {
        objectIntoCemetery(t);
    }
}
