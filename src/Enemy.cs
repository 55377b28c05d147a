/*
 * A numbered ball whose shown number is its remaining health. Each hit reduces the number, adds
 * score and plays feedback. At zero, a larger ball asks the game to split it, while a smallest
 * ball drops coins and, for boss-spawned types, triggers a boss effect. EnemyObject.Init chooses
 * which child runs this script and calls Init. Bullets then call EnemyHurt, and Remove hands the
 * object back to the parent EnemyObject to hide. While gravity is off the ball only drifts
 * sideways; gravity comes on once it has moved moveDis.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using DG.Tweening;


public class Enemy : MonoBehaviour
{
    public GameObject numObj;

    private EnemyData eData;
    private float currNum;
    private Vector3 scale;
    private Vector3 icedPos;
    private bool isIced;

    /// <summary>
    /// Eight colour bands, from lowest to highest health relative to the player's damage. SetNumber
    /// picks the index.
    /// </summary>
    private Color[] enemyColors = {new Color(23 / 255f, 111 / 255f, 252 / 255f),
                                   new Color(54 / 255f, 101 / 255f, 43 / 255f),
                                   new Color(113 / 255f, 122 / 255f, 25 / 255f),
                                   new Color(210 / 255f, 144 / 255f, 122 / 255f),
                                   new Color(225 / 255f, 132 / 255f, 31 / 255f),
                                   new Color(193 / 255f, 26 / 255f, 78 / 255f),
                                   new Color(173 / 255f, 58 / 255f, 201 / 255f),
                                   new Color(111 / 255f, 36 / 255f, 225 / 255f)};

    // Use this for initialization
    public void Init(EnemyData enemyData)
    {
        // The scale is captured here for use as the rest size of the hit pulse in EnemyHurt.
        scale = transform.localScale;
        isIced = false;
        eData = enemyData;
        numObj.transform.position = transform.position;
        // A non-positive moveDis drops the ball at once. Otherwise Update turns gravity on later.
        // EnemyObject.Remove clears gravity so that each reuse starts without it.
        if (eData.moveDis <= 0)
        {
            GetComponent<Rigidbody>().useGravity = true;
        }


        GetComponent<Rigidbody>().angularVelocity = eData.rSpeed;
        GetComponent<Rigidbody>().velocity = eData.hSpeed;

        SetNumber(eData.num);
    }

    private void SetNumber(float num)
    {
        currNum = num;
        // The display rounds up, so 0.2 health still shows 1 rather than 0.
        int currInt = Mathf.CeilToInt(currNum);
        string currString = UtilsCtrl.Instance.FormatNum(currInt);
        numObj.GetComponent<TextMesh>().text = currString;
        if (!eData.isBossEnemy)
        {
            // Each band spans a share of DPS times normalDpsRate. For example, DPS 100 with rate 4
            // gives 50 per band. A number of 130 then falls into band 2, and 900 would give 18,
            // which is clamped to the last band, 7.
            float enemyColorDps = DataCtrl.Instance.GetDps() * float.Parse(DataCtrl.Instance.commonData.normalDpsRate, CultureInfo.InvariantCulture) / enemyColors.Length;
            int colorLvInt = Mathf.FloorToInt(currInt / enemyColorDps);
            if (colorLvInt >= enemyColors.Length)
            {
                colorLvInt = enemyColors.Length - 1;
            }
            GetComponent<MeshRenderer>().material.color = enemyColors[colorLvInt];
        }
    }

    public EnemyData GetEnemyData()
    {
        return eData;
    }

    // Update is called once per frame
    void Update()
    {
        // While iced, the position is forced back each frame, so collisions and physics cannot
        // move it.
        if (isIced)
        {
            transform.position = icedPos;
        }
        numObj.transform.position = transform.position;
        if (!GetComponent<Rigidbody>().useGravity)
        {
            // Gravity switches on once the horizontal distance from the spawn x reaches moveDis.
            if (Mathf.Abs(transform.position.x - eData.initPos.x) >= eData.moveDis)
            {
                GetComponent<Rigidbody>().useGravity = true;
            }
        }
    }

    /// <summary>
    /// 敌人受伤
    /// </summary>
    /// <param name="hurt">Hurt.</param>
    public void EnemyHurt(float hurt, Vector3 otherPos)
    {
        AudioCtrl.Instance.PlaySfx(AudioType.IMPACKSTONE);
        // The boss mad state takes priority. The endless mode prop multiplier applies only when
        // that one does not.
        if (eData.isBossEnemy && GameObject.Find("BossObject").GetComponent<BossCtrl>().IsMad())
        {
            hurt *= DataCtrl.Instance.bonusBalls[2].param1;
        }
        else if (DataCtrl.Instance.currentMode == 1 && GameObject.Find("PropPool").GetComponent<PropObject>().IsMad())
        {
            hurt *= DataCtrl.Instance.endlessProps[2].parm2;
        }
        currNum -= hurt;
        // The kill tally receives the full hurt, even the part that goes beyond the remaining
        // health.
        GameObject.Find("ScriptsMgr").GetComponent<MyGame>().SetEnemyNumKilled(hurt, false);
        if (currNum < 0)
        {
            currNum = 0;
        }
        SetNumber(currNum);
        float rate1 = 1;
        if (eData.isBounce)
        {
            rate1 = DataCtrl.Instance.bounceBalls[eData.size].reward;
        }
        // Score is hurt times the bounce reward for this size, or times 1 for ordinary balls. It
        // is then doubled under the boss double state.
        float rewardScore = hurt * rate1;
        if (eData.isBossEnemy && GameObject.Find("BossObject").GetComponent<BossCtrl>().IsDouble())
        {
            rewardScore *= 2;
        }
        GameObject.Find("Canvas").GetComponent<UICtrl>().AddScore(rewardScore);
        // A new pulse starts only when no tween is running. The scale is reset first, so quick
        // hits cannot grow the ball by stacking 1.2 times on 1.2 times.
        if (!transform.DOIsTweening(false))
        {
            transform.localScale = scale;
            Sequence scaleSequence = DOTween.Sequence();
            scaleSequence.Append(transform.DOScale(scale * 1.2f, 0.02f)).Append(transform.DOScale(scale, 0.02f)).Play();
        }
        GameObject hurtNum = ParticlePool.Instance.GetPooledObject(otherPos, 1, eData.size);
        Vector3 hurtEuler = hurtNum.transform.eulerAngles;
        // The hit particle, pool type 1, is turned to the angle between this ball and the hit
        // point.
        hurtEuler.z = UtilsCtrl.Instance.GetAngle(transform.position, otherPos);
        hurtNum.transform.eulerAngles = hurtEuler;
        hurtNum.SetActive(true);
        if (currNum <= 0)
        {
            if (eData.size == (int)EnemySize.SMALL)
            {
                AudioCtrl.Instance.PlaySfx(AudioType.BOOMS);
                ShakeCtrl.Instance.Shake(ShakeType.BG, new Vector3(-0.1f, 0.1f, 0), 10);
            }
            else if (eData.size == (int)EnemySize.MID)
            {
                AudioCtrl.Instance.PlaySfx(AudioType.BOOMM);
                ShakeCtrl.Instance.Shake(ShakeType.BG, new Vector3(-0.12f, 0.12f, 0), 10);
            }
            else if (eData.size == (int)EnemySize.LARGE)
            {
                AudioCtrl.Instance.PlaySfx(AudioType.BOOML);
                ShakeCtrl.Instance.Shake(ShakeType.BG, new Vector3(-0.14f, 0.14f, 0), 10);
            }
            if (!eData.isBossEnemy)
            {
                GameObject.Find("ScriptsMgr").GetComponent<MyGame>().SetEnemyKilled(false, eData.size);
            }
            DataCtrl.Instance.brokenBalls += 1;
            // A ball bigger than small is split using its original number, eData.num, not the
            // health left. It gives no coins or boss effect itself.
            if (eData.size > (int)EnemySize.SMALL)
            {
                GameObject.Find("ScriptsMgr").GetComponent<MyGame>().splitEnemy(transform.position, eData.num, eData.size, eData.isBossEnemy, eData.isBounce);
            }
            else
            {
                UtilsCtrl.Instance.Vibrate();
                if (!eData.isBossEnemy)
                {
                    GameObject.Find("Canvas").GetComponent<UICtrl>().AddEnemyKilledAmount(false);
                    // Each small ordinary ball that dies spawns one fresh enemy in its place.
                    GameObject.Find("ScriptsMgr").GetComponent<MyGame>().createEnemy(0, new Vector3());
                }
                else
                {
                    // Boss-spawned ids 0 to 3 trigger board-wide effects. Any other id does
                    // nothing here.
                    switch (eData.enemyId)
                    {
                        case 0:
                            ShakeCtrl.Instance.Shake(ShakeType.BG, new Vector3(-0.2f, 0.2f, 0), 10);
                            ParticlePool.Instance.Boom();
                            EnemysPool.Instance.boomClear();
                            break;
                        case 1:
                            GameObject.Find("BossObject").GetComponent<BossCtrl>().Ice();
                            ParticlePool.Instance.Ice();
                            EnemysPool.Instance.ice();
                            break;
                        case 2:
                            GameObject.Find("BossObject").GetComponent<BossCtrl>().Mad();
                            ParticlePool.Instance.Mad();
                            break;
                        case 3:
                            GameObject.Find("BossObject").GetComponent<BossCtrl>().Double();
                            ParticlePool.Instance.Double();
                            break;
                        default:
                            break;
                    }
                }
                float coinNum = eData.num;
                if (eData.isBossEnemy && GameObject.Find("BossObject").GetComponent<BossCtrl>().IsDouble())
                {
                    // Coins are doubled only when the ball's number lies between lowRate and
                    // highRate times DPS. For example, with DPS 50, low 2 and high 10, numbers
                    // from 100 to 500 are doubled.
                    if (eData.num >= DataCtrl.Instance.bonusBalls[3].lowRate * DataCtrl.Instance.GetDps())
                    {
                        if (eData.num <= DataCtrl.Instance.bonusBalls[3].highRate * DataCtrl.Instance.GetDps())
                        {
                            coinNum *= 2;
                        }
                    }
                }
                // A random fraction from 0 to 1 is compared with the rate, so the rate acts as a
                // probability. For example, 0.1 gives an extra about one time in ten.
                bool extra = Random.Range(0f, 100f) / 100f < float.Parse(DataCtrl.Instance.commonData.coinsBaojiRate, CultureInfo.InvariantCulture);
                GameObject.Find("ScriptsMgr").GetComponent<MyGame>().createCoins(coinNum, transform.position, extra);
                ParticlePool.Instance.SetCoinsExtra(extra);
                GameObject boom = ParticlePool.Instance.GetPooledObject(transform.position, 2, eData.size);
                boom.SetActive(true);
            }
            Remove();
        }

    }


    void OnTriggerEnter(Collider other)
    {
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            if (eData.size == (int)EnemySize.SMALL)
            {
                AudioCtrl.Instance.PlaySfx(AudioType.HITS);
                ShakeCtrl.Instance.Shake(ShakeType.FRONTPLAT, new Vector3(0.05f, -0.05f, 0), 10);
            }
            else if (eData.size == (int)EnemySize.MID)
            {
                AudioCtrl.Instance.PlaySfx(AudioType.HITM);
                ShakeCtrl.Instance.Shake(ShakeType.FRONTPLAT, new Vector3(0.06f, -0.06f, 0), 10);
            }
            else if (eData.size == (int)EnemySize.LARGE)
            {
                AudioCtrl.Instance.PlaySfx(AudioType.HITL);
                ShakeCtrl.Instance.Shake(ShakeType.FRONTPLAT, new Vector3(0.07f, -0.07f, 0), 10);
            }
            GameObject smoke = ParticlePool.Instance.GetPooledObject(transform.position, 3, eData.size);
            smoke.SetActive(true);
            if (eData.isBounce && eData.bounceTimes > 0)
            {
                // Each ground bounce grows health by the size's rate. For example, 100 with rate
                // 0.5 becomes 150. Writing it back to eData.num makes a later split use the grown
                // number.
                SetNumber(currNum * (1 + DataCtrl.Instance.bounceBalls[eData.size].rate));
                eData.num = currNum;
                eData.bounceTimes -= 1;
            }
        }
    }


    /// <summary>
    /// 执行消失动画
    /// </summary>
    /// 
    private void Remove()
    {
        GameObject boom = null;
        if (eData.isBossEnemy)
        {
            // Boss-spawned balls use particle type 4 for their vanish effect, and ordinary balls
            // use type 0.
            boom = ParticlePool.Instance.GetPooledObject(transform.position, 4, eData.size);
        }
        else
        {
            boom = ParticlePool.Instance.GetPooledObject(transform.position, 0, eData.size);
        }
        boom.SetActive(true);
        // The parent EnemyObject hides every variant and then itself, so this ball and its
        // siblings are all deactivated together.
        gameObject.transform.parent.gameObject.GetComponent<EnemyObject>().Remove();
    }

    public void CheckBoomRemove()
    {
        // A public route to removal that skips the reward and split logic in EnemyHurt.
        Remove();
    }

    public void Ice()
    {
        icedPos = transform.position;
        isIced = true;
        // Sleeping the rigidbody halts physics. Update still pins the position in case anything
        // wakes it.
        gameObject.GetComponent<Rigidbody>().Sleep();
    }

    public void ReleaseIce()
    {
        // Only an iced ball is released, so repeated calls have no effect.
        if (isIced)
        {
            gameObject.GetComponent<Rigidbody>().WakeUp();
            isIced = false;
            float needUpY = 0;
            if (transform.position.y >= 0)
            {
                needUpY = 0.5f;
            }
            else
            {
                // A ball at or above y 0 gets a small 0.5 upward kick. One below 0 gets enough to
                // climb back, for example 2.7 at y -2. Its original horizontal speed is kept.
                needUpY = (-transform.position.y) + 0.7f;
            }
            Vector3 vec1 = new Vector3(eData.hSpeed.x, needUpY, 0);
            GetComponent<Rigidbody>().velocity = vec1;
        }
    }
}
