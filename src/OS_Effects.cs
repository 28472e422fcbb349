/*
 * A pooled visual effect that can be recolored, moved and rotated. showHitEffect returns it to
 * OS_EffectsPool after playTime (0.5 s). showEffect activates it, plays "Box_1A" through
 * AnimationExtend, then returns it to the pool and runs the callback.
 */
using SolmeRix;
using System;
using System.Collections;
using UnityEngine;
public class OS_Effects : GameObjectItem
{
    #region 字段
    private ParticleSystem _ps;
    private ParticleSystem ps
    {
        get
        {
            if (_ps == null)
            {
                _ps = transform.Find("Effect").GetComponent<ParticleSystem>();
            }
            return _ps;
        }
    }

    private Animation _anm;
    private Animation anm
    {
        get
        {
            if (_anm == null)
            {
                _anm = transform.GetComponent<Animation>();
            }
            return _anm;
        }
    }
    private float playTime = 0.5f;
    #endregion


    public void resetColor(Color cr)
    {
        // MainModule is a struct, but writing to it changes the particle system directly, so it
        // needs no reassignment.
        ParticleSystem.MainModule main = ps.main;
        main.startColor = cr;
    }

    public void resetPos(Vector3 pos)
    {
        this.transform.position = pos;
    }

    public void resetAngle(Vector3 eulerAngles)
    {
        this.transform.localEulerAngles = eulerAngles;
    }

    public void showHitEffect()
    {
        // Unity cannot start a coroutine on an inactive GameObject, so this needs the object to be
        // active already. Unlike showEffect, it does not activate the object itself.
        StartCoroutine(waitingForTheEnd());
    }

    public void showEffect(Action callBack)
    {
        gameObject.SetActive(true);
        BaseManage<AnimationExtend>.Manage.playAnimation(anm, "Box_1A", () =>
        {
            fallingLeaves();
            // The callback runs after the effect is back in the pool, and it must not be null.
            callBack();
        });
    }

    private IEnumerator waitingForTheEnd()
    {
        yield return new WaitForSeconds(playTime);
        fallingLeaves();
    }

    #region 基于基类
    public override void fallingLeaves()
    {
        OS_EffectsPool.Manager.doObjectDie(this);
    }
    #endregion
}
