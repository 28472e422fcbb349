/*
 * Drives the battle HUD: the skill button, the level text and the score text. init finds these
 * widgets, records the skill button's starting X as its hidden position and subscribes to
 * dispatcher events. A full energy bar slides the button to X = 0, and a skill-launch callback or
 * entering the hall slides it back. A click only dispatches RequestLaunchSkill. init must run
 * before any of these events fire, because every handler uses fields that init sets.
 */
using DG.Tweening;
using SolmeRix;
using UnityEngine;
using UnityEngine.UI;

public class OS_BattleManager : MonoBehaviour
{
    #region 字段
    /// <summary>
    /// 技能按钮
    /// </summary>
    private RectTransform skillRTm;
    /// <summary>
    /// 显示级别的文本
    /// </summary>
    private Text levelText;
    /// <summary>
    /// 显示分数的文本
    /// </summary>
    private Text scoreText;
    /// <summary>
    /// 技能按钮隐藏时的位置
    /// </summary>
    private float hideAnchorsPosX;
    #endregion

    #region 添加监听
    public void init()
    {
        skillRTm = transform.Find("SkillBtn").GetComponent<RectTransform>();
        // The X from the layout is reused as the hidden X, so the button starts out in its hidden
        // state.
        hideAnchorsPosX = skillRTm.anchoredPosition.x;
        levelText = transform.Find("Level").GetComponent<Text>();
        scoreText = transform.Find("Score").GetComponent<Text>();
        Button skillButton = skillRTm.GetComponent<Button>();
        skillButton.onClick.AddListener(btnCallBack_Skill);
        EventDispatcher.Manage.AddListener(EventKey.ResetTheArena, reset);
        EventDispatcher.Manage.AddListener<int>(EventKey.UpdateTheScore, updateScore);
        EventDispatcher.Manage.AddListener(EventKey.FullTheEnergy, showTheSkill);
        EventDispatcher.Manage.AddListener(EventKey.LaunchSkillCallBack, hideTheSkill);
        EventDispatcher.Manage.AddListener(EventKey.EnteringTheHall, hideTheSkill);
    }

    /// <summary>
    /// Only the level text is refreshed here. The score text changes only through UpdateTheScore.
    /// </summary>
    private void reset()
    {
        updateLevel();
    }
    #endregion

    private void updateLevel()
    {
        // The level is read from OS_User when the arena resets, so later level changes show only
        // on the next reset.
        levelText.text = string.Format("级别{0:D}", SingleClass<OS_User>.Manage.level);
    }

    private void updateScore(int score)
    {
        scoreText.text = score.ToString();
    }

    #region 按钮的点击对应的功能实现
    /// <summary>
    /// 技能按钮的回调
    /// </summary>
    private void btnCallBack_Skill()
    {
        // The button does not fire anything itself. It sends a request, and other listeners decide
        // whether the skill launches.
        EventDispatcher.Manage.Dispatch(EventKey.RequestLaunchSkill);
    }
    #endregion

    private void showTheSkill()
    {
        skillGirdMove(0f);
    }

    private void hideTheSkill()
    {
        skillGirdMove(hideAnchorsPosX);
    }

    private void skillGirdMove(float posX)
    {
        // Tweens only the anchored X over 0.2 s. Y is left unchanged.
        skillRTm.DOAnchorPosX(posX, 0.2f);
    }
}
