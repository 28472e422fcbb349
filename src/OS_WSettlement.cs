/*
 * Final result screen. showView writes the score from OS_CannonManager and the coloured best
 * score, plays "Settlement_A" and requests the "OnSettle" interstitial. ReturnBtn and HomeBtn both
 * lead to btnCallBack_Home. It plays the animation backwards, then hides the window, dispatches
 * EnteringTheHall and requests the "OnSettleEnter" interstitial.
 */
using UnityEngine;
using UnityEngine.UI;
using SolmeRix;

/// <summary>
/// 结算界面
/// </summary>
public class OS_WSettlement : GameWindow {
    //View
    private Animation anm;
    private Text score;
    private Text maxScore;

    public override void init() {
        anm = GetComponent<Animation>();
        score = transform.Find("Center/Score").GetComponent<Text>();
        maxScore = transform.Find("Center/MaxScore").GetComponent<Text>();

        Button btn_Next = transform.Find("Center/ReturnBtn").GetComponent<Button>();
        btn_Next.onClick.AddListener(btnCallBack_Home);
        Button btn_Home = transform.Find("HomeBtn").GetComponent<Button>();
        btn_Home.onClick.AddListener(btnCallBack_Home);
        Button btn_Rank = transform.Find("RankBtn").GetComponent<Button>();
        btn_Rank.onClick.AddListener(btnCallBack_Rank);
    }
    /// <summary>
    /// 显示视图
    /// </summary>
    public void showView() {
        score.text = SingletonManage<OS_CannonManager>.Interface.score.ToString();
        // As on the pass screen, {0:D} needs an integral maxScore.
        maxScore.text = string.Format("历史最高：<color=#FFC000FF>{0:D}</color>", SingleClass<OS_User>.Manage.maxScore);
        gameObject.SetActive(true);
        AnimationExtend.Manage.playAnimation(anm, "Settlement_A");

        AdMgr.Instance.ShowInterAd("OnSettle");
    }
    /// <summary>
    /// 返回大厅
    /// </summary>
    private void btnCallBack_Home() {
        // The return to the hall and the second ad wait for the reverse animation to finish.
        AnimationExtend.Manage.reversePlayAnimation(anm, "Settlement_A", () => {
            gameObject.SetActive(false);
            SingleClass<EventDispatcher>.Manage.Dispatch(EventKey.EnteringTheHall);
            AdMgr.Instance.ShowInterAd("OnSettleEnter");
        });
    }
    /// <summary>
    /// 查看排行榜
    /// </summary>
    private void btnCallBack_Rank() {

    }
}
