/*
 * Represents one level piece that can take hits. rest swaps its material by index through
 * OS_MaterialManager. doBurningTheLife subtracts health, plays an animation for bosses or a hit
 * effect for other pieces, and triggers a vibration. fallingLeaves returns the piece to
 * OS_LevelPool.
 */
using SolmeRix;
using UnityEngine;

/// <summary>
/// 铁环关卡
/// </summary>
public class OS_Level : GameObjectItem {
    private Animation _anm;
    private MeshRenderer _mr;

    [HideInInspector]
    public LevelType levelType;

    /// <summary>
    /// Starts at 1, so unless hp is set elsewhere a single hit of 1 already reports the piece as
    /// destroyed.
    /// </summary>
    private int _hp = 1;

    private Animation anm {
        get {
            if (_anm == null) {
                _anm = transform.GetComponent<Animation>();
            }
            return _anm;
        }
    }
    /// <summary>
    /// Takes the first MeshRenderer found on this object or its children; the material, colour and
    /// shadow settings all act on it.
    /// </summary>
    private MeshRenderer mr {
        get {
            if (_mr == null) {
                _mr = transform.GetComponentInChildren<MeshRenderer>();
            }
            return _mr;
        }
    }
    public int hp {
        get {
            return _hp;
        }
        set {
            _hp = value;
        }
    }
    /// <summary>
    /// 重置当前关卡
    /// </summary>
    public void rest(int nodeMaterial) {
        mr.material = SingleClass<OS_MaterialManager>.Manage.getMaterial(nodeMaterial);
    }
    /// <summary>
    /// Returns true once health reaches zero or below: with hp 3 and lossHp 2, the first call
    /// leaves 1 and returns false, and a second call leaves -1 and returns true. Stopping before
    /// Play restarts "Box_A" on each hit.
    /// </summary>
    public bool doBurningTheLife(int lossHp) {
        hp -= lossHp;
        if (levelType.Equals(LevelType.Boss)) {
            anm.Stop();
            anm.Play("Box_A");
        } else {
            // The hit effect appears 0.1 below the piece, tinted with its current material colour.
            var targetPos = transform.position;
            targetPos.y -= 0.1f;
            SingleClass<OS_EffectsManager>.Manage.playHitEffects(id, mr.material.color, targetPos, transform.eulerAngles);
        }
        SingleClass<VibratorManager>.Manage.playVibrator();
        return hp <= 0;
    }
    public void setMRShadow(bool isOn) {
        mr.shadowCastingMode = isOn? UnityEngine.Rendering.ShadowCastingMode.On: UnityEngine.Rendering.ShadowCastingMode.Off;
    }
    /// <summary>
    /// 自身销毁
    /// </summary>
    public override void fallingLeaves() {
        // A boss's Model/1 node is set back to zero rotation, so a reused boss starts unrotated.
        if (levelType.Equals(LevelType.Boss)) {
            var node = transform.Find("Model/1");
            node.localEulerAngles = Vector3.zero;
        }
        OS_LevelPool.Manage.doObjectDie(this);
    }
}
