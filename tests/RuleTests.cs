/*
 * Checks the game's classes inside the test process: the constructor builds the bare scene once,
 * and shared singletons such as SoundManager.Manage, EventDispatcher.Manage, the data tables and
 * the object pools keep their state from one test to the next, so several tests put back what they
 * change. Bare.Wait advances the game clock through Player.Execute, and Bare.Log captures what was
 * printed; this is how logged errors, ad requests and SDK events are observed. JavaSide is the
 * class UnityCallAndroid reaches by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeRix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Stands for the Java side of UnityCallAndroid.</summary>
public static class JavaSide
{
    public static string version = "7";
    public static int calls;
    public static int Twice(int n) => n * 2;
    public static void Touch() => calls++;
}

/// <summary>The jobs for other callers, and the rules the jobs rest on, through the game's classes in this process.</summary>
public class RuleTests
{
    public RuleTests() => Bare.Scene();

    [Fact]
    public void Job15_AdRequestsGoThroughNativeConnect()
    {
        string video = null, block = null;
        // By the time Log returns, the video has been answered with "False" and the interstitial
        // with an empty string, and the three log lines appear in call order.
        string log = Bare.Log(() =>
        {
            AdMgr.Instance.ShowBannerAd("OnHall");
            AdMgr.Instance.ShowInterAd("OnRoom", answer => block = answer);
            AdMgr.Instance.ShowRewardVideoAd("OnRevive", answer => video = answer);
        });
        Assert.Equal("False", video);
        Assert.Equal("", block);
        Assert.Contains("Banner ad:OnHall\nInterstitial ad:OnRoom\nReward video ad:OnRevive", log);
    }

    [Fact]
    public void Job16_TheGoldCounterCountsUpAndTheCoinsFlyFirst()
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("Other/GoldManager"));
        var gold = go.AddComponent<OS_GoldManager>();
        gold.init();
        Text text = go.transform.Find("Gold/Text").GetComponent<Text>();
        Transform effect = go.transform.Find("Effect");
        int start = OS_User.Manage.gold;
        // Adding 3 gold shows one more at once and counts the rest up, so 0.6 s later the text
        // reads start + 3.
        gold.onGoldChange(3);
        Assert.Equal($"{start + 1}", text.text);
        Bare.Wait(0.6f);
        Assert.Equal($"{start + 3}", text.text);
        // Passing a position flies the coins first: after 0.3 s six coins have left the origin and
        // the text is unchanged; only after the flight do the two gold land and the effect hide.
        gold.onGoldChange(2, Vector2.zero);
        Bare.Wait(0.3f);
        Assert.True(effect.gameObject.activeSelf);
        Assert.Equal(6, Enumerable.Range(0, effect.childCount).Count(i => ((RectTransform)effect.GetChild(i)).anchoredPosition != Vector2.zero));
        Assert.Equal($"{start + 3}", text.text);
        Bare.Wait(7);
        Assert.Equal($"{start + 5}", text.text);
        Assert.False(effect.gameObject.activeSelf);
        Object.Destroy(go);
    }

    [Fact]
    public void Job18_EnumExtendConvertsAndLooksUpMembers()
    {
        EnumExtend e = EnumExtend.Manage;
        // GetEnumMember by number maps 2 to Room; an undefined number logs an error and returns
        // the default, while an unknown name throws.
        Assert.Equal(new[] { GameState.Hall, GameState.Room }, e.EnumToAry<GameState>());
        Assert.Equal(new List<GameState> { GameState.Hall, GameState.Room }, e.EnumToList<GameState>());
        Assert.Contains(e.GetRandomEnumMember<CannonState>(), e.EnumToAry<CannonState>());
        Assert.Equal(GameState.Room, e.GetEnumMember<GameState>(2));
        Assert.Equal(GameState.Hall, e.GetEnumMember<GameState>("Hall"));
        Assert.Contains("不存在具有指定值的常数", Bare.Log(() => Assert.Equal(default(GameState), e.GetEnumMember<GameState>(7))));
        Assert.Throws<ArgumentException>(() => e.GetEnumMember<GameState>("Shop"));
    }

    [Fact]
    public void Job18_UnityCallAndroidCallsStaticMembersOrThrows()
    {
        // Class and member are found by name, so "JavaSide" resolves to the class above; a class
        // that can't be found raises AndroidJavaException.
        Assert.Equal(42, UnityCallAndroid.CallStaticFunction<int>("JavaSide", "Twice", 21));
        UnityCallAndroid.CallStaticFunction("JavaSide", "Touch");
        Assert.Equal(1, JavaSide.calls);
        Assert.Equal("7", UnityCallAndroid.GetStaticVariable<string>("JavaSide", "version"));
        Assert.Throws<AndroidJavaException>(() => UnityCallAndroid.CallStaticFunction("com.example.Missing", "Touch"));
    }

    [Fact]
    public void Job18_SoundManagerPlaysMusicUnlessLocked()
    {
        SoundManager sound = SoundManager.Manage;
        // SavePlayState is set to 1 first so music is allowed to play.
        sound.SavePlayState = 1;
        AudioSource music = sound.GetComponent<AudioSource>();
        sound.playBGMById(1001);
        Assert.True(music.isPlaying);
        Assert.Equal("clip_1001", music.clip.name);
        sound.setBGMPitch(2);
        Assert.Equal(2, music.pitch);
        var mine = new AudioClip { name = "mine" };
        // A scene clip loaded for 1001 does not replace the built-in clip_1001, while 7000 plays
        // the loaded clip.
        sound.loadGameSceneBGM(1001, mine);
        sound.loadGameSceneBGM(7000, mine);
        sound.playBGMById(1001);
        Assert.Equal("clip_1001", music.clip.name);
        sound.playBGMById(7000);
        Assert.Same(mine, music.clip);
        // While Locked, setting SavePlayState to 0 leaves BGMPlayState at 1; the last two lines
        // restore the shared manager for later tests.
        sound.Locked = true;
        sound.SavePlayState = 0;
        Assert.Equal(1, sound.BGMPlayState);
        sound.Locked = false;
        sound.SavePlayState = 1;
    }

    [Fact]
    public void Job18_VectorExtendAndClickUiFindPointsAndTheUiUnderThePointer()
    {
        // From (1, 5, 1), a heading of 90 and a distance of 2 land at (1, 5, 3): x and y stay the
        // same and z grows by 2.
        Vector3 point = VectorExtend.Manage.getRelativePoint(new Vector3(1, 5, 1), 90, 2);
        Assert.Equal(1, point.x, 4);
        Assert.Equal(5, point.y, 4);
        Assert.Equal(3, point.z, 4);
        Assert.Null(ClickUI.getClickUi(Vector2.zero));
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var shade = new GameObject("Shade");
        // An enabled Image anchored from (0,0) to (1,1) covers the screen, so the raycast returns
        // it for any point; once deactivated it no longer counts.
        shade.AddComponent<Image>();
        ((RectTransform)shade.transform).anchorMin = Vector2.zero;
        ((RectTransform)shade.transform).anchorMax = Vector2.one;
        Assert.Same(shade, ClickUI.getClickUi(Vector2.zero));
        Assert.True(ClickUI.IsPointerOverUIObject(Vector2.zero));
        shade.SetActive(false);
        Assert.False(ClickUI.IsPointerOverUIObject(Vector2.zero));
    }

    [Fact]
    public void LevelDataParsesRingsAndRejectsAnEmptyAnimation()
    {
        // Obstacle ids fill the outer ring and leave the inner one empty, and with no animation
        // set, reading clipAry throws FormatException.
        var level = new LevelData { obstacle = "2,3", shape = "3,7", probability = 0 };
        Assert.Empty(level.innerRingAry);
        Assert.Equal(new[] { 2, 3 }, level.outerRingAry);
        Assert.Throws<FormatException>(() => level.clipAry);
        Assert.Contains(level.pillarId, new[] { 3, 7 });
        Assert.False(level.showInnerRing);
        level.probability = 101;
        Assert.True(level.showInnerRing);
    }

    [Fact]
    public void PillarDataReadsModelPairsAndLifeRanges()
    {
        // The life range "10,20" gives 10 to 19, and "4,4" gives exactly 4; model entries are
        // id,material pairs separated by ':'.
        var pillar = new PillarData { life = "10,20", model = "2,5:3,1", head = "0,8", hlife = "1,3" };
        Assert.InRange(pillar.basicLife, 10, 19);
        Assert.Equal(new[] { (2, 5), (3, 1) }, pillar.modelStructAry.Select(m => (m.modelId, m.materialId)));
        Assert.Equal(new[] { 0, 8 }, pillar.headModelAry);
        Assert.Equal(new[] { 1, 3 }, pillar.headLifeAry);
        Assert.Equal(4, new PillarData { life = "4,4" }.basicLife);
    }

    [Fact]
    public void CycleDataScalesByAHundredthAndLogsABadNumber()
    {
        // Entries are split on '#' and numbers are hundredths, so 50 gives a position x of 0.5 and
        // 200 a scale of 2; the unreadable "x" logs a conversion error and counts as 0.
        var cycle = new CycleData { property = "50,200:100#x,100:90", reverse = 1 };
        TMStruct[] path = null;
        Assert.Contains("转换错误", Bare.Log(() => path = cycle.tmDataAry));
        Assert.Equal(0.5f, path[0].localPos.x);
        Assert.Equal(new Vector3(2, 1, 1), path[0].scale);
        Assert.Equal(0f, path[1].localPos.x);
        Assert.Equal(new Vector3(1, 1, 0.9f), path[1].scale);
        Assert.True(cycle.isReverse);
        Assert.False(new CycleData { reverse = 2 }.isReverse);
    }

    [Fact]
    public void EventDispatcherCombinesRemovesAndSurvivesAWrongListener()
    {
        var dispatcher = new EventDispatcher();
        int calls = 0, score = 0;
        Action count = () => calls++;
        // The same delegate added twice runs twice, one removal leaves one call, and a second
        // leaves none: 2 + 1 + 0 = 3 calls.
        dispatcher.AddListener(EventKey.PassAPlatform, count);
        dispatcher.AddListener(EventKey.PassAPlatform, count);
        dispatcher.Dispatch(EventKey.PassAPlatform);
        dispatcher.RemoveListener(EventKey.PassAPlatform, count);
        dispatcher.Dispatch(EventKey.PassAPlatform);
        dispatcher.RemoveListener(EventKey.PassAPlatform, count);
        dispatcher.Dispatch(EventKey.PassAPlatform);
        Assert.Equal(3, calls);
        // A throwing listener is logged and the next one still runs; an argument of the wrong type
        // logs a NullReferenceException instead of reaching the int listeners.
        dispatcher.AddListener<int>(EventKey.UpdateTheScore, n => throw new InvalidOperationException("bad listener"));
        dispatcher.AddListener<int>(EventKey.UpdateTheScore, n => score = n);
        string log = Bare.Log(() => dispatcher.Dispatch(EventKey.UpdateTheScore, 9));
        Assert.Contains("Error: System.InvalidOperationException: bad listener", log);
        Assert.Equal(9, score);
        Assert.Contains("Error: System.NullReferenceException", Bare.Log(() => dispatcher.Dispatch(EventKey.UpdateTheScore, "wrong")));
    }

    [Fact]
    public void PlayerPrefsExtendSavesAndReadsBackADictionary()
    {
        var saved = new Dictionary<string, string> { ["User_Level"] = "3", ["User_Skins"] = "1:4" };
        PlayerPrefsExtend.Manage.Save(saved);
        // The empty save must not wipe the earlier entries, since the read-back still equals the
        // first dictionary.
        PlayerPrefsExtend.Manage.Save(new Dictionary<string, string>());
        Dictionary<string, string> read = null;
        PlayerPrefsExtend.Manage.GetValue(d => read = d);
        Assert.Equal(saved, read);
    }

    [Fact]
    public void OsUserFillsDefaultsLoadsSkinsAndFollowsEvents()
    {
        var fresh = new OS_User();
        // Before init a new user holds 0 gold, level 1, best 0, skin 1 and only skin 1 owned.
        Assert.Equal((0, 1, 0, 1), (fresh.gold, fresh.level, fresh.maxScore, fresh.equipSkin));
        Assert.Equal(new List<int> { 1 }, fresh.skins);
        PlayerPrefsExtend.Manage.Save(new Dictionary<string, string> { ["User_Gold"] = "5", ["User_Skins"] = "1:3:5" });
        var user = new OS_User();
        bool loaded = false;
        user.init(null);
        user.init(() => loaded = true);
        Assert.True(loaded);
        Assert.Equal(new List<int> { 1, 3, 5 }, user.skins);
        user.onGoldChange(-7);
        Assert.Equal(-2, user.gold);
        // After init the user follows the shared dispatcher: UpdateTheLevel raises the level by
        // one to 2, and UpdateMaxScore sets the best to 30.
        EventDispatcher.Manage.Dispatch(EventKey.UpdateTheLevel);
        EventDispatcher.Manage.Dispatch(EventKey.UpdateMaxScore, 30);
        Assert.Equal((2, 30), (user.level, user.maxScore));
    }

    [Fact]
    public void PlatformStacksPiecesForwardOrBackAndForthAndChecksDamage()
    {
        Dictionary<int, CycleData> cycles = DataManage.Manage.getTable<CycleData>().table;
        // Entry 2 of the shared cycle table is swapped for each case and put back after the loop;
        // single has one entry at 10 hundredths, so every piece sits at x 0.1.
        CycleData bouncing = cycles[2], single = new CycleData { id = 2, property = "10,100:100", reverse = 1 };
        foreach (var (levelId, cycle, xs) in new[] { (1, bouncing, new[] { 0, 0.1f, -0.1f, 0, 0, 0.1f }), (2, bouncing, new[] { 0, 0.1f, 0.2f, 0.1f, 0, 0.1f }), (2, single, new[] { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f }) })
        {
            cycles[2] = cycle;
            OS_Platform platform = OS_PlatformPool.Manage.createObject(0);
            platform.setBridgeAngleAndLength(Vector3.back, 10);
            platform.reset(DataManage.Manage.getTable<LevelData>().getData(levelId));
            platform.activateTheLevel();
            Bare.Wait(2.5f);
            Transform levels = platform.transform.Find("Levels");
            // The first active child is skipped; each remaining piece sits 0.22 lower than the one
            // before, with x as listed in that case's xs.
            List<Transform> pieces = Enumerable.Range(0, levels.childCount).Select(levels.GetChild).Where(t => t.gameObject.activeSelf).Skip(1).ToList();
            for (int i = 0; i < xs.Length; i++)
            {
                Assert.Equal(xs[i], pieces[i].localPosition.x, 4);
                Assert.Equal(i * -0.22f, pieces[i].localPosition.y, 4);
            }
            int life = int.Parse(platform.transform.Find("Orientation/Life").GetComponent<TextMesh>().text);
            Assert.True(platform.checkTheDamage(life - 1));
            Assert.False(platform.checkTheDamage(life));
            platform.clearTheNodeList();
            platform.fallingLeaves();
        }
        cycles[2] = bouncing;
    }

    [Fact]
    public void AnimationWaitsGoOnAfterAnAnimatedObjectIsDestroyed()
    {
        Animation Clip()
        {
            var anm = new GameObject("Anm").AddComponent<Animation>();
            anm.AddClip(new AnimationClip(), "A");
            return anm;
        }
        Animation gone = Clip();
        // The first playback loses its object mid-wait; the second must still finish and run its
        // callback exactly once.
        AnimationExtend.Manage.playAnimation(gone, "A");
        Object.Destroy(gone.gameObject);
        Bare.Wait(0.1f);
        int calls = 0;
        AnimationExtend.Manage.playAnimation(Clip(), "A", () => calls++);
        Bare.Wait(1.2f);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void RingsRiseWhiteSinkBlackAndRunOrStop()
    {
        OS_Annulus ring = OS_AnnulusPool.Manage.createObject(3);
        ring.reset(2);
        Material material = ring.transform.Find("Model").GetComponent<MeshRenderer>().material;
        // Going down for 2.1 s hides the first child, drops Obstacles to z -0.5 and turns the
        // model black; going up reverses all three to active, 0 and white.
        ring.doUpOrDown(false);
        Bare.Wait(2.1f);
        Assert.Equal((false, -0.5f, 0f), (ring.transform.GetChild(0).gameObject.activeSelf, ring.transform.Find("Obstacles").localPosition.z, material.color.r));
        ring.doUpOrDown(true);
        ring.setAnmationState(true);
        Assert.True(ring.GetComponent<Animation>()["2"].enabled);
        Bare.Wait(2.1f);
        Assert.Equal((true, 0f, 1f), (ring.transform.GetChild(0).gameObject.activeSelf, ring.transform.Find("Obstacles").localPosition.z, material.color.r));
        ring.setAnmationState(true);
        ring.setAnmationState(false);
        Assert.False(ring.GetComponent<Animation>().isPlaying);
        ring.fallingLeaves();
    }

    [Fact]
    public void SkillEnergyGrowsDrainsAndSignalsFullOnce()
    {
        var go = new GameObject("GameSkill");
        go.AddComponent<OS_SkillManage>().init();
        float fill = 0;
        int full = 0, launched = 0;
        Action<float> onFill = f => fill = f;
        Action onFull = () => full++, onLaunch = () => launched++;
        EventDispatcher events = EventDispatcher.Manage;
        events.AddListener(EventKey.UpdateTheEnergy, onFill);
        events.AddListener(EventKey.FullTheEnergy, onFull);
        events.AddListener(EventKey.LaunchSkill, onLaunch);
        // After CompletedTheReload and RequestLaunchCallBack the energy grows 0.4 in one second,
        // and a second after StopLaunch it has dropped to 0.2.
        events.Dispatch(EventKey.CompletedTheReload);
        events.Dispatch(EventKey.RequestLaunchCallBack);
        Bare.Wait(1);
        Assert.Equal(0.4f, fill, 2);
        events.Dispatch(EventKey.StopLaunch);
        Bare.Wait(1);
        Assert.Equal(0.2f, fill, 2);
        // A skill request below full launches nothing; three more seconds would reach 0.2 + 1.2,
        // capped at 1, and a full bar then holds through StopLaunch and signals full only once.
        events.Dispatch(EventKey.RequestLaunchSkill);
        events.Dispatch(EventKey.RequestLaunchCallBack);
        Bare.Wait(3);
        events.Dispatch(EventKey.StopLaunch);
        Bare.Wait(1);
        Assert.Equal((1f, 1, 0), (fill, full, launched));
        // At full, the request plus LaunchSkillCallBack launches once and empties the bar.
        events.Dispatch(EventKey.RequestLaunchSkill);
        events.Dispatch(EventKey.LaunchSkillCallBack);
        Assert.Equal((0f, 1), (fill, launched));
        events.RemoveListener(EventKey.UpdateTheEnergy, onFill);
        events.RemoveListener(EventKey.FullTheEnergy, onFull);
        events.RemoveListener(EventKey.LaunchSkill, onLaunch);
        Object.Destroy(go);
    }

    [Fact]
    public void PoolsReuseObjectsByIdAndRefuseUnknownIds()
    {
        // Id 8 yields a boss level; falling deactivates it, and the next request for 8 hands back
        // the same object, while an id with no data gives null.
        OS_Level boss = OS_LevelPool.Manage.createObject(8);
        Assert.Equal(LevelType.Boss, boss.levelType);
        boss.fallingLeaves();
        Assert.False(boss.gameObject.activeSelf);
        Assert.Same(boss, OS_LevelPool.Manage.createObject(8));
        OS_Level common = OS_LevelPool.Manage.createObject(0);
        Assert.Equal((0, LevelType.Common), (common.id, common.levelType));
        Assert.Null(OS_LevelPool.Manage.createObject(10));
    }

    [Fact]
    public void WindowManagerMakesOneWindowPerIdAndBringsItToTheFront()
    {
        var made = new List<GameWindow>();
        WindowManager.Manage.createWindow<OS_WSettlement>(WindowID.Settlement, made.Add);
        WindowManager.Manage.createWindow<OS_WRevive>(WindowID.Revive, made.Add);
        // Asking again for Settlement returns the existing window and moves it to the last
        // sibling, the front; a different type under that id gives null.
        WindowManager.Manage.createWindow<OS_WSettlement>(WindowID.Settlement, made.Add);
        WindowManager.Manage.createWindow<OS_WHall>(WindowID.Settlement, made.Add);
        Assert.Same(made[0], made[2]);
        Assert.Null(made[3]);
        Transform windows = GameObject.Find("OSGame/GameCanvas/GameWindow").transform;
        Assert.Equal(2, windows.childCount);
        Assert.Same(made[0].transform, windows.GetChild(1));
    }

    [Fact]
    public void FireSoundsStepUpWithinHalfASecondAndStaySilentWhenOff()
    {
        SoundManager sound = SoundManager.Manage;
        Func<string[]> playing = () => sound.gameObject.components.OfType<AudioSource>().Where(s => s.isPlaying && s.clip.name.StartsWith("clip_10"))
            .Select(s => s.clip.name).OrderBy(n => n).ToArray();
        Bare.Wait(1.1f);
        for (int i = 0; i < 8; i++)
        {
            sound.playFireShellsClip();
            Bare.Wait(0.05f);
        }
        // Eight shots 0.05 s apart step up one clip each and stop rising at clip_1006; after a 1.1
        // s pause the next shot starts again at clip_1000.
        Assert.Equal(new[] { 1000, 1001, 1002, 1003, 1004, 1005, 1006, 1006 }.Select(n => "clip_" + n), playing());
        Bare.Wait(1.1f);
        sound.playFireShellsClip();
        Assert.Equal(new[] { "clip_1000" }, playing());
        // Turning sound off stops what plays, silences later shots and saves ppSoundPlayState as
        // 0.
        sound.SavePlayState = 0;
        Assert.Empty(playing());
        Bare.Wait(1.1f);
        sound.playFireShellsClip();
        Assert.Empty(playing());
        Assert.Equal(0, PlayerPrefs.GetInt("ppSoundPlayState", 1));
        sound.SavePlayState = 1;
    }

    [Fact]
    public void NativeConnectRoutesKeyedAnswersAndRefusesEmptyEvents()
    {
        NativeConnect native = NativeConnect.Connect;
        string answer = null;
        native.addListener("Pay", s => answer = s);
        // The text before the first '|' picks the listener and only the second field is passed, so
        // "Pay|ok|more" gives "ok"; the second addListener replaces the first, and a bare key
        // passes an empty string.
        native.InvokeEvent("Pay|ok|more");
        Assert.Equal("ok", answer);
        native.addListener("Pay", s => answer = "again " + s);
        native.InvokeEvent("Pay");
        Assert.Equal("again ", answer);
        native.InvokeEvent("Nobody|x");
        // An empty middle argument is refused with a logged error, and no event is posted.
        string refused = Bare.Log(() => native.postEvent("Hall", "", "Start"));
        Assert.Contains("Error: PostEvent parameter have null", refused);
        Assert.DoesNotContain("SDK event", refused);
        Assert.Contains("SDK event: Hall Click:Start", Bare.Log(() => native.postEvent("Hall", "Click", "Start")));
    }
}
