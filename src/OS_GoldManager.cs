/*
 * Shows the player's gold on the HUD and animates changes to it. Both onGoldChange overloads first
 * apply the difference to OS_User. The first then counts the label up right away; the second
 * launches a six-coin fly effect and counts only after the first coin finishes. Update moves the
 * coins every frame and starts the count once onEffectEnd has set its flag. goldStartNum holds the
 * value shown before the change, and the count runs from it up to the stored gold.
 */
using SolmeRix;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OS_GoldManager : SingletonManage<OS_GoldManager>
{
    private Text goldText;
    private GoldEffect goldEffect;
    private bool isShowEffect;
    private bool isGoldNumChange = false;
    private int goldStartNum = 0;
    private float t = 0f;

    public int goldNum { get { return OS_User.Manage.gold; } }

    public void init()
    {
        goldText = transform.Find("Gold/Text").GetComponent<Text>();
        goldText.text = goldNum.ToString();
        Transform effectTm = transform.Find("Effect");
        // The coins fly to the label's position, which is the Gold node's offset plus the offset
        // of its Text child.
        Vector3 targetPos = transform.Find("Gold").localPosition + transform.Find("Gold/Text").localPosition;
        goldEffect = new GoldEffect(effectTm, targetPos, onEffectEnd);
    }

    public void onGoldChange(int difference) {
        goldStartNum = goldNum;
        OS_User.Manage.onGoldChange(difference);
        // Measured from the stored gold before and after the call, so it reflects whatever
        // OS_User.Manage.onGoldChange actually applied.
        int dValue = goldNum - goldStartNum;
        StartCoroutine(doGradient(dValue));
    }

    IEnumerator doGradient(int dValue) {
        float total = 0.5f;
        // Spreads the count over about half a second; for example, a gain of 10 waits 0.05 s per
        // step. With a change of zero or a loss, the loop does not run and the label jumps
        // straight to the stored value.
        float seconds = total / dValue;
        for (int i = 0; i < dValue; i++) {
            goldStartNum++;
            goldText.text = goldStartNum.ToString();
            yield return new WaitForSeconds(seconds);
        }
        // This final write makes the label match the stored gold even if more changes arrived
        // during the count.
        goldText.text = goldNum.ToString();
    }

    public void onGoldChange(int difference, Vector2 startPos) {
        goldStartNum = goldNum;
        OS_User.Manage.onGoldChange(difference);
        // goldStartNum keeps the pre-change value until the coins arrive, so the label stays the
        // same while they are in flight.
        goldEffect.showEffect(startPos);
        isShowEffect = true;
    }

    private void onEffectEnd() {
        isShowEffect = false;
        isGoldNumChange = true;
    }

    private void Update() {
        goldEffect.updateMove();
        if (isGoldNumChange) {
            isGoldNumChange = false;
            StartCoroutine(doGradient(goldNum - goldStartNum));
        }
    }

//---Gold Effect--------------------------------------
    class GoldEffect
    {
        private GoldEffectItem[] goldAry;
        private System.Action endMoveCallBack;
        private int goldEndMoveCount;
        /// <summary>
        /// Lets the end callback fire once per showEffect, on the first coin to finish, rather than
        /// on the last.
        /// </summary>
        private bool isCanCallBack = false;
        private Transform goldEffectTm;

        public GoldEffect(Transform tm , Vector2 targetPos, System.Action endMoveCallBack)
        {
            goldEffectTm = tm;
            GameObject parentTemp = goldEffectTm.GetChild(0).gameObject;
            GoldEffectItem tempItem = null;
            // Six coins: the first reuses the Effect node's first child, and the other five are
            // clones of it.
            goldAry = new GoldEffectItem[6];
            for (int i = 0; i < goldAry.Length; i++) {
                GameObject tempGo = null;
                if (i == 0) tempGo = parentTemp;
                else {
                    tempGo = Object.Instantiate(parentTemp);
                    tempGo.transform.SetParent(goldEffectTm, false);
                }
                tempItem = new GoldEffectItem(tempGo.transform as RectTransform, i, targetPos, onGoldEndMove);
                goldAry[i] = tempItem;
            }
            this.endMoveCallBack = endMoveCallBack;
        }

        public void showEffect(Vector2 startPos)
        {
            // Counts down as each coin reports its end; the effect node is hidden once all six
            // have reported.
            goldEndMoveCount = goldAry.Length;
            for (int i = 0; i < goldAry.Length; i++) {
                goldAry[i].doMove(startPos);
            }
            isCanCallBack = true;
            goldEffectTm.gameObject.SetActive(true);
        }

        public void updateMove()
        {
            for (int i = 0; i < goldAry.Length; i++) {
                goldAry[i].updateMove();
            }
        }

        private void onGoldEndMove()
        {
            goldEndMoveCount--;
            if (endMoveCallBack != null && isCanCallBack) {
                isCanCallBack = false;
                endMoveCallBack();
            }
            if (goldEndMoveCount <= 0) goldEffectTm.gameObject.SetActive(false);
        }

        class GoldEffectItem
        {
            private RectTransform goldRTm;
            private float r = 100f;

            private Vector2 inCirclePos;
            private Vector2 targetPos;

            private float distance;
            private float firstMoveTime = 2f;
            private Vector2 firstEndPos;
            private Vector2 secondEndPoint;
            private float secondMoveTime;
            private float moveSpeed;
            private System.Action onMoveEndCallBack;

            private float totalTime;
            private GoldState _goldState;

            public GoldEffectItem(RectTransform rTm, int index, Vector2 endPos,System.Action onMoveEndCallBack)
            {
                goldRTm = rTm;
                // Each coin gets its own direction on the ring, 60 degrees apart and starting at
                // -30. Index 0 aims at -30°, index 1 at 30°, and index 5 at 270°.
                int dValue = index * 60 - 30;
                inCirclePos.x = r * Mathf.Cos(dValue * Mathf.PI / 180);
                inCirclePos.y = r * Mathf.Sin(dValue * Mathf.PI / 180);
                // Later coins take longer on the second leg, from 2 s for index 0 up to 4.5 s for
                // index 5, so they arrive one after another.
                secondMoveTime = index * 0.5f + 2f;
                secondEndPoint = endPos;
                this.onMoveEndCallBack = onMoveEndCallBack;
            }

            GoldState goldState
            {
                get {
                    return _goldState;
                }
                // The setter runs the entry action of the new state before storing it. FirstMove
                // aims at the coin's ring point. SecondMove starts near that point with up to 40
                // units of random jitter and heads for the label. EndMove reports to the owner.
                set {
                    switch (value) {
                        case GoldState.EndMove:
                            if (onMoveEndCallBack != null)
                                onMoveEndCallBack();
                            break;
                        case GoldState.FirstMove:
                            goldRTm.localScale = Vector3.one;
                            firstEndPos = goldRTm.anchoredPosition + inCirclePos;
                            setMoveData(goldRTm.anchoredPosition, firstEndPos, firstMoveTime);
                            break;
                        case GoldState.SecondMove:
                            Vector3 tempV3 = firstEndPos + new Vector2(UnityEngine.Random.Range(-40, 40), UnityEngine.Random.Range(-40, 40));
                            setMoveData(tempV3, secondEndPoint, secondMoveTime);
                            break;
                    }
                    _goldState = value;
                }
            }

            public void doMove(Vector2 startPos)
            {
                // Real-time deadline equal to both legs from now; a coin still moving past it is
                // forced to EndMove.
                totalTime = Time.realtimeSinceStartup + firstMoveTime + secondMoveTime;
                goldRTm.anchoredPosition = startPos;
                goldState = GoldState.FirstMove;
            }

            public void updateMove()
            {
                if (!goldState.Equals(GoldState.EndMove)) {
                    float tempF = Vector2.Distance(goldRTm.anchoredPosition, targetPos);
                    if (tempF <= 0.1f) {
                        if (goldState.Equals(GoldState.FirstMove)) {
                            goldState = GoldState.SecondMove;
                        }
                        else {
                            goldState = GoldState.EndMove;
                        }

                    }
                    else {
                        goldRTm.anchoredPosition = Vector2.MoveTowards(goldRTm.anchoredPosition, targetPos, moveSpeed * Time.deltaTime);
                    }
                    if (totalTime < Time.realtimeSinceStartup && !goldState.Equals(GoldState.EndMove)) {
                        goldState = GoldState.EndMove;
                    }
                }

            }

            private void setMoveData(Vector2 startPos, Vector2 endPos, float moveTime)
            {
                goldRTm.anchoredPosition = startPos;
                targetPos = endPos;
                distance = Vector2.Distance(startPos, endPos);
                // Speed is distance over duration: a 100-unit leg over 2 s moves 50 units per
                // second. A zero-length leg gets speed zero, and the 0.1 arrival check ends it at
                // once.
                moveSpeed = distance / moveTime;
            }
        }

        public enum GoldState
        {
            FirstMove = 1,
            SecondMove = 2,
            EndMove = 3,
        }

    }
}
