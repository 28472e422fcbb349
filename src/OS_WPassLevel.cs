/*
 * Result screen after a passed level. showView fills in the level number, the score held by
 * OS_CannonManager and the best score, then plays "Settlement_A" and requests an interstitial ad.
 * Next and Home both play that animation backwards and hide the window. Next then dispatches
 * ResetTheArena and requests a second interstitial, while Home dispatches EnteringTheHall.
 */
using UnityEngine;
using UnityEngine.UI;
using SolmeRix;

/// <summary>
/// 完成关卡过后结算界面
/// </summary>
public class OS_WPassLevel : GameWindow {
    //View
    private Animation anm;
    private Text passText;
    private Text score;
    private Text maxScore;

    public override void init() {
        anm = GetComponent<Animation>();
        passText = transform.Find("Center/Level").GetComponent<Text>();
        score = transform.Find("Center/Score").GetComponent<Text>();
        maxScore = transform.Find("Center/MaxScore").GetComponent<Text>();

        Button btn_Next = transform.Find("Center/ReturnBtn").GetComponent<Button>();
        btn_Next.onClick.AddListener(btnCallBack_Next);
        Button btn_Home = transform.Find("HomeBtn").GetComponent<Button>();
        btn_Home.onClick.AddListener(btnCallBack_Home);
        Button btn_Rank = transform.Find("RankBtn").GetComponent<Button>();
        btn_Rank.onClick.AddListener(btnCallBack_Rank);
    }
    /// <summary>
    /// 显示视图
    /// </summary>
    public void showView() {
        // The D format specifier accepts only integer values, so level and maxScore must be
        // integral types or string.Format throws.
        passText.text = string.Format("第{0:D}关通过", SingleClass<OS_User>.Manage.level);
        score.text = SingletonManage<OS_CannonManager>.Interface.score.ToString();
        // The best score is wrapped in a rich-text colour tag, which renders as colour only if the
        // Text component has rich text enabled.
        maxScore.text = string.Format("历史最高：<color=#FFC000FF>{0:D}</color>", SingleClass<OS_User>.Manage.maxScore);
        gameObject.SetActive(true);
        AnimationExtend.Manage.playAnimation(anm, "Settlement_A");

        AdMgr.Instance.ShowInterAd("OnPassLevel");
    }
    /// <summary>
    /// 进入下一关
    /// </summary>
    private void btnCallBack_Next() {
        // The window hides, the event fires and the ad is requested only after the reverse
        // animation finishes.
        AnimationExtend.Manage.reversePlayAnimation(anm, "Settlement_A", () => {
            gameObject.SetActive(false);
            SingleClass<EventDispatcher>.Manage.Dispatch(EventKey.ResetTheArena);
            AdMgr.Instance.ShowInterAd("OnPassLevelEnter");
        });
    }
    /// <summary>
    /// 返回大厅
    /// </summary>
    private void btnCallBack_Home() {
        // Going back to the hall likewise waits for the reverse animation before hiding and
        // dispatching.
        AnimationExtend.Manage.reversePlayAnimation(anm, "Settlement_A", () => {
            gameObject.SetActive(false);
            SingleClass<EventDispatcher>.Manage.Dispatch(EventKey.EnteringTheHall);
        });
    }
    /// <summary>
    /// 查看排行榜
    /// </summary>
    private void btnCallBack_Rank() {

    }
}
