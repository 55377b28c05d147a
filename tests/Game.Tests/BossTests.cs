/*
 * Tests of boss stages: each starts on a saved classic stage and edits data rows (boss life
 * multiplier, skill timing). A scripted player drives the car, pressing toward a target x while
 * avoiding balls predicted to land near it. Life, score, stage and the life bar are read from UI
 * texts and images. Bosses, balls and satellites are counted by tag among active objects. A buff
 * slot's timer is read as the fill of its first child's image.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameSession;

public class BossTests
{
    /// <summary>
    /// A buff slot's first child Image fill is its remaining-time display; it is below 1 while the
    /// timer runs.
    /// </summary>
    static float Fill(string path) { return Commands.Find(path).transform.GetChild(0).GetComponent<Image>().fillAmount; }
    static float Life { get { return float.Parse(Text("Canvas/stageObj/progressText")); } }
    static float Score { get { return float.Parse(Text("Canvas/gameScore")); } }
    static float CarX { get { return GameObject.Find("Character").transform.position.x; } }
    static float Bar { get { return Commands.Find("Canvas/stageObj/lifeBar").GetComponent<Image>().fillAmount; } }
    /// <summary>
    /// Only objects active in the hierarchy count, so pooled objects that have been put away are
    /// skipped.
    /// </summary>
    static GameObject[] Tagged(string tag) { return Host.AllObjects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }

    // A saved classic stage (zero-based) whose boss has 20 x DPS life; setup changes data, then the round starts.
    static void StartOn(int stage, Action setup = null)
    {
        // The saved stage is zero-based; Row and setup edit the data after Start loads it and
        // before the press starts the round.
        Start(Prefs("CurrentStage i " + stage + "\n"));
        Row(stage, 20);
        setup?.Invoke();
        Run("press 540 1000");
    }

    // A player's steps of 0.1 s: near x(), clear of the balls' ways.
    static void Play(float seconds, Func<float> x)
    {
        for (float s = 0; s < seconds; s += 0.1f)
        {
            // Candidates run from -0.5 to 0.5 in 0.05 steps (21 values). Cost is the distance to
            // x() plus 10 per dangerous ball, so a clear spot nearly always wins over nearness.
            // For example, with x() = 0.2 and a ball over 0.2, 0.2 costs 10 while a clear 0.1
            // costs 0.1.
            float to = Enumerable.Range(-10, 21).Select(i => i * 0.05f).OrderBy(c => Mathf.Abs(c - x()) + 10 * Tagged("Enemy").Count(b => Danger(b, c))).First();
            // Maps world x to screen x: to = 0 presses 540, and to = 0.5625 presses 0. Larger
            // world x therefore lies further left on screen. 0.0833 s is five 1/60 s frames, and
            // the loop counts each step as 0.1 s.
            Run("press " + (int)((0.5625f - to) / 1.125f * 1080) + " 1000\nwait 0.0833");
        }
    }

    // A ball coming down within 0.8 s near c, or across the car's way to c.
    static bool Danger(GameObject b, float c)
    {
        Vector3 p = b.transform.position, v = b.GetComponent<Rigidbody>().velocity;
        // Solves p.y + v.y·t − 0.75·t² = −0.76 for the landing time t. This takes a fall
        // acceleration of 1.5 and a landing height of −0.76. For example, a still ball at y =
        // −0.44 gives t = √0.96 / 1.5 ≈ 0.65 s, which is under the 0.8 s limit.
        float t = (v.y + (float)Math.Sqrt(v.y * v.y + 3 * (p.y + 0.76f))) / 1.5f, x = p.x + v.x * t;
        // The second case is a landing point between the car and c, where the negative product
        // means opposite sides. It counts as danger if the car, at 1.2 units a second, could not
        // get past it with a 0.2 margin before it lands.
        return t < 0.8f && (Mathf.Abs(c - x) < 0.2f || ((x - CarX) * (x - c) < 0 && Mathf.Abs(x - CarX) + 0.2f > 1.2f * t));
    }

    static float BossX()
    {
        GameObject[] bosses = Tagged("Boss");
        // Gives 0 when no boss is active, so Play then aims at the middle.
        return bosses.Length > 0 ? bosses[0].transform.position.x : 0;
    }

    // A boss ball of that id hanging over the car, shot until it breaks.
    static void Break(int id)
    {
        // A one-ball boss enemy placed just above the car at its current x; Play keeps the car
        // under that x while it fires.
        EnemyData data = new EnemyData { isBossEnemy = true, enemyId = id, num = 1, moveDis = 9, initPos = new Vector3(CarX, 0.1f, 0) };
        GameObject ball = EnemysPool.Instance.GetPooledObject(0);
        ball.GetComponent<EnemyObject>().Init(data);
        ball.SetActive(true);
        // At most 30 steps of 0.1 s, about 3 s, before the assert requires the ball to be gone.
        for (int i = 0; i < 30 && ball.activeSelf; i++)
        {
            Play(0.1f, () => data.initPos.x);
        }
        Assert.False(ball.activeSelf);
    }

    // Few balls: one wave of sturdy balls, then the next in 30 s.
    static void Calm()
    {
        for (int i = 0; i < DataCtrl.Instance.bossSkills.Count; i++)
        {
            BossSkills skill = DataCtrl.Instance.bossSkills[i];
            skill.time = 999;
            skill.param1 = 30;
            skill.lowRate = skill.highRate = 3;
            // The edited copy is written back into the list so the change reaches the game.
            DataCtrl.Instance.bossSkills[i] = skill;
        }
    }

    static void Row(int stage, int parm2)
    {
        StageList row = DataCtrl.Instance.stageLists[stage];
        // parm2 is the boss life multiplier: with DPS 2, parm2 20 gives the 40 life checked below.
        row.parm2 = parm2;
        DataCtrl.Instance.stageLists[stage] = row;
    }

    [Fact]
    public void BossStageWarnsThenBossFightsAndHitsLowerLifeAndAddScore()
    {
        StartOn(4);
        // The warning sound is picked by its AudioType index among AudioCtrl's sources.
        AudioSource warning = GameObject.Find("AudioCtrl").GetComponents<AudioSource>()[(int)AudioType.WARNING];
        Assert.True(On("Canvas/warning") && warning.isPlaying && On("Canvas/stageObj/lifeBar"));
        // Life = parm2 20 x DPS 2.
        Assert.True(Tagged("Boss").Length == 1 && Life == 40);
        // The warning lasts about 3 s: still on with no balls at 2.9 s, and off by 3.1 s, when the
        // fight has begun.
        Run("wait 2.9");
        Assert.True(On("Canvas/warning") && Tagged("Enemy").Length == 0);

        Run("wait 0.2");
        Assert.False(On("Canvas/warning") || warning.isPlaying);
        Assert.True(Status == GameStatus.BOSSING && Tagged("Enemy").Length > 0);
        Run("wait 0.7");
        Assert.True(Life < 40);
        // The bar is life over the starting 40, and every point of life lost adds one to the
        // score.
        Assert.Equal(Life / 40, Bar, 3);
        Assert.Equal(40 - Life, Score);
    }

    [Fact]
    public void EachBossSkillComesEveryCdAndLastsItsRowWithCardAndTimer()
    {
        // Bosses 0 to 5 sit on stages 4, 9, 14, 19, 24 and 29 (id × 5 + 4).
        for (int id = 0; id < 6; id++)
        {
            StartOn(id * 5 + 4, Calm);
            BossConfig row = DataCtrl.Instance.bossConfigs[id];
            // The slot name is the BuffType value three above the row's skillType, lower-cased.
            string slot = "Canvas/buff_obj/buff_" + ((BuffType)(row.skillType + 3)).ToString().ToLower();
            float time = row.skillType == 4 ? row.param1 + row.param2 : row.param2;
            // The skill is due at 3 s of warning plus cd. No card shows 0.2 s before that, and 1.5
            // s later its slot is on with its timer running.
            Play(3 + row.cd - 0.2f, BossX);
            Assert.False(On("Canvas/buff_obj/BuffCard(Clone)"));
            Play(1.5f, BossX);
            Assert.True(On(slot) && Fill(slot) < 1, slot);
            GameObject boss = Tagged("Boss")[0];
            float life = Life, x = BossX();
            // A hurt of 5 checks each skill's effect. For type 1 life is unchanged, type 2 moves
            // the boss, and types 3 and 5 scale it to param1. Type 4 brings two satellites, and
            // type 6 makes the car move 0.02 × param1 per frame instead of 0.02.
            boss.GetComponent<Boss>().EnemyBossHurt(5, boss.transform.position);
            Play(0.3f, BossX);
            switch (row.skillType)
            {
                case 1:
                    Assert.Equal(life, Life);
                    break;
                case 2:
                    Assert.NotEqual(x, BossX(), 3);
                    break;
                case 3:
                case 5:
                    Assert.InRange(boss.transform.localScale.x, row.param1, row.param1 * 1.1f);
                    break;
                case 4:
                    Assert.Equal(2, Tagged("Satellite").Length);
                    break;
                case 6:
                    // Run1 reads CarX before its press and the second CarX is read after, so the
                    // difference is one frame's move.
                    Assert.Equal(0.02f * row.param1, Mathf.Abs(Run1(CarX) - CarX), 4);
                    break;
            }
            // About 1.6 s of the skill have passed; time − 1.3 more puts the checks about 0.3 s
            // after it should end.
            Play(time - 1.3f, BossX);
            Assert.False(On(slot), slot);
            Assert.InRange(boss.transform.localScale.x, 1, 1.1f);
            Assert.Equal(0.02f, Mathf.Abs(Run1(CarX) - CarX), 4);
        }
    }

    // The car's x before one frame's move toward the far side.
    static float Run1(float x)
    {
        // Presses the screen edge on the side opposite the car's x, which by the mapping in Play
        // moves it toward the far side.
        Run("press " + (x > 0 ? 1080 : 0) + " 1000");
        return x;
    }

    [Fact]
    public void BeatingTheBossClearsTheFieldAndGoesOnToTheNextStageSaved()
    {
        // Life multiplier 1 gives a boss that breaks within 300 frames (about 5 s).
        StartOn(4, () => Row(4, 1));
        for (int i = 0; i < 300 && Tagged("Boss").Length > 0; i++)
        {
            Run("wait 0.017");
        }
        Assert.True(Tagged("Boss").Length + Tagged("Enemy").Length == 0);
        Assert.DoesNotContain(Host.AllObjects, g => g.activeInHierarchy && g.GetComponent<Bullet>() != null);
        // stageNow shows 6, one above the saved zero-based 5 that follows stage 4.
        Assert.True(Text("Canvas/stageObj/stageNow") == "6" && !On("Canvas/stageObj/lifeBar") && Status == GameStatus.GAMING);
        Assert.Equal("5", Saved("CurrentStage"));
    }

    [Fact]
    public void BossThreeSplitsMidSkillIntoTwoSharingANewLifePool()
    {
        // Stage 14 holds boss 2; multiplier 2 keeps its life short, and cd 1 makes the skill run
        // when life runs out.
        StartOn(14, () =>
        {
            Calm();
            Row(14, 2);
            BossConfig row = DataCtrl.Instance.bossConfigs[2];
            row.cd = 1; // on from 1 s to 5 s of the fight
            DataCtrl.Instance.bossConfigs[2] = row;
        });
        for (int i = 0; i < 60 && Tagged("Boss").Length < 2; i++)
        {
            Play(0.1f, BossX);
        }
        // The shrink skill was on when life ran out; it ends with the boss that split. The new
        // pool is 4 x param1 0.5 x 2, the bar full again.
        Assert.False(On("Canvas/buff_obj/buff_small") || On("ParticlePool/particleScale"));
        Assert.True(Life == 4 && Bar == 1);
        Play(0.6f, BossX);
        GameObject[] bosses = Tagged("Boss");
        Assert.Equal(2, bosses.Length);
        // The two halves sit half a screen width apart, and the second has scale 0.8.
        Assert.Equal(UtilsCtrl.Instance.screenEdge.width / 2, Mathf.Abs(bosses[0].transform.position.x - bosses[1].transform.position.x), 3);
        Assert.Equal(0.8f, bosses[1].transform.localScale.x, 3);
        // Chasing the second boss for 6 s breaks both; stage 16 is shown next.
        Play(6, () => bosses[1].transform.position.x);
        Assert.True(Tagged("Boss").Length == 0 && Text("Canvas/stageObj/stageNow") == "16");
    }

    [Fact]
    public void BossSixSatellitesComeMoveTakeHitsThatHurtTheBossAndGo()
    {
        StartOn(29, Calm);
        BossConfig row = DataCtrl.Instance.bossConfigs[5];
        // Satellites are due at 3 s of warning plus cd; 0.2 s later both are out, the first just
        // past the left border.
        Play(3 + row.cd + 0.2f, BossX);
        GameObject[] sats = Tagged("Satellite");
        Assert.Equal(2, sats.Length);
        Assert.Equal(UtilsCtrl.Instance.screenEdge.leftBorder - 0.1f, sats[0].transform.position.x, 3);
        TextMesh num = sats[0].transform.Find("numObj").GetComponent<TextMesh>();
        // A satellite's number starts at a quarter of the boss's life, rounded up.
        Assert.Equal(Mathf.CeilToInt(Life * 0.25f).ToString(), num.text);
        Play(0.5f, () => sats[0].transform.position.x);
        float life = Life, satLife = float.Parse(num.text);
        Play(row.param1 - 1, () => sats[0].transform.position.x);
        // param1 − 1 more seconds bring the first satellite to rest at y 0.5.
        Assert.Equal(0.5f, sats[0].transform.position.y, 3);
        Assert.True(float.Parse(num.text) < satLife);
        // Every point a satellite loses comes off the boss's life too.
        Assert.Equal(satLife - float.Parse(num.text), life - Life);
        // Under the mad buff a satellite hit still hurts the boss by what the satellite lost.
        GameObject.Find("BossObject").GetComponent<BossCtrl>().Mad();
        life = Life;
        satLife = float.Parse(num.text);
        sats[0].GetComponent<Satellite>().EnemyBossHurt(1, sats[0].transform.position);
        Assert.Equal(satLife - float.Parse(num.text), life - Life);
        Play(0.5f, BossX);
        Assert.NotEqual(0.5f, sats[1].transform.position.y, 3);
        // param2 more seconds remove both satellites and their buff slot.
        Play(row.param2, BossX);
        Assert.True(Tagged("Satellite").Length == 0 && !On("Canvas/buff_obj/buff_satellite"));
    }

    [Fact]
    public void BonusBallsDoubleMadFreezeAndClearWithCardsAndTimers()
    {
        StartOn(4, Calm);
        Play(3.2f, BossX);
        Break(3);
        Break(2);
        // The card shows the latest buff, so breaking ball 2 last leaves mad on the card.
        Assert.Equal(DataCtrl.Instance.localizationData.buff_mad, Text("Canvas/buff_obj/BuffCard(Clone)/Text"));
        // Mad hurts a hit twice (life 2 a bullet of power 1), double scores it twice that.
        float life = Life, score = Score, start = Life;
        for (int i = 0; i < 20; i++)
        {
            Play(0.1f, BossX);
            // Each 0.1 s step either lands no hit or one hit taking 2 life and adding 4 score.
            Assert.True(life == Life || (life - Life == 2 && Score - score == 4));
            life = Life;
            score = Score;
        }
        Assert.True(Life < start);
        float fill = Fill("Canvas/buff_obj/buff_mad");
        Assert.True(On("Canvas/buff_obj/buff_double") && fill < 1);
        Play(1, BossX);
        // The mad timer keeps draining, and 3 s after the checks above both buffs and the mad
        // particles are gone.
        Assert.True(Fill("Canvas/buff_obj/buff_mad") < fill);
        Play(2, BossX);
        Assert.False(On("Canvas/buff_obj/buff_double") || On("Canvas/buff_obj/buff_mad") || On("ParticlePool/particleMad"));

        GameObject wave = Tagged("Enemy")[0];
        Break(1);
        Vector3 at = wave.transform.position;
        Play(1.5f, BossX);
        // The freeze holds the wave ball still for 1.5 s with the ice slot on.
        Assert.True(at == wave.transform.position && On("Canvas/buff_obj/buff_ice"));
        Play(3.8f, BossX);
        // 3.8 s later the ice is over and the ball moves again while still active.
        Assert.True(!On("Canvas/buff_obj/buff_ice") && at != wave.transform.position && wave.activeInHierarchy);
        Break(0);
        // Breaking ball 0 clears every Enemy-tagged ball.
        Assert.Empty(Tagged("Enemy"));
    }
}
