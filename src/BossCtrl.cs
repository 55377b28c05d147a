/*
 * Runs a boss fight from stage data. Init creates the boss with life equal to the stage's parm2
 * times the player's DPS, and StartBossing must follow to pick a skill and start the loop. While
 * the fight runs, Update spawns enemies from the boss position at the current skill's interval,
 * rotates skills and expires the ice, mad and double buffs that Ice, Mad and Double start.
 * BossHurt draws down one shared life pool. At zero it clears the pools and moves to the next
 * stage, except for bossId 2, which first splits once into two smaller copies with a fresh pool.
 */
using System.Globalization;
using UnityEngine;

public class BossCtrl : MonoBehaviour {
    public GameObject satellite;
    public GameObject[] bossList;
    GameObject boss;
    GameObject boss1;
    GameObject boss2;
    GameObject satellite1;
    GameObject satellite2;
    int skillId;
    /// <summary>
    /// Counts finished skill cycles, starting at 1; Update raises it and GetBossEnemyStage exposes
    /// it.
    /// </summary>
    int bossEnemyStage = 1;
    /// <summary>
    /// Set once bossId 2 has split; only Start clears it.
    /// </summary>
    bool isSplited;

    float bossLifeTotal;    //Boss总血量
    float bossLife;     //Boss血量
    int bossId;
    /// <summary>
    /// Spawn point for skill enemies, taken from the first boss in Init and kept after a split.
    /// </summary>
    Vector3 bossPos = Vector3.zero;
    bool isBossing;

    float nextEnemy;        //下一个发射周期
    float totalTime;        //技能持续时间
    float enemyInterval;    //发射小怪的频率
    /// <summary>
    /// Sum of enemyInterval over the spawns of the current skill, compared with totalTime in
    /// Update.
    /// </summary>
    float timeCount;

    bool isIce;     //是否冰冻
    bool isMad;     //是否狂暴
    bool isDouble;  //是否双倍

    /// <summary>
    /// Time.time at which each buff last began; Update measures elapsed time against these.
    /// </summary>
    float iceTimeCount;
    float madTimeCount;
    float doubleTimeCount;

    /// <summary>
    /// Boss初始化
    /// </summary>
    public void Init() {
        // parm1 is one-based: a value of 3 picks bossList[2].
        bossId = DataCtrl.Instance.stageLists[DataCtrl.Instance.currentStage].parm1 - 1;

        // For example, parm2 50 and a DPS of 20 give 1000 life, which also becomes the total for
        // the UI bar.
        bossLife = DataCtrl.Instance.stageLists[DataCtrl.Instance.currentStage].parm2 * DataCtrl.Instance.GetDps();
        bossLifeTotal = bossLife;
        GameObject.Find("Canvas").GetComponent<UICtrl>().RefreshLife(bossLife, bossLifeTotal);

        boss = Instantiate(bossList[bossId]);
        boss.transform.SetParent(gameObject.transform);
        boss.transform.position = new Vector3(0, 0.5f, UtilsCtrl.Instance.screenEdge.gamePosZ);
        boss.GetComponent<Boss>().Init(bossId, boss.transform.position.x);
        boss.SetActive(true);

        bossEnemyStage = 1;
        bossPos = boss.transform.position;
    }

    /// <summary>
    /// 创建卫星
    /// </summary>
    public void CreateSatellite() {
        satellite1 = Instantiate(satellite);
        satellite1.transform.SetParent(gameObject.transform);
        satellite1.transform.position = new Vector3(UtilsCtrl.Instance.screenEdge.leftBorder - 0.1f, 0.5f, UtilsCtrl.Instance.screenEdge.gamePosZ);
        // Each satellite gets a quarter of the boss's current life, e.g. 250 of 1000, and sits
        // just outside the left or right border.
        satellite1.GetComponent<Satellite>().Init(bossId, bossLife * 0.25f);
        satellite1.SetActive(true);

        satellite2 = Instantiate(satellite);
        satellite2.transform.SetParent(gameObject.transform);
        satellite2.transform.position = new Vector3(UtilsCtrl.Instance.screenEdge.rightBorder + 0.1f, 0.5f, UtilsCtrl.Instance.screenEdge.gamePosZ);
        satellite2.GetComponent<Satellite>().Init(bossId, bossLife * 0.25f);
        satellite2.SetActive(true);
    }

    /// <summary>
    /// 销毁卫星
    /// </summary>
    public void DestorySatellite() {
        // Unity's implicit bool is false for a satellite already destroyed by running out of life
        // or time, so only live ones explode here.
        if (satellite1) {
            var particle1 = ParticlePool.Instance.GetPooledObject(satellite1.transform.position, 0, 2);
            particle1.SetActive(true);
            Destroy(satellite1);
        }
        if (satellite2) {
            var particle2 = ParticlePool.Instance.GetPooledObject(satellite2.transform.position, 0, 2);
            particle2.SetActive(true);
            Destroy(satellite2);
        }
    }

    // Use this for initialization
    void Start() {
        isSplited = false;
    }

    /// <summary>
    /// 开始Boss战
    /// </summary>
    public void StartBossing() {
        // The skill is picked before isBossing lets Update read it; nextEnemy starts at 0, so the
        // first spawn comes on the next Update.
        RandBossSkill();
        isBossing = true;
        GameObject.Find("ScriptsMgr").GetComponent<MyGame>().setStatus(GameStatus.BOSSING);
    }

    /// <summary>
    /// 随机一个Boss技能
    /// </summary>
    void RandBossSkill() {
        timeCount = 0;

        // Random.Range with ints returns 1 to 99, and the modulo folds that into a valid index,
        // e.g. 99 % 4 gives 3.
        skillId = UnityEngine.Random.Range(1, 100) % DataCtrl.Instance.bossSkills.Count;
        totalTime = DataCtrl.Instance.bossSkills[skillId].time;
        // param1 is the number of seconds between spawns for this skill.
        enemyInterval = DataCtrl.Instance.bossSkills[skillId].param1;
    }

    /// <summary>
    /// Boss被击中
    /// </summary>
    /// <param name="hurt"></param>
    public void BossHurt(float hurt) {

        // Hits that land before StartBossing or after the fight ends are ignored.
        if (!isBossing) {
            return;
        }

        if (isMad) {
            // Example: hurt 10 with a mad param1 of 1.5 takes 15 life and scores 15, or 30 under
            // double.
            hurt *= DataCtrl.Instance.bonusBalls[(int)BuffType.MAD].param1;
        }

        float temp = hurt;
        if (isDouble) {
            temp *= 2;
        }

        // The score takes temp (doubled under the double buff); life takes the mad-adjusted hurt.
        GameObject.Find("Canvas").GetComponent<UICtrl>().AddScore(temp);

        bossLife -= hurt;
        // Life is clamped at 0 so the life bar never gets a negative value.
        if (bossLife <= 0) {
            bossLife = 0;
        }
        GameObject.Find("Canvas").GetComponent<UICtrl>().RefreshLife(bossLife, bossLifeTotal);

        //胜利
        if (bossLife <= 0) {
            AudioCtrl.Instance.PlaySfx(AudioType.BOOMXL);
            // Any boss other than 2 dies at once; bossId 5 also owns the satellites, which explode
            // with it.
            if (bossId != 2) {
                ShakeCtrl.Instance.Shake(ShakeType.BG, new Vector3(-0.25f, 0.25f, 0), 10);

                // Bullets, enemies, particles and shakes are cleared and every buff is dropped
                // before GotoNextStage.
                BulletsPool.Instance.clear();
                EnemysPool.Instance.clear();
                ParticlePool.Instance.clear();
                ShakeCtrl.Instance.clear();
                ReleaseAllSkills();

                // The explosion particle is taken after ParticlePool.clear, so it is not removed
                // with the rest.
                var particle = ParticlePool.Instance.GetPooledObject(boss.transform.position, 0, 2);
                particle.SetActive(true);
                Destroy(boss);

                if (bossId == 5) {
                    DestorySatellite();
                }
                isBossing = false;
                GameObject.Find("Canvas").GetComponent<UICtrl>().GotoNextStage();
            } else {
                if (!isSplited) {
                    isSplited = true;

                    ShakeCtrl.Instance.Shake(ShakeType.BG, new Vector3(-0.25f, 0.25f, 0), 10);

                    var particle = ParticlePool.Instance.GetPooledObject(boss.transform.position, 0, 2);
                    particle.SetActive(true);
                    // Its shrink skill ends with it, or its buff card and effect stay on.
                    boss.GetComponent<Boss>().SetScaled(false);
                    Destroy(boss);

                    // The new pool scales from the first total, e.g. 1000 with param1 0.5 gives
                    // 1000 again; both copies draw on it.
                    bossLife = bossLifeTotal * DataCtrl.Instance.bossConfigs[bossId].param1 * 2;
                    bossLifeTotal = bossLife;
                    GameObject.Find("Canvas").GetComponent<UICtrl>().RefreshLife(bossLife, bossLifeTotal);

                    boss1 = Instantiate(bossList[bossId]);
                    // Each copy is 80% size and is given an x a quarter of the screen width to
                    // either side of centre.
                    boss1.transform.localScale *= 0.8f;
                    boss1.transform.SetParent(gameObject.transform);
                    boss1.transform.position = new Vector3(0, 0.5f, UtilsCtrl.Instance.screenEdge.gamePosZ);
                    boss1.GetComponent<Boss>().Init(bossId, -UtilsCtrl.Instance.screenEdge.width / 4);
                    boss1.SetActive(true);

                    boss2 = Instantiate(bossList[bossId]);
                    boss2.transform.localScale *= 0.8f;
                    boss2.transform.SetParent(gameObject.transform);
                    boss2.transform.position = new Vector3(0, 0.5f, UtilsCtrl.Instance.screenEdge.gamePosZ);
                    boss2.GetComponent<Boss>().Init(bossId, UtilsCtrl.Instance.screenEdge.width / 4);
                    boss2.SetActive(true);
                } else {
                    // Second time at zero: both copies die together because they share one life
                    // pool.
                    ShakeCtrl.Instance.Shake(ShakeType.BG, new Vector3(-0.25f, 0.25f, 0), 10);

                    BulletsPool.Instance.clear();
                    EnemysPool.Instance.clear();
                    ParticlePool.Instance.clear();
                    ShakeCtrl.Instance.clear();
                    ReleaseAllSkills();

                    var particle1 = ParticlePool.Instance.GetPooledObject(boss1.transform.position, 0, 2);
                    particle1.SetActive(true);
                    var particle2 = ParticlePool.Instance.GetPooledObject(boss2.transform.position, 0, 2);
                    particle2.SetActive(true);
                    Destroy(boss1);
                    Destroy(boss2);

                    isBossing = false;
                    GameObject.Find("Canvas").GetComponent<UICtrl>().GotoNextStage();
                }
            }
        }
    }

    // Update is called once per frame
    void Update() {
        //Boss技能循环
        if (isBossing) {
            if (Time.time > nextEnemy) {
                // Each spawn adds one interval. With time 3 and interval 1, spawns at counts 1 and
                // 2 continue the skill; the third reaches 3, switches skills and waits
                // bossCommSkillTime seconds.
                timeCount += enemyInterval;
                if (timeCount >= totalTime) {
                    timeCount = 0;
                    // The pause is stored as text and parsed with the invariant culture, so a
                    // decimal point reads the same under any locale.
                    nextEnemy = Time.time + float.Parse(DataCtrl.Instance.commonData.bossCommSkillTime, CultureInfo.InvariantCulture);
                    RandBossSkill();

                    // On this tick createEnemy below already uses the newly picked skillId.
                    bossEnemyStage ++;
                } else {
                    nextEnemy = Time.time + enemyInterval;
                }

                // Ice stops spawning but not the timing, so skill cycles keep advancing.
                if (!isIce) {
                    GameObject.Find("ScriptsMgr").GetComponent<MyGame>().createEnemy(skillId, bossPos);
                }
            }

            // Buffs only count down while isBossing is true.
            if (isIce) {
                // Progress is elapsed time over duration, e.g. 3 s into a 10 s buff sends 0.3; at
                // expiry 1 is sent once.
                GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(BuffType.ICE, (Time.time - iceTimeCount) / DataCtrl.Instance.bonusBalls[(int)BuffType.ICE].time);
                if (Time.time - iceTimeCount > DataCtrl.Instance.bonusBalls[(int)BuffType.ICE].time) {
                    isIce = false;
                    EnemysPool.Instance.releaseIce();
                    ParticlePool.Instance.ReleaseIce();
                    GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(BuffType.ICE, 1);
                }
            }

            if (isMad) {
                GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(BuffType.MAD, (Time.time - madTimeCount) / DataCtrl.Instance.bonusBalls[(int)BuffType.MAD].time);
                if (Time.time - madTimeCount > DataCtrl.Instance.bonusBalls[(int)BuffType.MAD].time) {
                    isMad = false;
                    ParticlePool.Instance.ReleaseMad();
                    GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(BuffType.MAD, 1);
                }
            }

            if (isDouble) {
                GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(BuffType.DOUBLE, (Time.time - doubleTimeCount) / DataCtrl.Instance.bonusBalls[(int)BuffType.DOUBLE].time);
                if (Time.time - doubleTimeCount > DataCtrl.Instance.bonusBalls[(int)BuffType.DOUBLE].time) {
                    isDouble = false;
                    ParticlePool.Instance.ReleaseDouble();
                    GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(BuffType.DOUBLE, 1);
                }
            }
        }
    }

    /// <summary>
    /// A repeated call restarts the timer from now instead of adding time.
    /// </summary>
    public void Ice() {
        isIce = true;
        iceTimeCount = Time.time;

        GameObject.Find("Canvas").GetComponent<UICtrl>().CreateBuff(BuffType.ICE);
    }

    public bool IsIce() {
        return isIce;
    }

    public void Mad() {
        isMad = true;
        madTimeCount = Time.time;
        GameObject.Find("Canvas").GetComponent<UICtrl>().CreateBuff(BuffType.MAD);
    }

    public bool IsMad() {
        return isMad;
    }

    public void Double() {
        isDouble = true;
        doubleTimeCount = Time.time;
        GameObject.Find("Canvas").GetComponent<UICtrl>().CreateBuff(BuffType.DOUBLE);
    }

    public bool IsDouble() {
        return isDouble;
    }

    //盾
    //缩放
    public void ReleaseAllSkills() {
        // Drops all three buffs without the pool release calls that Update makes on expiry, then
        // turns off the boss's shield, scale and slow effects.
        isIce = false;
        isMad = false;
        isDouble = false;

        // boss is destroyed before a split, so during the split fight these Boss calls are
        // skipped.
        if (boss) {
            boss.GetComponent<Boss>().SetShield(false);
        }
        if (boss) {
            boss.GetComponent<Boss>().SetScaled(false); 
        }
        if (boss) {
            boss.GetComponent<Boss>().SetSlowed(false);
        }

        GameObject.Find("Canvas").GetComponent<UICtrl>().HideBossBuff();
    }

    public int GetBossEnemyStage() {
        return bossEnemyStage;
    }
}
