/*
 * Drives the game's top-level flow. Start subscribes handlers to dispatcher events and asks the
 * native layer to log in. A login or an account switch initialises the user; on the first login it
 * also builds the level, cannon, battle, gold and skill managers, then dispatches EnteringTheHall.
 * After that, events chain the states: entering the hall resets the arena, and a death either
 * offers one revive or settles the run. Passing a level or settling reports the result and records
 * a new best score. The banner ad refreshes every 30 seconds, and the user config is saved on
 * quit, pause or focus loss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolmeRix;
using DG.Tweening;

public class OS_GameManager : SingletonManage<OS_GameManager>
{
    private GameState _currentState;
    public GameState currentState
    {
        get
        {
            return _currentState;
        }
        private set
        {
            _currentState = value;
        }
    }

    private OS_LevelManager levelManager;
    private OS_SkillManage skillManager;
    /// <summary>
    /// Set once the player has revived in the current run, so toLastForALifetime offers a revive
    /// only while it is false; passing a level and settling both clear it.
    /// </summary>
    private bool isRevived = false;

    /// <summary>
    /// Last non-empty banner placement, reused when showBannerAd is called with no argument, as the
    /// 30-second timer does.
    /// </summary>
    private string bannerPath = string.Empty;

    void Start()
    {
        //监听事件   
        EventDispatcher.Manage.AddListener(EventKey.EnteringTheHall, enteringTheHall);
        EventDispatcher.Manage.AddListener(EventKey.EnteringTheRoom, enteringTheRoom);
        EventDispatcher.Manage.AddListener(EventKey.ResetTheArena, resetTheArena);
        EventDispatcher.Manage.AddListener(EventKey.PassALevel, onPassALevel);
        EventDispatcher.Manage.AddListener(EventKey.PlayerDie, toLastForALifetime);
        EventDispatcher.Manage.AddListener(EventKey.GameSettlement, gameSettlement);
        EventDispatcher.Manage.AddListener(EventKey.PlayerRevive, playRevive);

        NativeConnect.Connect.callLogin(string.Empty, onLoginSuccess, onChange);

        NativeConnect.Connect.addListener("Exit", OnExitGame);
    }

    private void onLoginSuccess(string info)
    {
        OS_User.Manage.init(() => {
            uploadPlayerInfo();
            // levelManager also serves as the "game already built" flag. The first login builds
            // everything through initGame, which dispatches EnteringTheHall itself. A later login
            // or account switch only returns to the hall.
            if (levelManager == null) initGame();
            else EventDispatcher.Manage.Dispatch(EventKey.EnteringTheHall);
        });
    }

    void uploadPlayerInfo()
    {
        NativeConnect.Connect.callReportRoleInfo(string.Empty);
    }

    private void onChange(string info)
    {
        onLoginSuccess(info);//切换账号的话重新按登录成功处理
    }

    void initGame()
    {
        DataManage.Manage.initForeverTable();

        var tempGo = new GameObject();
        tempGo.name = "GameLevel";
        tempGo.transform.SetParent(transform, false);
        levelManager = tempGo.AddComponent<OS_LevelManager>();
        // init only registers event listeners; the platforms are built later, when ResetTheArena
        // calls reset.
        levelManager.init();
        //-----
        tempGo = transform.Find("GameCannon").gameObject;
        tempGo.AddComponent<OS_CannonManager>();
        // OS_CannonManager.Interface is usable only after the AddComponent above; resetTheArena
        // and updateRecord both depend on it.
        OS_CannonManager.Interface.init();
        //-----
        tempGo = ResourcesManage.Manage.loadAsset<GameObject>("Battle/", "GameBattle");
        tempGo = Instantiate(tempGo);
        Transform canvasTm = transform.Find("GameCanvas");
        tempGo.transform.SetParent(canvasTm, false);
        tempGo.transform.SetAsFirstSibling();
        var os_BM = tempGo.AddComponent<OS_BattleManager>();
        os_BM.init();
        //-----
        tempGo = ResourcesManage.Manage.loadAsset<GameObject>("Other/", "GoldManager");
        tempGo = Instantiate(tempGo);
        tempGo.transform.SetParent(canvasTm, false);
        tempGo.AddComponent<OS_GoldManager>();
        OS_GoldManager.Interface.init();
        //-----
        tempGo = new GameObject();
        tempGo.name = "GameSkill";
        tempGo.transform.SetParent(transform);
        skillManager = tempGo.AddComponent<OS_SkillManage>();
        skillManager.init();

        // Dispatched last, so every manager created above already exists when the hall handler
        // resets the arena.
        EventDispatcher.Manage.Dispatch(EventKey.EnteringTheHall);
    }

    private void enteringTheHall()
    {
        WindowManager.Manage.createWindow<OS_WHall>(WindowID.Hall, (obj) => {
            obj.showView();
        });

        EventDispatcher.Manage.Dispatch(EventKey.ResetTheArena);
        currentState = GameState.Hall;
        showBannerAd("OnHall");
    }

    private void enteringTheRoom()
    {
        currentState = GameState.Room;
        // Players at user level 1 or below get no interstitial.
        if (OS_User.Manage.level > 1)
            AdMgr.Instance.ShowInterAd("OnRoom", null);
    }

    private void resetTheArena()
    {
        levelManager.reset();
        OS_CannonManager.Interface.setInitialPosAndAngles(levelManager.startPoint());
        OS_CannonManager.Interface.reset(false);
        skillManager.reset();
    }

    private void onPassALevel()
    {
        isRevived = false;
        showBannerAd("OnPassLevel");
        GA_Ctrl.Level(OS_User.Manage.level, true);
        updateRecord();
        WindowManager.Manage.createWindow<OS_WPassLevel>(WindowID.PassLevel, (obj) => {
            obj.showView();
        });
        EventDispatcher.Manage.Dispatch(EventKey.UpdateTheLevel);
    }

    private void toLastForALifetime()
    {
        showBannerAd("OnDie");
        // A revive is offered only if the player has not revived yet this run and the native layer
        // reports video as available; otherwise the run settles at once.
        if (!isRevived && NativeConnect.Connect.VideoState)
        {
            WindowManager.Manage.createWindow<OS_WRevive>(WindowID.Revive, (obj) => {
                obj.showView();
            });
        }
        else
        {
            EventDispatcher.Manage.Dispatch(EventKey.GameSettlement);
        }
    }

    private void playRevive()
    {
        isRevived = true;
    }

    private void gameSettlement()
    {
        isRevived = false;
        showBannerAd("OnSettle");
        GA_Ctrl.Level(OS_User.Manage.level, false);
        updateRecord();
        WindowManager.Manage.createWindow<OS_WSettlement>(WindowID.Settlement, (obj) => { 
            obj.showView();
        });
    }

    private void updateRecord()
    {
        // Only a score strictly above the stored best is dispatched, so a tie changes nothing.
        if (OS_CannonManager.Interface.score > OS_User.Manage.maxScore) {
            EventDispatcher.Manage.Dispatch(EventKey.UpdateMaxScore, OS_CannonManager.Interface.score);
        }
    }
    #region 游戏退出程序

    void OnExitGame(string str)
    {
        Application.Quit();
    }

    void OnApplicationQuit()
    {
        Debug.Log("游戏强制退出");
        OS_User.Manage.SaveGameConfig();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause) {
            // Pause and focus loss each save, so going to the background may save more than once.
            OS_User.Manage.SaveGameConfig();
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus) {
            MiliSdkUtil.GetInstance().CreateAd("Insert_OnApplicationFocus", null);
            OS_User.Manage.SaveGameConfig();
        }
    }

    #endregion

    /// <summary>
    /// 广告显示
    /// </summary>
    /// <param name="path">路径</param>
    public void showBannerAd(string path = "") {
        if (!string.IsNullOrEmpty(path)) {
            bannerPath = path;
        }
        AdMgr.Instance.ShowBannerAd(bannerPath);
        // Stopping by name before starting keeps a single timer running, so each call pushes the
        // next automatic refresh a full 30 seconds out.
        StopCoroutine("awitTimeToShowBanner");
        StartCoroutine("awitTimeToShowBanner");
    }
    IEnumerator awitTimeToShowBanner() {
        // showBannerAd restarts this coroutine, so the banner keeps refreshing every 30 seconds
        // for as long as this object runs.
        yield return new WaitForSeconds(30.0f);
        showBannerAd();
    }
}
