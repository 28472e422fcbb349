/*
 * Plays the built game end to end: each test makes a Game with its own saved-data folder,
 * optionally seeded with 'key#value' profile entries, runs the game process on a command script,
 * then checks the printed look dumps, logged lines and saved PlayerPrefs.json. Look(n, path) reads
 * the nth look of the latest Run only, because each Run replaces Output. Several Runs on one Game
 * share the folder, so saved progress carries into the next launch. Number turns the last word of
 * a look line into an integer.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Each job of the game, played from the start on a command script.</summary>
public class JobTests
{
    /// <summary>
    /// Waits past the start screen, presses Play and gives the room a second to open; the trailing
    /// ';' lets a script append commands directly.
    /// </summary>
    const string Enter = "wait 2.5;click Play/PlayBtn;wait 1;";

    [Fact]
    public void Job01_TheStartOpensTheHallWithTheSavedProfile()
    {
        Game g = new Game("User_Gold#7,User_Level#2,User_MaxScore#40").Run("wait 2.5;look;wait 30");
        Assert.Equal("OS_WHall(Clone)", g.Look(0, "windows"));
        Assert.Equal("text 级别2", g.Look(0, "GameBattle(Clone)/Level"));
        Assert.Equal("text 0", g.Look(0, "GameBattle(Clone)/Score"));
        Assert.Equal("text 7", g.Look(0, "Gold/Text"));
        Assert.InRange(g.Number(0, "Orientation/Life"), 31, 34);
        Assert.Equal(2, g.Count("Banner ad:OnHall"));
    }

    [Fact]
    public void Job02_TheSettingButtonOpensAndClosesTheMask()
    {
        Game g = new Game().Run("wait 1;click Setting/SettingBtn;wait 0.1;look;wait 0.4;look;click Setting/SettingBtn;look");
        // A mid-animation line such as 'size (200.00, 150.00)' splits into three words; the third,
        // '150.00)', trimmed of ')' gives the height, which must lie between closed (0) and fully
        // open (300).
        Assert.InRange(float.Parse(g.Look(0, "Setting/Mask").Split(' ')[2].Trim(')')), 1f, 299f);
        Assert.Equal("size (200.00, 300.00)", g.Look(1, "Setting/Mask"));
        Assert.Equal("size (200.00, 0.00)", g.Look(2, "Setting/Mask"));
    }

    [Fact]
    public void Job03_SwitchesFlipAreSavedAndSoundOffSilencesTheCannon()
    {
        Game g = new Game().Run("wait 1;click Items/0/Off;click Items/1/Off;look");
        Assert.NotNull(g.Look(0, "Items/0/On"));
        Assert.Null(g.Look(0, "Items/1/Off"));
        // This second Run is a new process on the same folder, so look 0 now shows whether the
        // flipped switch survived the restart, and looks 1 and 2 bracket a shot.
        g.Run("look;" + Enter + "look;press;wait 0.5;look");
        Assert.NotNull(g.Look(0, "Items/1/On"));
        Assert.True(g.Number(2, "Orientation/Life") < g.Number(1, "Orientation/Life"));
        Assert.DoesNotContain("sound clip_", g.Output);
        Assert.Contains("\"ppVibratorState\":0", g.Saved);
        g.Run("wait 1;click Items/1/On;" + Enter + "press;wait 0.3;look");
        Assert.Contains("sound clip_1000", g.Output);
    }

    [Fact]
    public void Job04_PlayEntersTheRoomWithAnInterstitialFromLevelTwo()
    {
        Game g = new Game("User_Level#2").Run(Enter + "look");
        Assert.Equal("", g.Look(0, "windows"));
        Assert.Equal(1, g.Count("Interstitial ad:OnRoom"));
        // A fresh profile starts at level 1, where entering the room shows no interstitial.
        Assert.Equal(0, new Game().Run(Enter).Count("Interstitial ad:OnRoom"));
    }

    [Fact]
    public void Job05_ThePillarRisesAndItsLifeCountsUp()
    {
        Game g = new Game().Run("wait 0.6;look;wait 2;look");
        Assert.InRange(g.Number(0, "Orientation/Life"), 1, 8);
        Assert.InRange(g.Number(1, "Orientation/Life"), 11, 12);
    }

    [Fact]
    public void Job06_FiringTakesLifeAndScoresButAUiClickDoesNotFire()
    {
        // Clicking SkillBtn is a press on the UI, so the life at look 1 must equal look 0; only
        // the later press fires.
        Game g = new Game().Run(Enter + "look;click SkillBtn;wait 0.3;look;press;wait 0.5;look");
        int life = g.Number(0, "Orientation/Life");
        Assert.Equal(life, g.Number(1, "Orientation/Life"));
        int left = g.Number(2, "Orientation/Life");
        Assert.InRange(left, life - 5, life - 2);
        Assert.Equal(life - left, g.Number(2, "GameBattle(Clone)/Score"));
        Assert.Contains("sound clip_1003", g.Output);
    }

    [Fact]
    public void Job07_FullEnergyBringsTheSkillAndItsShellTakesFive()
    {
        // Holding the press for 2.7 s fills the energy bar at level 2; after the skill fires, the
        // bar empties and the button moves from x 0 to x 400.
        Game g = new Game("User_Level#2").Run(Enter + "press;wait 2.7;release;wait 0.3;look;click SkillBtn;wait 0.5;look");
        Assert.Equal("fill 1.00", g.Look(0, "EnergyBar"));
        Assert.Equal("button at (0.00, -200.00)", g.Look(0, "SkillBtn"));
        Assert.Equal(g.Number(0, "Orientation/Life") - 5, g.Number(1, "Orientation/Life"));
        Assert.Equal("fill 0.00", g.Look(1, "EnergyBar"));
        Assert.Equal("button at (400.00, -200.00)", g.Look(1, "SkillBtn"));
    }

    [Fact]
    public void Job08_PassingAPlatformPaysGoldAndTheNextPillarCanBeShot()
    {
        // Passing the first platform after the two-second press pays one gold; 6.5 s later the
        // next pillar shows 12 or 13 life, and a new press lowers it.
        Game g = new Game().Run(Enter + "press;wait 2;release;wait 0.2;look;wait 6.5;look;press;wait 0.5;look");
        Assert.Equal("text 1", g.Look(0, "Gold/Text"));
        int life = g.Number(1, "Orientation/Life");
        Assert.InRange(life, 12, 13);
        Assert.True(g.Number(2, "Orientation/Life") < life);
    }

    [Fact]
    public void Job09_PassingALevelShowsTheResultAndRaisesTheLevel()
    {
        // A seeded best score of 3 lets this run's 23 to 25 points become the new best, and the
        // closing quit writes it to the save.
        Game g = new Game("User_MaxScore#3").Run(Enter + "press;wait 2;release;wait 6.5;press;wait 2.5;release;wait 1.5;look;click Center/ReturnBtn;wait 1;look;quit");
        Assert.Equal("OS_WPassLevel(Clone)", g.Look(0, "windows"));
        Assert.Equal("text 第1关通过", g.Look(0, "Center/Level"));
        int score = g.Number(0, "Center/Score");
        Assert.InRange(score, 23, 25);
        Assert.Equal($"text 历史最高：<color=#FFC000FF>{score}</color>", g.Look(0, "Center/MaxScore"));
        Assert.InRange(g.Number(0, "Gold/Text"), 6, 10);
        Assert.Equal("text 级别2", g.Look(1, "GameBattle(Clone)/Level"));
        Assert.Contains("User_Level#2", g.Saved);
        Assert.Contains($"User_MaxScore#{score}", g.Saved);
    }

    [Fact]
    public void Job10_AnObstacleKillsTheCannonAndOnlyANativeVideoAnswerRevives()
    {
        // Look 2, a second after the revive click, already expects the settlement window, and the
        // native Video|True message sent after it still leaves the settlement at look 3.
        Game g = new Game("User_Level#3").Run(Enter + "press;wait 0.5;release;wait 1;look;wait 1.5;look;click ReviveBtn;wait 1;look;"
            + "send NativeConnect InvokeEvent Video|True;wait 0.5;press;wait 0.5;release;wait 1.5;look");
        Assert.Equal("OS_WRevive(Clone)", g.Look(0, "windows"));
        Assert.Null(g.Look(0, "SkipBtn"));
        Assert.NotNull(g.Look(1, "SkipBtn"));
        Assert.Equal("OS_WSettlement(Clone)", g.Look(2, "windows"));
        Assert.Equal(2, g.Count("Banner ad:OnDie"));
        Assert.Equal(1, g.Count("Reward video ad:OnRevive"));
        Assert.Equal("OS_WSettlement(Clone)", g.Look(3, "windows"));
        // Waiting 5.1 s before skipping expects one continue click and one level-3 fail log.
        Game late = new Game("User_Level#3").Run(Enter + "press;wait 0.5;release;wait 5.1;click SkipBtn;wait 2.5");
        Assert.Equal((1, 1), (late.Count("Fuhuo Click:Continue"), late.Count("Level Fail:3")));
    }

    [Fact]
    public void Job11_TheSettlementAfterTheReviveTimesOutReturnsToTheHall()
    {
        // Seven seconds with no answer lets the revive time out into the settlement, and the shown
        // best stays at the seeded 20.
        Game g = new Game("User_Level#3,User_MaxScore#20").Run(Enter + "press;wait 0.5;release;wait 7;look;click Center/ReturnBtn;wait 1;look");
        Assert.Equal("OS_WSettlement(Clone)", g.Look(0, "windows"));
        Assert.Equal("text 历史最高：<color=#FFC000FF>20</color>", g.Look(0, "Center/MaxScore"));
        Assert.Equal("OS_WHall(Clone)", g.Look(1, "windows"));
        Assert.Equal("text 0", g.Look(1, "GameBattle(Clone)/Score"));
        Assert.InRange(g.Number(1, "Orientation/Life"), 1, 10);
    }

    [Fact]
    public void Job12_QuitPauseAndFocusLossSaveTheProgress()
    {
        const string gold = "send OSGame/GameCanvas/GoldManager(Clone) onGoldChange ";
        // Each Run is a new process on the same folder, so gold builds up to 4, 6 and 7 across
        // pause, focus loss and quit, each of which must save.
        Game g = new Game().Run("wait 1;" + gold + "4;send OSGame OnApplicationPause True");
        Assert.Contains("User_Gold#4", g.Saved);
        Assert.Contains("User_Gold#6", g.Run("wait 1;" + gold + "2;send OSGame OnApplicationFocus False").Saved);
        Assert.Contains("User_Gold#7", g.Run("wait 1;" + gold + "1;quit").Saved);
        Assert.Equal("text 7", g.Run("wait 1;look").Look(0, "Gold/Text"));
    }

    [Fact]
    public void Job13_NativeMessagesLogInAgainAndExit()
    {
        // Exit ends the process before the second look, which is why only one 'look at' appears.
        Game g = new Game().Run("wait 1;send NativeConnect InvokeEvent ChangeAccount;wait 1;look;send NativeConnect InvokeEvent Exit;look");
        Assert.Equal(2, g.Count("Banner ad:OnHall"));
        Assert.Equal((1, 1, 2), (g.Count("GameBattle(Clone)/Level"), g.Count("GoldManager(Clone)/Gold"), g.Count("Orientation/Life")));
        Assert.Contains("游戏强制退出", g.Output);
        Assert.Equal(1, g.Count("look at"));
        Assert.Contains("User_Level#1", g.Saved);
    }

    [Fact]
    public void Job14_HallButtonsPostAnalyticsEvents()
    {
        Game g = new Game().Run("wait 1;click Setting/SettingBtn;click Items/0/Off;click Items/1/Off;click Play/PlayBtn");
        foreach (string label in new[] { "Setting", "Vibrate", "Sound", "Start" }) Assert.Equal(1, g.Count("SDK event: Hall Click:" + label));
    }

    [Fact]
    public void Job17_TheFrameRateGuardDropsShadowsAndQualityOnlyWhenSlow()
    {
        // At 20 frames per second the guard turns shadows off and sets quality level 1 within 2.2
        // s; the default rate keeps soft shadows.
        Game slow = new Game().Run("fps 20;wait 2.2;look");
        Assert.Equal("shadows None", slow.Look(0, "Light"));
        Assert.Contains("quality level 1", slow.Output);
        Assert.Equal("shadows Soft", new Game().Run("wait 2.2;look").Look(0, "Light"));
    }
}
