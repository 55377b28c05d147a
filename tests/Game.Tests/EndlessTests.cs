/*
 * Runs endless-mode rounds. Start saves prefs for stage 19 and mode 1, and tests then change
 * DataCtrl's endless stage, prop and bounce-ball rows in place before the press that begins the
 * round, so spawning follows the edited values. Until steps the game 0.1 s at a time; with chase
 * it also drives the vehicle under the first live prop to collect it. Assertions read the life bar
 * fill, buff slots, pooled effects, score text and saved prefs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameSession;

public class EndlessTests
{
    // An endless round ready to start: stage 20 reached, endless mode chosen.
    static string Start(string extraPrefs = "")
    {
        string prefs = Prefs("CurrentStage i 19\nCurrentMode i 1\n" + extraPrefs);
        GameSession.Start(prefs);
        // The prefs are returned so a test can restart later with the same saved state.
        return prefs;
    }

    static void Stage(int i, Func<EndlessStage, EndlessStage> change)
    {
        DataCtrl.Instance.endlessStages[i] = change(DataCtrl.Instance.endlessStages[i]);
    }

    static void OnlyProp(int id)
    {
        // Stage 0 gets prop rate 1, and only the chosen prop among the first four rows keeps
        // weight 1.
        Stage(0, s => { s.propRate = 1; return s; });
        for (int i = 0; i < 4; i++)
        {
            EndlessProp p = DataCtrl.Instance.endlessProps[i];
            p.rate = i == id ? 1 : 0;
            DataCtrl.Instance.endlessProps[i] = p;
        }
    }

    static GameObject[] Live(string tag)
    {
        return Host.AllObjects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }

    // The touch that drives the vehicle to world x (the camera looks toward -z: x grows leftward).
    static string PressAt(float x)
    {
        // The formula is the same as the classic player's, at screen y 1500: x 0.27 gives (0.2925
        // / 1.125) × 1080 = 280.8, cut to 280.
        return "press " + (int)((0.5625f - x) / 1.125f * 1080) + " 1500\n";
    }

    static UICtrl Ui { get { return GameObject.Find("Canvas").GetComponent<UICtrl>(); } }

    // Runs in 0.1 s steps until done holds; chase drives the vehicle under the first prop.
    static bool Until(Func<bool> done, float seconds, bool chase = false)
    {
        for (float t = 0; t < seconds; t += 0.1f)
        {
            // done is tested before each step and once more after the last, so a result from the
            // final step still counts.
            if (done())
            {
                return true;
            }
            // Without chase, or with no live prop, the step only waits.
            GameObject prop = chase ? Live("Prop").FirstOrDefault() : null;
            Run((prop == null ? "" : PressAt(prop.transform.position.x)) + "wait 0.1");
        }
        return done();
    }

    [Fact]
    public void WavesShowStageKeepLimitsAndNextStageUsesItsOwnWeights()
    {
        Start();
        // Stage 0 spawns only small balls, with number 2 and enemyTotal 3.
        Stage(0, s => { s.smallRate = 1; s.middleRate = 0; s.largeRate = 0; s.number = 2; s.enemyTotal = 3; return s; });
        Stage(1, s => { s.smallRate = 0; s.middleRate = 0; s.largeRate = 1; return s; });
        Assert.Contains("Canvas/endlessLifeObj/stageEndless: Stage:1", Run("press 540 1500\nwait 0.5\nshow"));

        int most = 0;
        // The most balls alive at once during stage 0 are tracked until stage index 1 begins.
        Until(() => { most = Math.Max(most, DataCtrl.Instance.currentEndlessStage == 0 ? Live("Enemy").Length : 0); return DataCtrl.Instance.currentEndlessStage == 1; }, 60);
        // With number 2, no more than two balls may be alive at once.
        Assert.InRange(most, 1, 2);
        Assert.Contains("Canvas/endlessLifeObj/stageEndless: Stage:2", Run("show"));
        // Stage 2 spawns only large balls once its weights are taken up.
        Assert.True(Until(() => Live("Enemy").Any(e => e.transform.parent.gameObject.name.StartsWith("EnemyL")), 20));
    }

    [Fact]
    public void LivesStartAtHalfAndASmallBallTakesOneAndGivesAThreeSecondShieldThenRevive()
    {
        Start();
        Stage(0, s => { s.smallRate = 1; s.middleRate = 0; s.largeRate = 0; return s; });
        // Release means no firing, so a ball reaches the vehicle.
        Run("press 540 1500\nrelease\nwait 0.2");
        UnityEngine.UI.Image bar = Ui.endlessLifeBar;
        GameObject shield = Commands.Find("ParticlePool/particleShield");
        Assert.Equal(0.5f, bar.fillAmount);

        Assert.True(Until(() => bar.fillAmount < 0.5f, 40));
        // One small ball takes the bar from 0.5 to 0.25.
        Assert.Equal(0.25f, bar.fillAmount);
        Assert.True(shield.activeSelf);
        // The shield is still on at 2.8 s and off by 3.1 s.
        Run("wait 2.8");
        Assert.True(shield.activeSelf);
        Run("wait 0.3");
        Assert.False(shield.activeSelf);

        // When the bar reaches 0, the revive offer appears.
        Assert.True(Until(() => bar.fillAmount == 0, 40));
        Assert.True(On("Canvas/StartObject/OverPanel/Revive"));
    }

    [Fact]
    public void MidBallTakesTwoLivesAndWithoutReviveTheRoundIsOver()
    {
        Start();
        Stage(0, s => { s.smallRate = 0; s.middleRate = 1; s.largeRate = 0; return s; });
        Run("press 540 1500\nrelease\nwait 0.2");
        UtilsCtrl.Instance.reviveTimes = 0;

        Assert.True(Until(() => Ui.endlessLifeBar.fillAmount < 0.5f, 40));
        // A middle ball takes 0.5 at once, so the bar drops straight from half to empty.
        Assert.Equal(0f, Ui.endlessLifeBar.fillAmount);
        Assert.False(Commands.Find("ParticlePool/particleShield").activeSelf);
        Assert.Equal(GameStatus.GAMEOVER, Status);
    }

    [Fact]
    public void BrokenBallDropsIceThatFreezesBallsShowsItsCardAndEnds()
    {
        Start();
        OnlyProp((int)PropIds.PROP_ICE);
        GameObject card = Commands.Find("Canvas/buff_obj/BuffCard(Clone)");
        GameObject slot = Commands.Find("Canvas/buff_obj/buff_ice");
        Run("press 540 1500");
        Assert.True(Until(() => card.activeSelf, 30, true));
        // Props are switched off once the ice card shows, so no second prop changes the result.
        Stage(0, s => { s.propRate = 0; return s; });

        GameObject[] balls = Live("Enemy");
        Vector3[] at = balls.Select(b => b.transform.position).ToArray();
        Run("release\nwait 2");
        // For 2 s after release the balls must keep their exact positions.
        Assert.Equal(at, balls.Select(b => b.transform.position).ToArray());
        Assert.True(slot.activeSelf);
        // By 5.5 s the ice slot is gone and the balls move again.
        Run("wait 3.5");
        Assert.False(slot.activeSelf);
        Assert.NotEqual(at, balls.Select(b => b.transform.position).ToArray());
    }

    [Fact]
    public void BombClearsTheScreenWithAShakeAndBallsKeepComing()
    {
        Start();
        OnlyProp((int)PropIds.PROP_BOOM);
        Stage(0, s => { s.smallRate = 1; s.middleRate = 0; s.largeRate = 0; s.number = 1; return s; });
        GameObject boom = Commands.Find("ParticlePool/particleBoom");
        GameObject[] before = null;
        Run("press 540 1500");
        Assert.True(Until(() =>
        {
            if (boom.activeSelf)
            {
                return true;
            }
            // The balls are recorded on each step before the bomb effect appears, so before holds
            // the last set seen.
            before = Live("Enemy");
            return false;
        }, 30, true));
        Stage(0, s => { s.propRate = 0; return s; });

        Assert.DoesNotContain(before, b => b.activeInHierarchy);
        // The screen shake is a DOTween tween on the shake controller's background.
        Assert.True(DG.Tweening.DOTween.IsTweening(ShakeCtrl.Instance.Bg));
        // The cleared balls no longer count against the stage's limits.
        Assert.True(Until(() => Live("Enemy").Length > 0, 10));
    }

    [Fact]
    public void MadMultipliesDamageForItsTimeAndLifeAddsLives()
    {
        Start();
        OnlyProp((int)PropIds.PROP_MAD);
        EndlessProp mad = DataCtrl.Instance.endlessProps[2];
        // Row 2 is edited as the mad prop, with parm2 set to 10.
        mad.parm2 = 10;
        DataCtrl.Instance.endlessProps[2] = mad;
        GameObject slot = Commands.Find("Canvas/buff_obj/buff_mad");
        Run("press 540 1500");
        Assert.True(Until(() => GameObject.Find("PropPool").GetComponent<PropObject>().IsMad(), 30, true));
        // Only the life prop can drop now, while the mad buff may still be running.
        OnlyProp((int)PropIds.PROP_ADD_LIFE);

        int score = int.Parse(Ui.gameScore.text);
        Assert.True(Until(() => int.Parse(Ui.gameScore.text) > score, 3));
        // Under mad the gain in score is a multiple of 10.
        Assert.Equal(0, (int.Parse(Ui.gameScore.text) - score) % 10);
        Assert.True(Until(() => slot.activeSelf, 2));
        Assert.True(Until(() => !slot.activeSelf, 5));

        float last = Ui.endlessLifeBar.fillAmount, prev = last;
        // Each step keeps the previous fill, so the loop stops on the first rise.
        Assert.True(Until(() => { prev = last; last = Ui.endlessLifeBar.fillAmount; return last > prev; }, 30, true));
        // One life adds 0.25, capped at a full bar.
        Assert.Equal(Math.Min(1, prev + 0.25f), last);
    }

    [Fact]
    public void BounceBallGrowsOnAsManyGroundBouncesAsTheTableSaysAndPaysItsRewardRate()
    {
        Start();
        // Every ball is a large bounce ball, one per wave.
        Stage(0, s => { s.bounceBallRate = 1; s.smallRate = 0; s.middleRate = 0; s.largeRate = 1; s.number = 1; return s; });
        BounceBall large = DataCtrl.Instance.bounceBalls[2];
        large.times = 1;
        large.rate = 0.5f;
        large.reward = 10;
        // Large row: one bounce, growth rate 0.5, reward 10.
        DataCtrl.Instance.bounceBalls[2] = large;
        Run("press 540 1500\nrelease");
        Assert.True(Until(() => Live("Enemy").Length > 0, 3));
        Enemy ball = Live("Enemy")[0].GetComponent<Enemy>();
        float num = ball.GetEnemyData().num;
        // The vehicle waits at the far edge without firing.
        Run(PressAt(ball.transform.position.x > 0 ? -0.54f : 0.54f) + "wait 0.5\nrelease");

        Assert.True(Until(() => ball.GetEnemyData().bounceTimes == 0, 10));
        // One ground bounce multiplies the number by 1 + rate: 20 becomes 30.
        Assert.Equal(num * 1.5f, ball.GetEnemyData().num);
        Run("wait 6");
        // After its counted bounces the ball does not grow again.
        Assert.Equal(num * 1.5f, ball.GetEnemyData().num);

        // Each step presses at the ball's x, so the vehicle fires under it until the score moves.
        Assert.True(Until(() => { Run(PressAt(ball.transform.position.x)); return Ui.gameScore.text != "0"; }, 5));
        Assert.Equal(0, int.Parse(Ui.gameScore.text) % 10);
    }

    [Fact]
    public void EndlessBestScoreIsKeptApartFromTheClassicOne()
    {
        string prefs = Start("BestScore i 500\n");
        // The classic best of 500 must not appear on the endless menu, which shows Best:0.
        Assert.Contains("Canvas/StartObject/Menu/gameBestScore: Best:0", Run("show"));
        Run("press 540 1500\nwait 0.2");
        UtilsCtrl.Instance.reviveTimes = 0;
        Assert.True(Until(() => Status == GameStatus.GAMEOVER, 60));
        string score = Ui.gameScore.text;
        Assert.NotEqual("0", score);

        // Restarting with the same prefs shows the endless best, while the saved classic BestScore
        // stays 500.
        GameSession.Start(prefs);
        Assert.Contains("Canvas/StartObject/Menu/gameBestScore: Best:" + score, Run("show"));
        Assert.Equal("500", Saved("BestScore"));
    }
}
