/*
 * Runs the hall screen. init caches the settings panel and wires every button, and showView plays
 * the "Hall_A" intro. Play runs that intro backwards, then dispatches EnteringTheRoom and hides
 * the window. The settings button toggles a mask whose height grows from 0 to its designed height,
 * popping in the grid items one by one as the tween advances. The vibration and sound buttons
 * store their choice in VibratorManager and SoundManager and swap which button of each On/Off pair
 * is visible.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SolmeRix;
using UnityEngine.Events;

public class OS_WHall : GameWindow {
    //View
    private Animation anm;
    private RectTransform bgMask;
    private Transform gridParent;
    private GameObject vibratorOn;
    private GameObject vibratorOff;
    private GameObject soundOn;
    private GameObject soundOff;

    private bool showState;
    /// <summary>
    /// Designed mask height read in init; the open tween grows the mask back to it.
    /// </summary>
    private float maxHeight;
    private Tweener tween;
    /// <summary>
    /// Index of the next grid child that receives a JellyAnimation during the open tween.
    /// </summary>
    private int nextShow;

    public override void init() {
        anm = GetComponent<Animation>();
        bgMask = transform.Find("Setting/Mask").GetComponent<RectTransform>();
        var size = bgMask.sizeDelta;
        maxHeight = size.y;
        // Collapsing the mask to zero height makes the panel start closed, matching showState's
        // default of false.
        size.y = 0;
        bgMask.sizeDelta = size;
        gridParent = transform.Find("Setting/Mask/Items");
        vibratorOn = transform.Find("Setting/Mask/Items/0/On").gameObject;
        vibratorOff = transform.Find("Setting/Mask/Items/0/Off").gameObject;
        soundOn = transform.Find("Setting/Mask/Items/1/On").gameObject;
        soundOff = transform.Find("Setting/Mask/Items/1/Off").gameObject;

        Button btn_Play = transform.Find("Play/PlayBtn").GetComponent<Button>();
        btn_Play.onClick.AddListener(btnCallBack_Play);
        Button btn_Setting = transform.Find("Setting/SettingBtn").GetComponent<Button>();
        btn_Setting.onClick.AddListener(btnCallBack_Setting);
        Button btn_VibratorOn = vibratorOn.GetComponent<Button>();
        btn_VibratorOn.onClick.AddListener(() => btnCallBack_Vibrator(true));
        Button btn_VibratorOff = vibratorOff.GetComponent<Button>();
        btn_VibratorOff.onClick.AddListener(() => btnCallBack_Vibrator(false));
        Button btn_SoundOn = soundOn.GetComponent<Button>();
        btn_SoundOn.onClick.AddListener(() => btnCallBack_Sound(true));
        Button btn_SoundOff = soundOff.GetComponent<Button>();
        btn_SoundOff.onClick.AddListener(() => btnCallBack_Sound(false));
        Button btn_Recover = transform.Find("Setting/Mask/Items/2/RecoverBtn").GetComponent<Button>();
        btn_Recover.onClick.AddListener(btnCallBack_Recover);

        // Syncs the buttons with the stored settings; a SavePlayState of 1 counts as sound on.
        setVibratorActive(SingleClass<VibratorManager>.Manage.vibratorState);
        setSoundActive(SoundManager.Manage.SavePlayState.Equals(1));
    }
    /// <summary>
    /// 显示视图
    /// </summary>
    public void showView() {
        gameObject.SetActive(true);
        AnimationExtend.Manage.playAnimation(anm, "Hall_A");
    }
    /// <summary>
    /// 开始游戏
    /// </summary>
    private void btnCallBack_Play() {
        GA_Ctrl.click_Start();
        AnimationExtend.Manage.reversePlayAnimation(anm, "Hall_A", () => {
            SingleClass<EventDispatcher>.Manage.Dispatch(EventKey.EnteringTheRoom);
            gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// 设置
    /// </summary>
    private void btnCallBack_Setting() {
        GA_Ctrl.click_Set();
        showState = !showState;
        var size = bgMask.sizeDelta;
        if (showState) {
            size.y = maxHeight;
            nextShow = 0;
            // delayedShowGrid reads this tween for its progress, so the tween is stored in the
            // field.
            tween = bgMask.DOSizeDelta(size, 0.3f).OnUpdate(delayedShowGrid);
        } else {
            size.y = 0;
            // Closing snaps the height to 0 without animation and kills an open tween that is
            // still running.
            bgMask.sizeDelta = size;
            if (tween != null) tween.Kill();
            tween = null;
        }
    }
    /// <summary>
    /// 延时显示子物体
    /// </summary>
    private void delayedShowGrid() {
        // Adds at most one JellyAnimation per update, one per quarter of progress. At 10% next is
        // 0, so child 0 gets one; at 30% next is 1, so child 1 follows. Children that lag behind
        // catch up on later updates, and the childCount check stops at the last child.
        var amount = tween.ElapsedDirectionalPercentage();
        var next = (int)(amount / 0.25f);
        if (next >= nextShow && nextShow < gridParent.childCount) {
            gridParent.GetChild(nextShow).gameObject.AddComponent<JellyAnimation>();
            nextShow++;
        }
    }
    /// <summary>
    /// 控制震动
    /// </summary>
    private void btnCallBack_Vibrator(bool isOn) {
        GA_Ctrl.click_Vibrate();
        setVibratorActive(isOn);
        SingleClass<VibratorManager>.Manage.vibratorState = isOn;
    }
    /// <summary>
    /// The visible button is the action on offer: with vibration on, only the Off button shows, and
    /// pressing it passes false.
    /// </summary>
    private void setVibratorActive(bool isOn) {
        vibratorOn.SetActive(!isOn);
        vibratorOff.SetActive(isOn);
    }
    /// <summary>
    /// 控制声音
    /// </summary>
    private void btnCallBack_Sound(bool isOn) {
        GA_Ctrl.click_Sound();
        setSoundActive(isOn);
        SoundManager.Manage.SavePlayState = isOn ? 1 : 0;
    }
    /// <summary>
    /// Same pattern as vibration; the stored value is 1 for on and 0 for off.
    /// </summary>
    private void setSoundActive(bool isOn) {
        soundOn.SetActive(!isOn);
        soundOff.SetActive(isOn);
    }
    /// <summary>
    /// 复原
    /// </summary>
    private void btnCallBack_Recover() {
    }
}
