using DG.Tweening;
using SolmeRix;
using UnityEngine;

public class OS_Annulus : GameObjectItem
{
    #region 字段
    private Material _mat;
    private Material mat
    {
        get
        {
            if (_mat == null)
            {
                _mat = transform.Find("Model").GetComponent<MeshRenderer>().material;
            }
            return _mat;
        }
    }

    private Animation _anm;
    private Animation anm
    {
        get
        {
            if (_anm == null)
            {
                _anm = GetComponent<Animation>();
            }
            return _anm;
        }
    }
    #endregion

    #region 基于基类
    public override void fallingLeaves()
    {
        OS_AnnulusPool.Manage.doObjectDie(this);
    }
    #endregion

    public void reset(int clipIndex)
    {
        AnimationClip clip = OS_AnnulusPool.Manage.getClipFormTheDictionary(clipIndex);
        anm.AddClip(clip, clip.name);
        anm.clip = clip;
        setAnmationState(false);
    }

    public void doUpOrDown(bool isUp)
    {
        mat.DOKill();
        mat.DOColor((isUp ? Color.white : Color.black), 1.8f);
    }

    public void setAnmationState(bool isActivate)
    {
        if (isActivate)
        {
            anm.Play();
        }
        else
        {
            anm.Stop();
        }
    }
}
