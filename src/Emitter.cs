/*
 * Drives the selected tank: it steps toward a target x set by Move, fires pooled bullets on a
 * fixed cycle, and for tank index 10, 11 or 12 adds bomb or sweeping-beam patterns. SetBullets
 * must run once before Move(true) lets Update fire, because it builds the emits slots and per-slot
 * x offsets that Update cycles through. Timing works by comparing Time.time with next-fire fields,
 * while position steps by speed each frame. SetSafeStatus starts a shield that Update keeps on the
 * tank and ends after three seconds.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Emitter : MonoBehaviour
{
    /// <summary>
    /// Distance moved per frame toward targetPosX; loaded from config and multiplied in place by
    /// SetSpeedScale.
    /// </summary>
    private float speed;

    /// <summary>
    /// Only entries 0 and 1 are used, as tank 12's two beams, which are swept by rotating their
    /// parents.
    /// </summary>
    public GameObject[] lightBullet;
    /// <summary>
    /// tank, wheel1, wheel2 and bulletPosObj are indexed by DataCtrl.Instance.selectedTank; the
    /// last two bulletPosObj entries also serve as bomb launch points.
    /// </summary>
    public GameObject[] tank;
    public GameObject[] wheel1;
    public GameObject[] wheel2;
    public GameObject[] bulletPosObj;
    private bool canMove;

    /// <summary>
    /// Seconds between emit slots: 1 divided by the smaller of fire speed and fsMax.
    /// </summary>
    private float fsTime;
    /// <summary>
    /// Bullet count per emit slot, filled by SetBullets; Update fires slot bulletIndex % length
    /// each interval.
    /// </summary>
    private int[] emits;
    private float nextEmit;
    /// <summary>
    /// Next bomb time for tanks 10 to 12; during tank 12's beam phase it marks when that phase
    /// ends.
    /// </summary>
    private float nextEmitBomb;
    /// <summary>
    /// Tank 11 only: end of the pause between bursts.
    /// </summary>
    private float nextEmitBombs;
    /// <summary>
    /// Pairs fired in the current burst; it also widens each pair's spread.
    /// </summary>
    private int emitBombs;
    /// <summary>
    /// Tank 12 phase: 0 fires bomb pairs, any other value sweeps the beams.
    /// </summary>
    private int emitType;
    private float targetPosX;
    private int bulletIndex;
    /// <summary>
    /// Horizontal gap between bullets fired in the same slot.
    /// </summary>
    private float bulletDis = 0.02f;
    private bool bulletInit;
    private int fireSpeed;

    private bool safeStatus;
    private float safeTime;
    
    /// <summary>
    /// One array of x offsets per emit slot, in the same order as emits.
    /// </summary>
    private List<float[]> bulletOffsetX = new List<float[]>();
    // Start is called before the first frame update
    void Start()
    {
        ShowSelectedTank();
        // Invariant culture makes the config value parse the same under any system locale, such as
        // one that uses a decimal comma.
        speed = float.Parse(DataCtrl.Instance.commonData.emitterMoveSpeed, CultureInfo.InvariantCulture);
    }

    public GameObject GetSelectedTank()
    {
        return tank[DataCtrl.Instance.selectedTank];
    }

    public void ShowSelectedTank()
    {
        // Activates only the selected tank's object and hides every other one.
        for (int i = 0; i < tank.Length; i++)
        {
            if (i == DataCtrl.Instance.selectedTank)
            {
                tank[i].SetActive(true);
            }
            else
            {
                tank[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sweep direction (+1 or -1) for beam 0; flipped at the sweep limits and never reset between
    /// phases.
    /// </summary>
    private int lightBulletRate0 = 1;
    
    private int lightBulletRate1 = 1;

    public void SetBullets()
    {
        // Runs once per Emitter; later calls keep the first layout even if fire speed has changed
        // since.
        if (bulletInit)
        {
            return;
        }

        bulletInit = true;

        int tNum1 = DataCtrl.Instance.GetCurrFireSpeed();
        fireSpeed = DataCtrl.Instance.GetCurrFireSpeed();
        // Fire speed up to fsMax gets one slot per shot; above it the slot count and the interval
        // are both fixed by fsMax.
        if (tNum1 <= DataCtrl.Instance.commonData.fsMax)
        {
            fsTime = 1 / (float)DataCtrl.Instance.GetCurrFireSpeed();
            emits = new int[tNum1];
        }
        else
        {
            fsTime = 1 / (float)DataCtrl.Instance.commonData.fsMax;
            emits = new int[DataCtrl.Instance.commonData.fsMax];
        }

        for (int i = 0; i < emits.Length; i++)
        {
            emits[i] = 0;
        }

        int indexL = 0;
        int indexR = 0;
        int index = 0;
        // Hands out one bullet at a time: the first pass gives every slot one, then indexR walks
        // even slots and odd slots in turn. With fire speed 7 and fsMax 4, slots 0 to 3 get one
        // each, then slots 0 and 2, indexR reaches 4 and wraps to 1, so the last goes to slot 1,
        // giving [2,2,2,1].
        while (tNum1 > 0)
        {
            if (indexL < DataCtrl.Instance.commonData.fsMax)
            {
                index = indexL;
                indexL += 1;
            }
            else if (indexR < DataCtrl.Instance.commonData.fsMax)
            {
                index = indexR;
                indexR += 2;
                if (indexR >= DataCtrl.Instance.commonData.fsMax)
                {
                    // An even overrun restarts on the odd slots and an odd one on the even slots,
                    // so the two parities keep alternating.
                    indexR = (indexR % 2 == 0) ? 1 : 0;
                }
            }

            emits[index] += 1;
            
            tNum1 -= 1;
        }

        for (int i = 0; i < emits.Length; i++)
        {
            var tNum = emits[i];
            // Offsets are centred on zero: 3 bullets give 0.02, 0 and -0.02, while a single bullet
            // gets 0.
            float tLen = (tNum - 1) * bulletDis;
            float tHalfLen = tLen * 0.5f;
            float[] offsets = new float[tNum];
            for (int j = 0; j < tNum; j++)
            {
                offsets[j] = tHalfLen - j * bulletDis;
            }
            bulletOffsetX.Add(offsets);
        }
    }

    public void Move(bool isCanMove, float tPosX)
    {
        canMove = isCanMove;
        if (canMove)
        {
            AudioCtrl.Instance.PlaySfx(AudioType.SHOOT);

            // Keeps the target between rightBorder + 0.02 and leftBorder - 0.02; the code treats
            // leftBorder as the larger x bound.
            if (tPosX > UtilsCtrl.Instance.screenEdge.leftBorder - 0.02f)
            {
                tPosX = UtilsCtrl.Instance.screenEdge.leftBorder - 0.02f;
            }
            else if (tPosX < UtilsCtrl.Instance.screenEdge.rightBorder + 0.02f)
            {
                tPosX = UtilsCtrl.Instance.screenEdge.rightBorder + 0.02f;
            }

            targetPosX = tPosX;
        }
        else
        {
            // Stopping leaves targetPosX unchanged; Update then only hides the beams.
            AudioCtrl.Instance.StopSfx(AudioType.SHOOT);
        }
    }

    public void SetSpeedScale(float scale)
    {
        // Scales compound: two calls with 2 make speed four times the config value until
        // ResetSpeedScale.
        speed *= scale;
    }
    
    public void ResetSpeedScale()
    {
        speed = float.Parse(DataCtrl.Instance.commonData.emitterMoveSpeed, CultureInfo.InvariantCulture);
    }

    public void SetSafeStatus(bool safe)
    {
        safeStatus = safe;
        if (safeStatus)
        {
            // The shield sits 0.08 above the tank, and Update keeps moving it there while safe.
            ParticlePool.Instance.Shield(GetSelectedTank().transform.position + new Vector3(0, 0.08f, 0));
            safeTime = Time.time;
        }
        else
        {
            ParticlePool.Instance.ReleaseShield();
        }
    }

    public bool GetSafeStatus()
    {
        return safeStatus;
    }

    // Update is called once per frame
    void Update()
    {
        // Moving, firing and the special patterns run only while Move last set canMove true; speed
        // is added per frame, not scaled by frame time.
        if (canMove)
        {
            Vector3 targetPosition = transform.position;
            Vector3 rotWheel2 = Vector3.zero;
            Vector3 rotWheel1 = Vector3.zero;
            // The wheels keep their current x angle, but y and z are forced to 90 and -90 before
            // each turn.
            if (wheel1[DataCtrl.Instance.selectedTank])
            {
                rotWheel1 = wheel1[DataCtrl.Instance.selectedTank].transform.eulerAngles;
                rotWheel1.y = 90f;
                rotWheel1.z = -90f;
            }

            if (wheel2[DataCtrl.Instance.selectedTank] != null)
            {
                rotWheel2 = wheel2[DataCtrl.Instance.selectedTank].transform.eulerAngles;
                rotWheel2.y = 90f;
                rotWheel2.z = -90f;
            }

            if (transform.position.x < targetPosX)
            {
                targetPosition.x += speed;
                // Clamping stops the last step from overshooting, so x lands exactly on targetPosX
                // and neither branch runs on the next frame.
                if (targetPosition.x > targetPosX)
                {
                    targetPosition.x = targetPosX;
                }
                transform.position = targetPosition;
                if (wheel1[DataCtrl.Instance.selectedTank])
                {
                    // C# remainder keeps the dividend's sign, so % -90 acts like % 90 here: an
                    // angle of 88 becomes 93 and then 3.
                    rotWheel1.x = (rotWheel1.x + 5) % -90;
                    wheel1[DataCtrl.Instance.selectedTank].transform.eulerAngles = rotWheel1;
                }

                if (wheel2[DataCtrl.Instance.selectedTank] != null)
                {
                    rotWheel2.x = (rotWheel2.x + 5) % -90;
                    wheel2[DataCtrl.Instance.selectedTank].transform.eulerAngles = rotWheel2;
                }
            }
            else if (transform.position.x > targetPosX)
            {
                targetPosition.x -= speed;
                if (targetPosition.x < targetPosX)
                {
                    targetPosition.x = targetPosX;
                }
                transform.position = targetPosition;
                if (wheel1[DataCtrl.Instance.selectedTank])
                {
                    // Backward roll; a negative result such as 2 - 5 = -3 stays negative.
                    rotWheel1.x = (rotWheel1.x - 5) % -90;
                    wheel1[DataCtrl.Instance.selectedTank].transform.eulerAngles = rotWheel1;
                }

                if (wheel2[DataCtrl.Instance.selectedTank] != null)
                {
                    rotWheel2.x = (rotWheel2.x - 5) % -90;
                    wheel2[DataCtrl.Instance.selectedTank].transform.eulerAngles = rotWheel2;
                }
            }

            // nextEmit starts at zero, so the first interval fires at once; this needs SetBullets
            // to have built emits and bulletOffsetX.
            if (Time.time > nextEmit)
            {
                nextEmit = Time.time + fsTime;
                var index = bulletIndex % emits.Length;
                for (int i = 0; i < emits[index]; i++)
                {
                    // Pool type 0 is the normal bullet; when the pool returns null, that bullet is
                    // skipped for this interval.
                    var tBullet = BulletsPool.Instance.GetPooledObject(0);
                    if (tBullet != null)
                    {
                        float tDis = 1f;
                        // With fsMax 20 and initFireSpeed 5, fire speed 5 gives 1 + 15/15 = 2 and
                        // fire speed 20 gives 1; above fsMax the value stays 1. It is passed as
                        // Bullet.Init's third argument.
                        if (fireSpeed <= DataCtrl.Instance.commonData.fsMax)
                        {
                            tDis = 1f + (DataCtrl.Instance.commonData.fsMax - fireSpeed) * 1f /
                                (DataCtrl.Instance.commonData.fsMax - DataCtrl.Instance.commonData.initFireSpeed) * 1f;
                        }
                        tBullet.GetComponent<Bullet>().Init(bulletPosObj[DataCtrl.Instance.selectedTank].transform.position.x + bulletOffsetX[index][i], bulletPosObj[DataCtrl.Instance.selectedTank].transform.position, tDis);
                        tBullet.SetActive(true);
                    }
                }

                // Advancing the index cycles through the slots, so with [2,2,2,1] four intervals
                // fire 7 bullets.
                bulletIndex += 1;
            }

            // Tanks 10, 11 and 12 add bombs from pool type 1, launched from the last two
            // bulletPosObj entries with offsets of opposite sign.
            if (DataCtrl.Instance.selectedTank >= 10)
            {
                if (DataCtrl.Instance.selectedTank == 10)
                {
                    if (Time.time > nextEmitBomb)
                    {
                        // Tank 10 fires a fixed pair every parm3 seconds.
                        nextEmitBomb = Time.time + DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm3;
                        var bomb1 = BulletsPool.Instance.GetPooledObject(1);
                        if (bomb1 != null)
                        {
                            bomb1.GetComponent<Bullet>().Init(bulletPosObj[bulletPosObj.Length - 2].transform.position.x + 0.05f, bulletPosObj[bulletPosObj.Length - 2].transform.position, 1f);
                            bomb1.SetActive(true);
                        }
                        var bomb2 = BulletsPool.Instance.GetPooledObject(1);
                        if (bomb2 != null)
                        {
                            bomb2.GetComponent<Bullet>().Init(bulletPosObj[bulletPosObj.Length - 1].transform.position.x - 0.05f, bulletPosObj[bulletPosObj.Length - 1].transform.position, 1f);
                            bomb2.SetActive(true);
                        }
                    }
                }
                else if (DataCtrl.Instance.selectedTank == 11)
                {
                    // Tank 11 fires bursts: a pair every parm3 seconds, each pair 0.02 wider than
                    // the last, then a wait of parm4 seconds after parm5 pairs. With parm5 = 3 the
                    // offsets are 0, 0.02 and 0.04.
                    if (Time.time > nextEmitBombs && Time.time > nextEmitBomb)
                    {
                        nextEmitBomb = Time.time + DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm3;
                        var bomb1 = BulletsPool.Instance.GetPooledObject(1);
                        if (bomb1 != null)
                        {
                            bomb1.GetComponent<Bullet>().Init(bulletPosObj[bulletPosObj.Length - 2].transform.position.x + 0.02f * emitBombs, bulletPosObj[bulletPosObj.Length - 2].transform.position, 1f);
                            bomb1.SetActive(true);
                        }
                        var bomb2 = BulletsPool.Instance.GetPooledObject(1);
                        if (bomb2 != null)
                        {
                            bomb2.GetComponent<Bullet>().Init(bulletPosObj[bulletPosObj.Length - 1].transform.position.x - 0.02f * emitBombs, bulletPosObj[bulletPosObj.Length - 1].transform.position, 1f);
                            bomb2.SetActive(true);
                        }

                        emitBombs += 1;
                        if (emitBombs >= DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm5)
                        {
                            emitBombs = 0;
                            nextEmitBombs = Time.time + DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm4;
                        }
                    }
                }
                else if (DataCtrl.Instance.selectedTank == 12)
                {
                    // Tank 12 alternates: phase 0 fires parm5 pairs spreading by 0.004 each, then
                    // phase 1 sweeps the two beams for parm8 seconds.
                    if (emitType == 0)
                    {
                        if (Time.time > nextEmitBomb)
                        {
                            nextEmitBomb = Time.time + DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm3;
                            var bomb1 = BulletsPool.Instance.GetPooledObject(1);
                            if (bomb1 != null)
                            {
                                bomb1.GetComponent<Bullet>().Init(bulletPosObj[bulletPosObj.Length - 2].transform.position.x + 0.004f * emitBombs, bulletPosObj[bulletPosObj.Length - 2].transform.position, 1f);
                                bomb1.SetActive(true);
                            }
                            var bomb2 = BulletsPool.Instance.GetPooledObject(1);
                            if (bomb2 != null)
                            {
                                bomb2.GetComponent<Bullet>().Init(bulletPosObj[bulletPosObj.Length - 1].transform.position.x - 0.004f * emitBombs, bulletPosObj[bulletPosObj.Length - 1].transform.position, 1f);
                                bomb2.SetActive(true);
                            }

                            emitBombs += 1;
                            if (emitBombs >= DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm5)
                            {
                                emitBombs = 0;
                                emitType = 1;
                                // nextEmitBomb is reused here as the end time of the beam phase.
                                nextEmitBomb = Time.time + DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm8;
                            }
                        }
                    }
                    else
                    {
                        if (!lightBullet[0].activeInHierarchy)
                        {
                            lightBullet[0].SetActive(true);
                        }

                        if (!lightBullet[1].activeInHierarchy)
                        {
                            lightBullet[1].SetActive(true);
                        }
                        
                        Vector3 rot0 = lightBullet[0].transform.parent.transform.eulerAngles;
                        rot0.y = 90f;
                        rot0.z = 90f;
                        // Each frame the beam parent turns by parm7 times its direction; at x of
                        // 270 or below, or 315 or above, the direction flips, so the sweep swings
                        // within that band.
                        rot0.x += DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm7 * lightBulletRate0;
                        if (rot0.x <= 270f || rot0.x >= 315f)
                        {
                            lightBulletRate0 *= -1;
                        }
                        
                        lightBullet[0].transform.parent.transform.eulerAngles = rot0;
                        
                        Vector3 rot1 = lightBullet[1].transform.parent.transform.eulerAngles;
                        rot1.y = -90f;
                        rot1.z = 90f;
                        // Beam 1 turns the opposite way, with its own direction flag.
                        rot1.x -= DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm7 * lightBulletRate1;
                        if (rot1.x <= 270f || rot1.x >= 315f)
                        {
                            lightBulletRate1 *= -1;
                        }
                        lightBullet[1].transform.parent.transform.eulerAngles = rot1;
                        
                        // When the beam phase ends, both parents return to x = -90 and the beams
                        // hide before bombs resume.
                        if (Time.time > nextEmitBomb)
                        {
                            emitType = 0;
                            lightBullet[0].transform.parent.transform.eulerAngles = new Vector3(-90f, 0, 0);
                            lightBullet[1].transform.parent.transform.eulerAngles = new Vector3(-90f, 0, 0);
                            lightBullet[0].SetActive(false);
                            lightBullet[1].SetActive(false);
                        }
                    }
                }
            }
        }
        else
        {
            // When stopped, the beams hide; emitType and emitBombs are kept, so tank 12 keeps its
            // phase state for the next Move(true).
            if (lightBullet[0] && lightBullet[0].activeInHierarchy)
            {
                lightBullet[0].SetActive(false);
            }
            if (lightBullet[1] && lightBullet[1].activeInHierarchy)
            {
                lightBullet[1].SetActive(false);
            }
        }

        // Runs whether or not the tank moves: the shield follows the tank, and
        // SetSafeStatus(false) ends it 3 seconds after it began.
        if (safeStatus)
        {
            ParticlePool.Instance.Shield(GetSelectedTank().transform.position + new Vector3(0, 0.08f, 0));
            if (Time.time - safeTime >= 3)
            {
                SetSafeStatus(false);
            }
        }
    }
}
