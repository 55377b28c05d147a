/*
 * Tests of the revive, chest, double-reward, offline and interstitial ad flows. Each test begins
 * with Start, sometimes with prefs built by Prefs, then drives the game with Run scripts (press,
 * release, wait, click, show). It checks the returned log, active panels under the over panel,
 * Status and the saved values. Until polls in 0.25 s waits. OnlyChest rewrites chest rates so a
 * single reward can be picked. RoundUntilHit starts a round and waits for the revive panel that a
 * hit opens.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameSession;

public class AdOfferTests
{
    const string P = "Canvas/StartObject/OverPanel/";

    static UICtrl Ui { get { return GameObject.Find("Canvas").GetComponent<UICtrl>(); } }

    /// <summary>
    /// Steps in 0.25 s waits until done holds or seconds have passed; for 20 s that is at most 80
    /// waits. The final done() is returned, so a condition met during the last wait still counts.
    /// </summary>
    static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.25f)
        {
            Run("wait 0.25");
        }
        return done();
    }

    // Only chest id (none if negative) is offered.
    static void OnlyChest(int id)
    {
        for (int i = 0; i < DataCtrl.Instance.chestRewards.Count; i++)
        {
            ChestReward c = DataCtrl.Instance.chestRewards[i];
            c.rate = c.rewardId == id ? 1 : 0;
            // Writing the copy back makes the new rate hold whether ChestReward is a struct or a
            // class.
            DataCtrl.Instance.chestRewards[i] = c;
        }
    }

    // Starts a round with the vehicle still, so the first ball that falls on it hits.
    static void RoundUntilHit()
    {
        // 540 is the middle of the 1080-wide screen; pressing and releasing there starts the round
        // without steering.
        Run("press 540 1000\nrelease");
        Assert.True(Until(() => On(P + "Revive"), 20));
    }

    [Fact]
    public void HitOpensReviveCountdownAndReviveAdResumesOnClearedField()
    {
        Start();
        RoundUntilHit();
        Assert.Equal(GameStatus.GAMEPAUSE, Status);
        string shown = Run("wait 1.1\nshow");
        // 1.1 s into the countdown it reads 4; the later test waits 6.1 s for the same countdown
        // to end.
        Assert.Contains(P + "Revive/reviveTime: 4", shown);

        // Reveie is the click target's name as it stands; 0.017 s is about one 1/60 s frame.
        string log = Run("click " + P + "Revive Reveie\nwait 0.017");
        Assert.Contains("rewarded ad shown", log);
        Assert.False(On("Canvas/StartObject/OverPanel"));
        Assert.Equal(GameStatus.GAMING, Status);
        // The revive leaves no active Enemy, so play resumes on a cleared field.
        Assert.DoesNotContain(Host.AllObjects, g => g.activeInHierarchy && g.GetComponent<Enemy>() != null);
        Assert.Equal("1", Saved(DataObject.VIDEOADSAMOUNT));
    }

    // After a revive the panel is hidden; the second hit goes straight to OVER, whose chest must show.
    [Fact]
    public void ChestAfterSecondHitOpensThroughItsClipAndGrantsThenOverScreen()
    {
        Start();
        OnlyChest(0);
        RoundUntilHit();
        Run("click " + P + "Revive Reveie");
        // After the revive, the second hit ends the round; up to 30 s of 0.25 s polls is allowed
        // for it.
        Assert.True(Until(() => Status == GameStatus.GAMEOVER, 30));
        Assert.True(On(P + "Chest"));
        Assert.False(On(P + "Over"));

        string log = Run("click " + P + "Chest BtnOpen\nwait 0.5\nshow");
        Assert.Contains("rewarded ad shown", log);
        // With only chest 0 offered, opening it saves fire-speed level 1.
        Assert.Equal("1", Saved(DataObject.FIRESPEEDLV));
        Assert.Contains("Canvas/dropText: " + DataCtrl.Instance.localizationData.obtain, log);
        Assert.False(On(P + "Chest"));
        Assert.True(On(P + "Over"));
        Assert.False(On(P + "Over/doubleCoins"));
    }

    [Fact]
    public void CountdownEndOffersChestSkipShowsOverAndDoubleCoinsSavesThem()
    {
        Start();
        OnlyChest(4);
        RoundUntilHit();
        // The 7 coins added before the countdown ends show as +7 on the over screen.
        Ui.AddCoins(7);
        Run("wait 6.1");
        Assert.True(On(P + "Chest"));

        string log = Run("click " + P + "Chest BtnSkip\nwait 0.1\nshow");
        Assert.Contains("interstitial ad shown", log);
        Assert.Contains(P + "Over/doubleCoins/gameCoins: +7", log);
        Assert.Equal("7", Saved(DataObject.COINSAMOUNT));
        // Doubling turns the saved 7 into 14, counts one double ad and hides the double-coins
        // offer.
        log = Run("click " + P + "Over DoubleCoins\nwait 0.1\nshow");
        Assert.Contains("Canvas/gameCoins: 14", log);
        Assert.Equal("14", Saved(DataObject.COINSAMOUNT));
        Assert.Equal("1", Saved(DataObject.DOUBLEADSAMOUNT));
        Assert.False(On(P + "Over/doubleCoins"));
    }

    [Fact]
    public void EndlessDoubleScoreDoublesAndSetsNewBest()
    {
        // Stage 19 in mode 1 with a saved best of 5; the added score of 4 is below it until
        // doubled to 8.
        Start(Prefs("CurrentStage i 19\nCurrentMode i 1\nBestScoreEndless i 5\n"));
        OnlyChest(-1);
        Run("press 540 1000\nrelease");
        Ui.AddScore(4);
        Assert.True(Until(() => On(P + "Revive"), 60));
        string log = Run("click " + P + "Revive NoThanks\nwait 0.1\nshow");
        Assert.Contains(P + "Over/doubleScores/highestScore: 8", log);
        // The leaderboard gets 4 when the round ends and 8 after doubling, and 8 is saved as the
        // new best.
        Assert.Contains("Leaderboard endless: posted 4 ", log);

        log = Run("click " + P + "Over DoubleScore\nwait 0.1\nshow");
        Assert.Contains("Canvas/gameScore: 8", log);
        Assert.Contains("Leaderboard endless: posted 8 ", log);
        Assert.Equal("8", Saved(DataObject.BESTSCOREENDLESS));
    }

    [Fact]
    public void OfflineRewardDoubledThroughTheAd()
    {
        int coins = StartAwayAndReadOfflineCoins();
        // The true argument takes the ad path, which saves twice the offered offline coins and
        // closes the panel.
        Run("click Canvas/OfflinePanel BtnGetOfflineCoins true\nwait 0.1");
        Assert.Equal((2 * coins).ToString(), Saved(DataObject.COINSAMOUNT));
        Assert.False(On("Canvas/OfflinePanel"));
    }

    // Revive ads count toward car 3 (3 revives), double ads toward car 4 (2 doubles); granted at the next run.
    [Fact]
    public void AdCountsUnlockVehiclesAtTheNextRun()
    {
        // The prefs start one revive short of car 3 and one double short of car 4.
        string prefs = Prefs("VideoAdsAmount i 2\nDoubleAdsAmount i 1\n");
        Start(prefs);
        RoundUntilHit();
        Run("click " + P + "Revive Reveie\nwait 0.1");
        Assert.Equal("3", Saved(DataObject.VIDEOADSAMOUNT));
        // Car 3 is not granted in the same run in which the third revive happens.
        Assert.Null(Saved(DataObject.CARSTATE + 3));

        // The prefs are rewritten without the last-offline-time line before the second Start.
        File.WriteAllLines(prefs, File.ReadAllLines(prefs).Where(l => !l.StartsWith(DataObject.LASTOFFLINETIME)));
        Start(prefs);
        Assert.Contains(DataCtrl.Instance.carLists[3].desc, Run("show"));
        // Three revives grant car 3 at the next start; car 4 stays locked with only one double ad.
        Assert.Equal("1", Saved(DataObject.CARSTATE + 3));
        Assert.Null(Saved(DataObject.CARSTATE + 4));
    }

    [Fact]
    public void InterstitialsAtRestartAndOverOnlyWithoutNoAds()
    {
        // Starts a round, waits 1 s, pauses, then restarts; a plain run shows an interstitial at
        // this restart.
        const string restart = "press 540 1000\nrelease\nwait 1\nclick Canvas/PausePanel OnBtnPause\nclick Canvas/PausePanel OnBtnRestart\nwait 0.1";
        Start();
        Assert.Contains("interstitial ad shown", Run(restart));

        DataCtrl.Instance.SetNoAds(1);
        string log = Run(restart);
        OnlyChest(-1);
        RoundUntilHit();
        log += Run("click " + P + "Revive NoThanks\nwait 0.1");
        Assert.True(On(P + "Over"));
        // The log of both the restart and the over screen after SetNoAds(1) holds no interstitial.
        Assert.DoesNotContain("interstitial", log);
    }
}
