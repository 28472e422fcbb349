/*
 * Pools OS_Annulus ring objects on top of GameObjectManage and is reached through a lazily created
 * singleton. The overrides give the base class a prefab named "Annulus_N" from "Platform/Annulus/"
 * for type index N, and a fresh OS_Annulus component on each new instance. A dead ring goes back
 * through objectIntoCemetery. Ring animation clips are loaded separately from
 * "Platform/Annulus/Clip/" and cached by integer index.
 */
using SolmeRix;
using System.Collections.Generic;
using UnityEngine;

public class OS_AnnulusPool : GameObjectManage<OS_Annulus>
{
    #region 单例类
    private static OS_AnnulusPool _Manage = null;

    public static OS_AnnulusPool Manage
    {
        get
        {
            // Init runs only once, right after construction, on the first read of Manage, so the
            // cemetery is set up before any object is created.
            if (_Manage == null)
            {
                _Manage = new OS_AnnulusPool();
                _Manage.Init();
            }
            return _Manage;
        }
    }
    #endregion

    #region 继承基类重写

    protected override void Init()
    {
        initObjectCemetery(32);
    }

    /// <summary>
    /// 基于继承重写基类创建对象的所有方法。
    /// </summary>
    public override OS_Annulus createObject(int typeIndex)
    {
        return base.createObject(typeIndex);
    }

    protected override GameObject onNeedLoadNewPrefab(int typeIndex)
    {
        // "{0:D}" writes the index as a plain decimal integer, so type index 3 loads "Annulus_3".
        string subName = string.Format("Annulus_{0:D}", typeIndex);
        GameObject annulus = ResourcesManage.Manage.loadAsset<GameObject>("Platform/Annulus/", subName);
        return annulus;
    }

    protected override OS_Annulus onNeedCreateNewObject(int typeIndex)
    {
        GameObject newObject = getNewObject(typeIndex);   //关联预制体创建游戏对象
        OS_Annulus annulus = newObject.AddComponent<OS_Annulus>();    //给游戏对象添加基于GameObjectItem基类产生的一个继承类，负责这个类型物体的基于基类方法函数的实现。

        return annulus;
    }

    public override void doObjectDie(OS_Annulus t)
    {
        objectIntoCemetery(t);  //会将该对象 放置到对象池里
    }
    #endregion

    private Dictionary<int, AnimationClip> _clipDic;

    private Dictionary<int, AnimationClip> clipDic
    {
        get
        {
            if (_clipDic == null)
            {
                _clipDic = new Dictionary<int, AnimationClip>();
            }
            return _clipDic;
        }
    }

    /// <summary>
    /// The first request for an index loads the clip and stores it. Later requests return the
    /// stored value.
    /// </summary>
    public AnimationClip getClipFormTheDictionary(int index)
    {
        AnimationClip clip;
        if (!clipDic.TryGetValue(index,out clip))
        {
            string subName = index.ToString();
            clip = ResourcesManage.Manage.loadAsset<AnimationClip>("Platform/Annulus/Clip/", subName);
            // Whatever loadAsset returns, including null, is stored under the index, so each index
            // is loaded at most once.
            clipDic.Add(index, clip);
        }
        return clip;
    }
}
