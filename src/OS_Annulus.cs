/*
 * Drives one pooled ring. reset binds an animation clip taken from OS_AnnulusPool and puts the
 * obstacle group back in its lowered, fully active state. setAnmationState starts or freezes that
 * clip, and doUpOrDown raises or lowers the obstacles while showing or hiding the first child.
 * fallingLeaves hands the ring back to the same pool.
 */
using DG.Tweening;
using SolmeRix;
using UnityEngine;

/// <summary>
/// 铁环
/// </summary>
[RequireComponent(typeof(Animation))]
public partial class OS_Annulus : GameObjectItem {
    private Animation _anm;
    private Animation anm {
        get {
            if (_anm == null) {
                _anm = transform.GetComponent<Animation>();
            }
            return _anm;
        }
    }
    private Transform _circle;
    private Transform circle {
        get {
            if (_circle == null) {
                _circle =  transform.GetChild(0);
            }
            return _circle;
        }
    }
    private Transform _obstacleParent;
    private Transform obstacleParent {
        get {
            if (_obstacleParent == null) {
                _obstacleParent = transform.Find("Obstacles");
            }
            return _obstacleParent;
        }
    }
    private string clipName = string.Empty;

    /// <summary>
    /// The clip is registered under its id as text, so clipId 3 becomes the name "3";
    /// setAnmationState can only find the clip after this has run.
    /// </summary>
    public void reset(int clipId) {
        clipName = clipId.ToString();
        anm.AddClip(OS_AnnulusPool.Manage.getClipFormTheDictionary(clipId), clipName);
        obstacleParent.localPosition = new Vector3(0, 0, -0.5f);
        for (int i = 0; i < obstacleParent.childCount; i++) {
            obstacleParent.GetChild(i).gameObject.SetActive(true);
        }
        circle.gameObject.SetActive(false);
    }
    public void setAnmationState(bool isPlay) {
        if (isPlay) {
            anm[clipName].enabled = true;
            anm.Play(clipName);
        } else {
            // Disabling the state stops it from being sampled, so the ring holds its current pose
            // instead of resetting.
            anm[clipName].enabled = false;
        }
    }
    public void doUpOrDown(bool isUp) {
        // Up moves the obstacles to z 0 and down returns them to -0.5, the same depth reset uses,
        // over 2 seconds.
        var localPos = isUp ? 0 : -0.5f;
        circle.gameObject.SetActive(isUp);
        obstacleParent.DOLocalMoveZ(localPos, 2);
        fadeTheMaterial(isUp);
    }
    public override void fallingLeaves() {
        OS_AnnulusPool.Manage.doObjectDie(this);
    }
}
