/*
 * Represents one platform: a stack of OS_Level pieces under "Levels" and rings under "Annulus".
 * reset reads the pillar data, creates the head piece and picks random rings. activateTheLevel
 * builds basicHp body pieces from the cycle data, raises and spins the stack, counts the HP text
 * up and then slows the spin and dispatches CompletedTheReload. updataCollision spends damage one
 * point at a time on the last piece in the list and scores each point. When the total HP reaches
 * 0, passThePlatform pays gold and dispatches PassAPlatform.
 */
using DG.Tweening;
using SolmeRix;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OS_Platform : GameObjectItem
{
    #region 字段
    private Transform _levelPrent;

    private Transform levelParent
    {
        get
        {
            if (_levelPrent == null)
            {
                _levelPrent = this.transform.Find("Levels");
            }
            return _levelPrent;
        }
    }

    private Transform _annulusParent;

    private Transform annulusParent
    {
        get
        {
            if (_annulusParent == null)
            {
                _annulusParent = this.transform.Find("Annulus");
            }
            return _annulusParent;
        }
    }

    private Transform _orientationTm;

    private Transform orientationTm
    {
        get
        {
            if (_orientationTm == null)
            {
                _orientationTm = this.transform.Find("Orientation");
            }
            return _orientationTm;
        }
    }

    private TextMesh _hpText;

    private TextMesh hpText
    {
        get
        {
            if (_hpText == null)
            {
                _hpText = transform.Find("Orientation/Life").GetComponent<TextMesh>();
            }
            return _hpText;
        }
    }

    private Transform _bridge;

    private Transform bridge
    {
        get
        {
            if (_bridge == null)
            {
                _bridge = this.transform.Find("Orientation/Bridge");
            }
            return _bridge;
        }
    }

    private Vector3 _centrePoint;

    public Vector3 centrePoint
    {
        get
        {
            return _centrePoint;
        }

        private set
        {
            _centrePoint = value;
        }
    }

    private List<OS_Level> _levelList;

    private List<OS_Level> levelList
    {
        get
        {
            if (_levelList == null)
            {
                _levelList = new List<OS_Level>();
            }
            return _levelList;
        }
    }

    private List<OS_Annulus> _annulusList;

    private List<OS_Annulus> annulusList
    {
        get
        {
            if (_annulusList == null)
            {
                _annulusList = new List<OS_Annulus>();
            }
            return _annulusList;
        }
    }

    /// <summary>
    /// space is the vertical gap between stacked pieces. initialPosY is the base height of
    /// levelParent.
    /// </summary>
    private float space = 0.22f;
    private float initialPosY = 0.3f;
    private PillarData pillarData;
    /// <summary>
    /// basicHp is the number of body pieces, each with 1 life. currentHp is basicHp plus the head's
    /// life.
    /// </summary>
    private int basicHp;
    private int currentHp;
    private bool isRotate;
    private bool isSlowDown;
    private float rotateSpeed;
    /// <summary>
    /// The spin starts at 200°/s and, after activation, slows down to a floor of 20°/s.
    /// </summary>
    private float maxRotateSpeed = 200f;
    private float minRotateSpeed = 20f;
    /// <summary>
    /// isFinal picks the second entry of the head arrays and the larger gold reward on pass.
    /// </summary>
    private bool isFinal;
    #endregion

    #region 基于基类
    public override void fallingLeaves()
    {
        OS_PlatformPool.Manage.doObjectDie(this);
    }
    #endregion

    public void reset(LevelData levelData, bool isFinal = false)
    {
        this.isFinal = isFinal;
        isRotate = false;
        isSlowDown = false;
        levelParent.localEulerAngles = Vector3.zero;
        levelParent.localPosition = new Vector3(0, initialPosY, 0);
        // The HP text reads 0 until activation counts it up.
        setHpText(0);
        pillarData = DataManage.Manage.getTable<PillarData>().getData(levelData.pillarId);
        // Entry 0 of the head arrays is used for a normal platform and entry 1 for the final one.
        int headId = (isFinal ? pillarData.headModelAry[1] : pillarData.headModelAry[0]);
        int headLife = (isFinal ? pillarData.headLifeAry[1] : pillarData.headLifeAry[0]);
        basicHp = pillarData.basicLife;
        currentHp = basicHp + headLife;

        // The head is created here, before any body pieces, so it is levelList's first entry.
        // Pieces are appended, and existing ones are only removed by clearTheNodeList.
        createLevel(headId, headLife);
        loadAnnulus(levelData.innerRingAry, levelData.outerRingAry, levelData.clipAry, levelData.showInnerRing);
    }

    public void activateTheLevel()
    {
        StartCoroutine(setUpTheLevel());
    }

    private IEnumerator setUpTheLevel()
    {
        CycleData cycleData = DataManage.Manage.getTable<CycleData>().getData(pillarData.cycleid);
        TMStruct[] tmStructAry = cycleData.tmDataAry;
        bool isReverse = cycleData.isReverse;
        int msIndex = 0;
        int tsIndex = 0;
        int tsAddValue = 1;
        // Creates one body piece with 1 life for each point of basicHp. Models cycle through
        // modelStructAry. Transforms cycle through the cycle data forwards, or ping-pong when
        // isReverse is set.
        for (int i = 0; i < basicHp; i++)
        {
            ModelStruct ms = getModelStruct(ref msIndex);
            TMStruct ts = getTransFormStruct(tmStructAry, isReverse, ref tsIndex, ref tsAddValue);
            // Piece i sits i * space below the top. For example, i = 3 gives y = -0.66.
            ts.localPos.y = i * -space;
            // The yaw grows by pillarData.move for each piece. For example, move 10 gives 0, 10,
            // 20 and so on.
            int offsetAngleY = pillarData.move * i;
            createLevel(ms, ts, offsetAngleY, 1);
        }
        setLevelShadow();
        isRotate = true;
        rotateSpeed = maxRotateSpeed;
        // Raises the stack so the body pieces come up. For example, basicHp 10 gives 10 * 0.22 +
        // 0.3 = 2.5.
        float targetPosY = basicHp * space + initialPosY;
        float duration = 1.8f;
        updataLevelLocalPos(targetPosY, duration);
        anulusDoUpOrDown(true);
        setAnulusActivateOrFreeze(true);
        // Spreads the count-up evenly over the raise duration. For example, currentHp 12 gives
        // 0.15 s steps. If currentHp is 0, the loop does not run.
        float seconds = duration / currentHp;
        for (int i = 1; i <= currentHp; i++)
        {

            setHpText(i);
            yield return new WaitForSeconds(seconds);
        }
        // Slowing down begins only after the count-up has finished.
        isSlowDown = true;
        // 允许玩家开启射击
        EventDispatcher.Manage.Dispatch(EventKey.CompletedTheReload);
    }

    /// <summary>
    /// Returns the current model and advances the index, wrapping to 0. For example, with 3 models
    /// the sequence is 0, 1, 2, 0.
    /// </summary>
    private ModelStruct getModelStruct(ref int msIndex)
    {
        ModelStruct ms = pillarData.modelStructAry[msIndex];
        msIndex++;
        msIndex = (msIndex >= pillarData.modelStructAry.Length ? 0 : msIndex);
        return ms;
    }

    /// <summary>
    /// Returns the current entry, then moves the index. In ping-pong mode the step flips before it
    /// would leave the array, so length 3 gives 0, 1, 2, 1, 0, 1. For length 1, the Clamp keeps the
    /// index at 0.
    /// </summary>
    private TMStruct getTransFormStruct(TMStruct[] tmStructAry, bool isReverse, ref int tsIndex, ref int addValue)
    {
        TMStruct ts = tmStructAry[tsIndex];
        if (isReverse)
        {
            int nextIndex = tsIndex + addValue;
            if (nextIndex < 0 || nextIndex >= tmStructAry.Length)
            {
                addValue = -addValue;
            }
            tsIndex = Mathf.Clamp(tsIndex + addValue, 0, tmStructAry.Length - 1);
        }
        else
        {
            tsIndex++;
            tsIndex = (tsIndex >= tmStructAry.Length ? 0 : tsIndex);
        }
        return ts;
    }

    private void loadAnnulus(int[] innerRingAry, int[] outerRingAry, int[] clipAry, bool showInnerRing)
    {
        // Returns the previous rings to their pool before new ones are chosen.
        annulusList.ForEach((tempAnnulus) =>
        {
            tempAnnulus.fallingLeaves();
        });
        annulusList.Clear();
        Queue<int> annulusTypeIndexQue = new Queue<int>();
        // At most two rings are created: an inner ring only when showInnerRing is set and the
        // array has entries, and an outer ring when its array has entries. The inner ring is
        // queued first, so it is created first.
        if (innerRingAry.Length > 0 && showInnerRing)
        {
            // The integer Random.Range excludes its upper bound, so every element can be picked.
            annulusTypeIndexQue.Enqueue(innerRingAry[UnityEngine.Random.Range(0, innerRingAry.Length)]);
        }
        if (outerRingAry.Length > 0)
        {
            annulusTypeIndexQue.Enqueue(outerRingAry[UnityEngine.Random.Range(0, outerRingAry.Length)]);
        }
        while (annulusTypeIndexQue.Count > 0)
        {
            OS_Annulus annulus = OS_AnnulusPool.Manage.createObject(annulusTypeIndexQue.Dequeue());
            annulus.transform.SetParent(annulusParent, false);
            // Each ring gets a random clip index, so clipAry must have at least one entry whenever
            // a ring is created.
            annulus.reset(clipAry[UnityEngine.Random.Range(0, clipAry.Length)]);
            annulusList.Add(annulus);
        }
    }

    /// <summary>
    /// Applies the material, position, yaw and scale after the inner overload has reset the
    /// transform.
    /// </summary>
    private void createLevel(ModelStruct ms, TMStruct ts, int offsetAngleY, int life)
    {
        OS_Level level = createLevel(ms.modelId, life);
        level.rest(ms.materialId);
        level.transform.localPosition = ts.localPos;
        level.transform.localEulerAngles = new Vector3(0, offsetAngleY, 0);
        level.transform.localScale = ts.scale;
    }

    private OS_Level createLevel(int nodeId, int life)
    {
        OS_Level level = OS_LevelPool.Manage.createObject(nodeId);
        // Parents with SetParent(..., false) and then resets the local transform, so placement
        // starts from identity under levelParent.
        level.transform.SetParent(levelParent, false);
        level.transform.localPosition = Vector3.zero;
        level.transform.localEulerAngles = Vector3.zero;
        level.transform.localScale = Vector3.one;
        level.hp = life;
        levelList.Add(level);
        return level;
    }

    private void removeLevelFormTheList(OS_Level level)
    {
        // The Contains guard prevents a piece from being returned to the pool twice.
        if (levelList.Contains(level))
        {
            levelList.Remove(level);
            level.fallingLeaves();
        }
    }

    public void clearTheNodeList()
    {
        // Iterates backwards because each removal shrinks the list.
        for (int i = levelList.Count - 1; i >= 0; i--)
        {
            removeLevelFormTheList(levelList[i]);
        }
    }

    public void setBridgeAngleAndLength(Vector3 target, float length)
    {
        // The centre point lies halfway along the bridge towards target. For example, a platform
        // at the origin with target (0,0,10) and length 10 gives (0,0,5).
        centrePoint = transform.position + ((target - transform.position).normalized * length / 2f);
        orientationTm.LookAt(target);
        bridge.localScale = new Vector3(bridge.localScale.x, length, bridge.localScale.z);
    }

    public void updataCollision(int damage)
    {
        if (currentHp > 0)
        {
            bool isLevelRemoved = false;
            for (int i = 0; i < damage; i++)
            {
                // Damage always hits the last entry, so body pieces go before the head, which is
                // entry 0.
                OS_Level level = levelList[levelList.Count - 1];
                bool terminated = level.doBurningTheLife(1);
                if (terminated)
                {
                    isLevelRemoved = true;
                    removeLevelFormTheList(level);
                    setLevelShadow();
                    // Once only the head remains, the rings are frozen and lowered.
                    if (levelList.Count == 1)
                    {
                        setAnulusActivateOrFreeze(false);
                        anulusDoUpOrDown(false);
                    }
                }
                // Each damage point lowers the total HP and sends one score point, which the
                // cannon manager multiplies by the player's level.
                this.currentHp--;
                setHpText(currentHp);
                EventDispatcher.Manage.Dispatch(EventKey.IncreaseTheScore,1);
                if (currentHp <= 0)
                {
                    passThePlatform(level);
                    // Stops spending damage once the HP reaches 0, so overflow damage is dropped.
                    break;
                }
            }
            if (isLevelRemoved && levelList.Count > 0)
            {
                // Lowers the stack to match the remaining pieces. The height matches activation's
                // target, since the head is included in the count. For example, 4 pieces left
                // gives 3 * 0.22 + 0.3 = 0.96, reached in 0.1 s.
                float endPosY = (levelList.Count - 1) * space + initialPosY;
                updataLevelLocalPos(endPosY, 0.1f);
            }


        }
    }

    private void setLevelShadow()
    {
        for (int i = 0; i < levelList.Count; i++)
        {
            // Only entries with an index above Count − 15 get setMRShadow(true), which is the last
            // 14. For example, with 20 pieces that is indices 6 to 19.
            bool condition = i > levelList.Count - 15;
            levelList[i].setMRShadow(condition);
        }
    }

    private void passThePlatform(OS_Level boss)
    {
        if (isFinal)
        {
            // Pays 5 to 9 gold, since the upper bound is excluded. For the final platform,
            // PassAPlatform waits until the crackle effect's animation ends.
            SingletonManage<OS_GoldManager>.Interface.onGoldChange(UnityEngine.Random.Range(5, 10));
            isRotate = false;
            Vector3 pos = transform.position;
            pos.y += 0.2f;
            Vector3 eulerAngles = orientationTm.localEulerAngles;
            SoundManager.Manage.playEffectById((int)SoundClip.PassLevel);
            SingleClass<OS_EffectsManager>.Manage.playPassLevel(pos, eulerAngles, () =>
            {
                EventDispatcher.Manage.Dispatch(EventKey.PassAPlatform);
            });
        }
        else
        {
            SingletonManage<OS_GoldManager>.Interface.onGoldChange(1);
            EventDispatcher.Manage.Dispatch(EventKey.PassAPlatform);
        }

    }

    public bool checkTheDamage(int damage)
    {
        // Returns true only when the damage is strictly less than the remaining HP. For example,
        // currentHp 3 and damage 3 gives false.
        return damage < currentHp;
    }

    private void setHpText(int hp)
    {
        hpText.text = hp.ToString();
    }

    private void updataLevelLocalPos(float endPosY, float duration)
    {
        Tween tween = levelParent.DOLocalMoveY(endPosY, duration);
        // 设置缓入过度 InQuad
        tween.SetEase(Ease.InQuad);
    }

    public void setAnulusActivateOrFreeze(bool isActivate)
    {
        annulusList.ForEach((annulus) =>
        {
            annulus.setAnmationState(isActivate);
        });
    }

    private void anulusDoUpOrDown(bool isUp)
    {
        annulusList.ForEach((annulus) =>
        {
            annulus.doUpOrDown(isUp);
        });
    }

    public void onPlayerDie()
    {
        setAnulusActivateOrFreeze(false);
    }

    public void onPlayerRevive()
    {
        // Rings come back only if more than the head remains, which matches the freeze in
        // updataCollision.
        if (levelList.Count > 1)
        {
            setAnulusActivateOrFreeze(true);
        }
    }

    private void Update()
    {
        if (isRotate)
        {
            if (isSlowDown)
            {
                // Slows the spin by 324°/s each second, so going from 200 to 20°/s takes about
                // 0.56 s.
                rotateSpeed -= Time.deltaTime * 180f * 1.8f;
                rotateSpeed = Mathf.Max(minRotateSpeed, rotateSpeed);
            }
            // Rotate defaults to Space.Self, so the stack spins about levelParent's local Y axis.
            levelParent.Rotate(Vector3.up * Time.deltaTime * rotateSpeed);
        }

    }

}
