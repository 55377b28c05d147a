/*
 * Runs classic rounds through GameSession's script commands (press, release, wait, click) and
 * checks scene objects, UI texts, saved prefs and DataCtrl state. Most tests call Start with
 * optional prefs and touch the game area to begin a round. They then let Play steer the vehicle
 * every 0.1 s until a condition holds. The helpers find live objects through Host.AllObjects and
 * UI texts by their scene path, so the assertions depend on that layout and on the loaded tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameSession;

public class ClassicRoundTests
{
    static DataCtrl Data { get { return DataCtrl.Instance; } }
    static Localization Lang { get { return DataCtrl.Instance.localizationData; } }
    static ScreenEdge Edge { get { return UtilsCtrl.Instance.screenEdge; } }
    /// <summary>
    /// The three texts are joined with no separator, so assertions compare one combined string such
    /// as "120%".
    /// </summary>
    static string Stage { get { return Text("Canvas/stageObj/stageNow") + Text("Canvas/stageObj/stageNext") + Text("Canvas/stageObj/progressText"); } }
    static float CarX { get { return GameObject.Find("Character").transform.position.x; } }
    /// <summary>
    /// Only x and y are compared, both with a strict bound, so z is ignored.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b, float d) { return Mathf.Abs(a.x - b.x) < d && Mathf.Abs(a.y - b.y) < d; }
    /// <summary>
    /// Inactive pooled objects are left out, so a recycled ball or bullet stops counting as soon as
    /// it is disabled.
    /// </summary>
    static List<GameObject> Active<T>() { return Host.AllObjects.Where(g => g.activeInHierarchy && g.GetComponent(typeof(T)) != null).ToList(); }

    // A player: dodge a low ball, else pick up a coin, else lead the lowest high ball.
    static void Play(float seconds, Func<bool> until)
    {
        // The condition is checked before each 0.1 s step, so the loop runs at most seconds / 0.1
        // steps of game time.
        for (float t = 0; t < seconds && !until(); t += 0.1f)
        {
            float x = CarX;
            List<Transform> balls = Active<Enemy>().Select(b => b.transform).ToList();
            // A ball counts as dangerous only when it is below y -0.2 and within 0.25 of the
            // vehicle.
            Transform near = balls.FirstOrDefault(b => b.position.y < -0.2f && Mathf.Abs(b.position.x - x) < 0.25f);
            Transform coin = Active<Coin>().Where(c => c.transform.position.y < -0.6f && !c.GetComponent<Coin>().isCollected).Select(c => c.transform).FirstOrDefault();
            // Of the balls still high, the lowest one is chosen as the target.
            Transform aim = balls.Where(b => b.position.y > -0.2f).OrderBy(b => b.position.y).FirstOrDefault();
            if (near != null)
            {
                // The target is set 0.35 from the ball on the side nearer the centre, which keeps
                // it inside the edges.
                x = near.position.x + (near.position.x > 0 ? -0.35f : 0.35f);
            }
            else if (coin != null)
            {
                x = coin.position.x;
            }
            else if (aim != null)
            {
                // The lead is velocity x times (y + 0.74) / 1.8: a ball at y 1.06 moving at 0.5
                // gets a lead of 0.5.
                x = aim.position.x + aim.GetComponent<Rigidbody>().velocity.x * (aim.position.y + 0.74f) / 1.8f;
            }
            // World x becomes a screen pixel, with x growing leftward: x 0.5625 gives 0, x 0 gives
            // 540 and x -0.5625 gives 1080.
            Run("press " + (int)((0.5625f - x) / 1.125f * 1080) + " 1000\nwait 0.1");
        }
        // If time ran out before the condition held, the test fails here.
        Assert.True(until());
    }

    [Fact]
    public void PressOnGameAreaStartsRoundButNotOnUi()
    {
        Start();
        // The press names the rank button, so it lands on UI, and the round must stay READY.
        Run("press 540 1000 Canvas/StartObject/Menu/BtnRank\nrelease\nwait 0.5");
        Assert.True(Status == GameStatus.READY && On("Canvas/StartObject/Menu"));
        Run("press 540 1000\nrelease");
        Assert.Equal(GameStatus.GAMING, Status);
        Assert.False(On("Canvas/StartObject/Menu") || On("Canvas/StartObject/UpgradeObject"));
        Assert.True(On("Canvas/stageObj") && On("Canvas/BtnPause") && Stage == "120%");
    }

    [Fact]
    public void HoldingSteersInsideEdgesAndFiresVolleysReleaseStops()
    {
        // Fire speed 20 over fsMax 10: ten slots of two bullets 0.02 apart.
        Start(Prefs("FireSpeedLv i 18"));
        // Pixel 0 asks for x 0.5625, past the edge, so the vehicle stops at the clamped border.
        Run("press 0 1000\nwait 1");
        Assert.Equal(Edge.leftBorder - 0.02f, CarX, 3);
        // Bullets are grouped by height rounded to 3 decimals, and the first group holding exactly
        // two bullets is taken as one slot's pair.
        List<float> pair = Active<Bullet>().GroupBy(b => Math.Round(b.transform.position.y, 3)).First(g => g.Count() == 2).Select(b => b.transform.position.x).ToList();
        Assert.Equal(0.02f, Math.Abs(pair[0] - pair[1]), 3);
        Run("press 1080 1000\nwait 1.5");
        Assert.Equal(Edge.rightBorder + 0.02f, CarX, 3);
        // After release, 1.5 s is enough for every bullet to leave, and the vehicle keeps its
        // place.
        Run("release\nwait 1.5");
        Assert.Empty(Active<Bullet>());
        Assert.Equal(Edge.rightBorder + 0.02f, CarX, 3);
    }

    [Fact]
    public void BallsSpawnBounceLoseNumbersSplitAndScore()
    {
        Start();
        Run("press 540 1000\nrelease");
        var spawns = new List<float>();
        var seen = new Dictionary<GameObject, Vector2>();   // number, vertical speed
        bool bounced = false, hit = false, split = false;
        Action watch = () =>
        {
            List<GameObject> now = Active<Enemy>();
            // A ball that disappeared counts as a split only if it had size above 0 and exactly
            // two new balls appeared within 0.05 of its last position.
            foreach (GameObject gone in seen.Keys.Except(now).ToList())
            {
                split |= gone.GetComponent<Enemy>().GetEnemyData().size > 0 && now.Count(b => !seen.ContainsKey(b) && Near(b.transform.position, gone.transform.position, 0.05f)) == 2;
                seen.Remove(gone);
            }
            foreach (GameObject b in now)
            {
                Vector3 p = b.transform.position, v = b.GetComponent<Rigidbody>().velocity;
                float num = float.Parse(b.GetComponent<Enemy>().numObj.GetComponent<TextMesh>().text);
                Vector2 last;
                // Every live ball must stay within |x| ≤ 0.5625 and above y -0.86 on every check.
                Assert.True(Mathf.Abs(p.x) <= 0.5625f && p.y >= -0.86f);
                if (seen.TryGetValue(b, out last))
                {
                    // A hit is a drop in the shown number; a bounce is vertical speed turning from
                    // negative to positive.
                    hit |= last.x > num;
                    bounced |= last.y < 0 && v.y > 0;
                }
                else if (v.y == 0)
                {
                    // A new ball with zero vertical speed is a spawn. It is timed only at a side
                    // (|x| > 0.45) between heights 0.5 and 0.8; otherwise -9 is stored so the
                    // spacing check fails.
                    spawns.Add(Mathf.Abs(p.x) > 0.45f && p.y >= 0.5f && p.y <= 0.8f ? Time.time : -9);
                }
                seen[b] = new Vector2(num, v.y);
            }
        };
        // Not firing: a ball every enemyInterval from a side, the first ones at initDpsRate (2 x 0.5).
        for (int i = 0; i < 32; i++)
        {
            // 32 steps of 0.1 s give 3.2 s, enough for the first two spawns 2 s apart.
            Run("wait 0.1");
            watch();
        }
        Assert.Equal(new[] { 1f, 1f }, seen.Values.Take(2).Select(n => n.x));
        Assert.InRange(spawns[1] - spawns[0], 2f, 2.1f);
        Play(15, () => { watch(); return bounced && hit && split && Data.brokenBalls > 2; });
        string score = Text("Canvas/gameScore");
        // The menu's best line is the localized label, a colon and the round's score.
        Assert.True(score != "0" && Text("Canvas/StartObject/Menu/gameBestScore") == Lang.highestScore + ":" + score);
    }

    [Fact]
    public void CoinTouchingVehicleFliesToCounterAndAdds()
    {
        Start();
        // The press is held, so the vehicle keeps firing while Play steers.
        Run("press 540 1000");
        Play(20, () => Active<Coin>().Any(c => c.GetComponent<Coin>().isCollected));
        GameObject coin = Active<Coin>().First(c => c.GetComponent<Coin>().isCollected);
        int shown = int.Parse(Text("Canvas/gameCoins"));
        Run("release\nwait 0.99");
        // 0.99 s after release, the collected coin must be within 0.01 of the counter point near
        // the top-right edge.
        Assert.True(Near(new Vector3(Edge.rightBorder + 0.05f, Edge.topBorder - 0.08f, 0), coin.transform.position, 0.01f));
        Run("wait 0.1");
        Assert.False(coin.activeSelf);
        // The bound is >= because other coins may be counted in the same time.
        Assert.True(int.Parse(Text("Canvas/gameCoins")) >= shown + coin.GetComponent<Coin>().GetCoins());
    }

    [Fact]
    public void StageKillsShowLevelUpAndStartNextStage()
    {
        Start();
        StageList stage = Data.stageLists[0];
        stage.parm1 = 3;   // a short stage
        // The changed row is written back into the list before the round starts.
        Data.stageLists[0] = stage;
        Run("press 540 1000");
        Play(30, () => On("Canvas/levelUp"));
        // The level-up text shows while currentStage is still 0.
        Assert.True(Text("Canvas/levelUp") == Lang.levelUp && Data.currentStage == 0);
        // Two more kills while the text shows: the stage still advances once.
        GameObject.Find("Canvas").GetComponent<UICtrl>().AddEnemyKilledAmount(false);
        GameObject.Find("Canvas").GetComponent<UICtrl>().AddEnemyKilledAmount(false);
        Run("release\nwait 2");
        // After 2 s the stage is saved as 1 and the stage texts read "230%".
        Assert.True(!On("Canvas/levelUp") && Saved("CurrentStage") == "1" && Stage == "230%" && Status == GameStatus.GAMING);
    }

    [Fact]
    public void HitWithoutReviveEndsOnOverScreenAndRestartShowsMenuWithSavedCoins()
    {
        Start();
        UtilsCtrl.Instance.reviveTimes = 0;
        UtilsCtrl.Instance.isChestOpend = true;
        Run("press 540 1000");
        // Playing until coins are collected makes the coin count checked at the end above zero.
        Play(30, () => GameObject.Find("Canvas").GetComponent<UICtrl>().GetCurrCoins() > 0);
        // Release stops firing, so a ball eventually reaches the vehicle; the loop waits at most
        // 300 × 0.1 s for GAMEOVER.
        Run("release");
        for (int i = 0; i < 300 && Status != GameStatus.GAMEOVER; i++)
        {
            Run("wait 0.1");
        }
        Run("wait 0.1");
        int coins = Data.coinsAmount;
        string score = Text("Canvas/gameScore");
        Assert.True(On("Canvas/StartObject/OverPanel/Over") && Text("Canvas/StartObject/OverPanel/Over/doubleCoins/gameCoins") == "+" + coins);
        Assert.True(Saved("CoinsAmount") == coins.ToString() && Saved("BestScore") == score);

        // The click calls Restart on the over panel, which must return to READY with the menu and
        // the saved values.
        Run("click Canvas/StartObject/OverPanel/Over Restart\nwait 0.5");
        Assert.True(Status == GameStatus.READY && On("Canvas/StartObject/Menu") && !On("Canvas/StartObject/OverPanel") && !On("Canvas/stageObj"));
        Assert.Equal(coins.ToString(), Text("Canvas/gameCoins"));
        Assert.Equal(Lang.highestScore + ":" + score, Text("Canvas/StartObject/Menu/gameBestScore"));
    }

    [Fact]
    public void SpecialVehiclesFireBombsBurstsAndBeams()
    {
        // Bomb pairs: 10 one wide pair, 11 a widening burst, 12 a narrow burst, then beams.
        var bombs = new Dictionary<int, float[]> { { 10, new[] { 0.08f } }, { 11, new[] { 0.03f, 0.05f, 0.07f, 0.09f, 0.11f } }, { 12, new[] { 0.03f, 0.034f, 0.038f, 0.042f, 0.046f } } };
        foreach (int car in bombs.Keys)
        {
            // A fresh session is started for each car, with that car saved as unlocked.
            Start(Prefs("CarState_" + car + " i 1"));
            Run("click Canvas/CarObject OnBtnCar " + car + "\npress 540 1000\nwait 0.8");
            // Bombs are bullets on layer 21; x is rounded to 3 decimals and duplicates are dropped
            // before comparing.
            float[] xs = Active<Bullet>().Where(b => b.layer == 21).Select(b => (float)Math.Round(b.transform.position.x, 3)).ToArray();
            Assert.Equal(bombs[car].Concat(bombs[car].Select(x => -x)).OrderBy(x => x), xs.Distinct().OrderBy(x => x));
        }
        // The session still running is the last car started, which must hold two beams on layer
        // 22; after release the beams are gone at once.
        Assert.Equal(2, Active<Bullet>().Count(b => b.layer == 22));
        Run("release");
        Assert.Equal(0, Active<Bullet>().Count(b => b.layer == 22));
    }

    [Fact]
    public void OfflineRewardForTimeAwayCollectedRefreshesUpgradePage()
    {
        int coins = StartAwayAndReadOfflineCoins();
        Run("click Canvas/StartObject/UpgradeObject OnBtnUpgrade 0");
        // Before the offline coins are collected, upgrade 0 is refused with the not-enough-coins
        // tip.
        Assert.Equal(Lang.notEnoughCoins, Text("Canvas/StartObject/UpgradeObject/tips"));
        Run("click Canvas/OfflinePanel BtnGetOfflineCoins false");
        Assert.True(!On("Canvas/OfflinePanel") && Text("Canvas/gameCoins") == coins.ToString() && Saved("CoinsAmount") == coins.ToString());
        // Collecting refreshes the upgrade page, which clears the tip.
        Assert.Equal("", Text("Canvas/StartObject/UpgradeObject/tips"));
        // Capped by offlineTimeCountMax.
        Start(Prefs("LastOfflineTime s " + DateTime.Now.AddDays(-2).ToString("o")));
        Assert.Equal("X " + Data.commonData.offlineTimeCountMax, Text("Canvas/OfflinePanel/offlineCoin"));
    }

    [Fact]
    public void LoginDaysCountOnlyConsecutiveDays()
    {
        DateTime today = DateTime.Now;
        // Each pair is (days since last login, expected count): yesterday gives 3 + 1 = 4, today
        // keeps 3, three days ago restarts at 1.
        foreach (int[] c in new[] { new[] { -1, 4 }, new[] { 0, 3 }, new[] { -3, 1 } })
        {
            Start(Prefs("ContinuousLoginDays i 3\nLastLoginTime s " + today.AddDays(c[0]).ToString("yyyy-MM-dd")));
            // In every case LastLoginTime is rewritten as today's date.
            Assert.True(Data.continuousLoginDays == c[1] && Saved("ContinuousLoginDays") == c[1].ToString() && Saved("LastLoginTime") == today.ToString("yyyy-MM-dd"));
        }
    }
}
