/*
 * Revive prompt. showView opens the window and starts a countdown in which the bar drains over
 * about five seconds, and the skip button appears once the bar falls below 80%. Tapping the bar or
 * the revive button stops the countdown and requests a rewarded video, whose result chooses
 * between PlayerRevive and GameSettlement. Skipping, or letting the countdown run out, dispatches
 * GameSettlement after the closing animation. The first showView also loads the button text and
 * the video icon.
 */
using UnityEngine;
using UnityEngine.UI;
using SolmeRix;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 复活弹窗
/// </summary>
public class OS_WRevive : GameWindow {
    //View
    private Animation anm;
    private Image timeBar;
    private GameObject skipGo;
    private Image videoImage;
    private Text reviveText;

    private bool isCountDown;
    /// <summary>
    /// Set after the first showView, so the text and icon load only once.
    /// </summary>
    private bool isLoad;

    public override void init() {
        anm = GetComponent<Animation>();
        timeBar = transform.Find("Continue/TimeBar").GetComponent<Image>();
        Button btn = timeBar.GetComponent<Button>();
        btn.onClick.AddListener(btnCallBack_revive);
        Button btn_Revive = transform.Find("Continue/ReviveBtn").GetComponent<Button>();
        btn_Revive.onClick.AddListener(btnCallBack_revive);
        skipGo = transform.Find("SkipBtn").gameObject;
        Button btn_Skip = skipGo.GetComponent<Button>();
        btn_Skip.onClick.AddListener(btnCallBack_Skip);
    }
    /// <summary>
    /// 显示视图
    /// </summary>
    public void showView() {
        skipGo.SetActive(false);
        gameObject.SetActive(true);
        AnimationExtend.Manage.playAnimation(anm, "Revive_A");
        StartCoroutine(doCountDown());
        if (!isLoad) {
            miliChange();
            isLoad = true;
        }
    }
    /// <summary>
    /// 倒计时
    /// </summary>
    private IEnumerator doCountDown() {
        isCountDown = true;
        float time = 0f;
        // time advances by a fifth of each frame's deltaTime, so it reaches 1 after about 5
        // seconds; the fill drops under 0.8 once time passes 0.2, about 1 second in.
        while (time < 1 && isCountDown) {
            time += Time.deltaTime * 0.2f;
            timeBar.fillAmount = Mathf.Lerp(1, 0, time);
            if (timeBar.fillAmount < 0.8f && !skipGo.activeSelf) {
                skipGo.SetActive(true);
            }
            yield return new WaitForEndOfFrame();
        }
        // The prompt skips on its own only when the countdown ran out, not when a button cleared
        // the flag.
        if (isCountDown) {
            btnCallBack_Skip();
        }
    }
    /// <summary>
    /// 复活点击事件
    /// </summary>
    private void btnCallBack_revive() {
        isCountDown = false;
        gameObject.SetActive(false);
        AdMgr.Instance.ShowRewardVideoAd("OnRevive", onResulit_Again);
    }
    private void onResulit_Again(string resulit) {
        // Only the exact string "True" counts as a completed video; any other result goes to
        // settlement.
        if (resulit.Equals("True")) {
            SingleClass<EventDispatcher>.Manage.Dispatch(EventKey.PlayerRevive);
        } else {
            SingleClass<EventDispatcher>.Manage.Dispatch(EventKey.GameSettlement);
        }
    }
    /// <summary>
    /// 跳过点击事件
    /// </summary>
    private void btnCallBack_Skip() {
        isCountDown = false;
        GA_Ctrl.Fuhuo_ContinueClick();
        AnimationExtend.Manage.reversePlayAnimation(anm, "Revive_A", () => {
            gameObject.SetActive(false);
            SingleClass<EventDispatcher>.Manage.Dispatch(EventKey.GameSettlement);
        });
    }
    /// <summary>
    /// 米粒切换
    /// </summary>
    private void miliChange() {
        reviveText = transform.Find("Continue/ReviveBtn/Text").GetComponent<Text>();
        reviveText.text = GameExtension.SettlementContinueBtnText(MiliSdkUtil.GetInstance());
        videoImage = transform.Find("Continue/TimeBar/Video").GetComponent<Image>();
        StartCoroutine(loadVideoIcon());
    }
    private IEnumerator loadVideoIcon() {
        // The jar:file URL with "!/assets/" addresses a file inside the Android package's assets
        // folder.
        string infoPath = "jar:file://" + Application.dataPath + "!/assets/" + GameExtension.SettlementContinueImg(MiliSdkUtil.GetInstance());
        Debug.Log(infoPath);
        WWW www = new WWW(infoPath);
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            Texture2D videoIMG = www.texture;
            // The sprite covers the whole texture with a centred pivot, and SetNativeSize matches
            // the image to the texture's pixel size.
            Sprite sp = Sprite.Create(videoIMG, new Rect(0, 0, videoIMG.width, videoIMG.height), new Vector2(0.5f, 0.5f));
            videoImage.sprite = sp;
            videoImage.SetNativeSize();
        }
        www.Dispose();
    }
}
