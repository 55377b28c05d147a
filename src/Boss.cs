using UnityEngine;

using DG.Tweening;

/// <summary>
/// A boss of the bossList prefabs. Hits go to BossCtrl's shared life. Every cd seconds of the fight
/// it uses its BossConfig skill: param2 seconds long, param1 the scale or slow factor (boss 5's
/// satellites read param1 and param2 as their timings instead).
/// </summary>
public class Boss : MonoBehaviour
{
    int bossId;
    BuffType skill;
    Vector3 originScale;
    Vector3 currScale;
    bool isSkilling;
    float skillTime;
    float skillDuration;
    bool isShield;
    bool isScaled;
    bool isSlowed;
    int moveDirection = 1;

    /// <summary>
    /// Called right after Instantiate, so the scale read here already has BossCtrl's split
    /// shrink.
    /// </summary>
    public void Init(int id, float x)
    {
        bossId = id;
        // skillType 1 to 6 are PROTECT to SLOW, which BuffType numbers 4 to 9.
        skill = (BuffType)(DataCtrl.Instance.bossConfigs[bossId].skillType + 3);
        originScale = transform.localScale;
        currScale = originScale;
        skillTime = Time.time;
        transform.DOMoveX(x, 0.5f);
    }

    public void EnemyBossHurt(float hurt, Vector3 otherPos)
    {
        AudioCtrl.Instance.PlaySfx(AudioType.IMPACKSTONE);

        // Pulses only when none runs, from the current scale, so hits do not compound it.
        if (!DOTween.IsTweening(transform))
        {
            transform.localScale = currScale;
            Sequence showSequence = DOTween.Sequence();
            showSequence.Append(transform.DOScale(currScale * 1.1f, 0.02f));
            showSequence.Append(transform.DOScale(currScale, 0.02f));
            showSequence.Play();
        }

        // The hit spark, turned toward the hit point.
        var particle = ParticlePool.Instance.GetPooledObject(otherPos, 1, 2);
        var tempAngle = particle.transform.eulerAngles;
        tempAngle.z = UtilsCtrl.Instance.GetAngle(transform.position, otherPos);
        particle.transform.eulerAngles = tempAngle;
        particle.SetActive(true);

        // The shield absorbs the hit: it still sounds and sparks, but does no hurt.
        if (!isShield)
        {
            GameObject.Find("BossObject").GetComponent<BossCtrl>().BossHurt(hurt);
        }
    }

    /// <summary>
    /// Each Set with false ends the skill's use, only when its effect is on.
    /// </summary>
    public void SetShield(bool shield)
    {
        if (shield == isShield)
        {
            return;
        }
        isShield = shield;
        if (!shield)
        {
            EndSkill();
        }
    }

    public void SetScaled(bool scaled)
    {
        if (scaled == isScaled)
        {
            return;
        }
        isScaled = scaled;
        // SMALL and BIG both scale by param1, below or above 1. DOKill stops a hit pulse, which
        // would end on the old scale.
        currScale = scaled ? originScale * DataCtrl.Instance.bossConfigs[bossId].param1 : originScale;
        transform.DOKill();
        transform.DOScale(currScale, 0.2f);
        if (scaled)
        {
            ParticlePool.Instance.Scale(transform.position);
        }
        else
        {
            ParticlePool.Instance.ReleaseScale();
            EndSkill();
        }
    }

    public void SetSlowed(bool slowed)
    {
        if (slowed == isSlowed)
        {
            return;
        }
        isSlowed = slowed;
        if (slowed)
        {
            GameObject.Find("Character").GetComponent<Emitter>().SetSpeedScale(DataCtrl.Instance.bossConfigs[bossId].param1);
            ParticlePool.Instance.Slow(transform.position);
        }
        else
        {
            GameObject.Find("Character").GetComponent<Emitter>().ResetSpeedScale();
            ParticlePool.Instance.ReleaseSlow();
            EndSkill();
        }
    }

    void UseSkill()
    {
        isSkilling = true;
        skillTime = Time.time;
        skillDuration = DataCtrl.Instance.bossConfigs[bossId].param2;
        GameObject.Find("Canvas").GetComponent<UICtrl>().CreateBuff(skill);
        SetEffect(true);
        if (skill == BuffType.SATELLITE)
        {
            // The satellites wait param1 seconds and then move param2 seconds, so the use lasts
            // their life.
            skillDuration = DataCtrl.Instance.bossConfigs[bossId].param1 + DataCtrl.Instance.bossConfigs[bossId].param2;
            ParticlePool.Instance.Satellite(transform.position);
            GameObject.Find("BossObject").GetComponent<BossCtrl>().CreateSatellite();
        }
    }

    void EndSkill()
    {
        isSkilling = false;
        // The cd counts again from the end of the use.
        skillTime = Time.time;
        GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(skill, 1);
    }

    void Update()
    {
        if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetStatus() != GameStatus.BOSSING)
        {
            // Outside the fight the cd waits, so the first use comes cd seconds into it.
            if (!isSkilling)
            {
                skillTime = Time.time;
            }
            return;
        }

        if (!isSkilling)
        {
            if (Time.time - skillTime >= DataCtrl.Instance.bossConfigs[bossId].cd)
            {
                UseSkill();
            }
            return;
        }

        GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(skill, (Time.time - skillTime) / skillDuration);
        if (skill == BuffType.MOVE)
        {
            // Goes left and right with its centre a quarter of the width inside the edges, where
            // the split copies sit.
            var p = transform.position;
            p.x += moveDirection * 0.6f * Time.deltaTime;
            if (p.x >= UtilsCtrl.Instance.screenEdge.leftBorder - UtilsCtrl.Instance.screenEdge.width / 4)
            {
                moveDirection = -1;
            }
            else if (p.x <= UtilsCtrl.Instance.screenEdge.rightBorder + UtilsCtrl.Instance.screenEdge.width / 4)
            {
                moveDirection = 1;
            }
            transform.position = p;
        }

        // The Set ending an effect ends the use; MOVE and SATELLITE, with none, end here. The
        // satellites live on by their own timers.
        if (Time.time - skillTime >= skillDuration && !SetEffect(false))
        {
            ParticlePool.Instance.ReleaseSatellite();
            EndSkill();
        }
    }

    /// <summary>
    /// Turns the skill's effect on or off; false for a skill without one (MOVE, SATELLITE).
    /// </summary>
    bool SetEffect(bool on)
    {
        if (skill == BuffType.PROTECT)
        {
            SetShield(on);
        }
        else if (skill == BuffType.SMALL || skill == BuffType.BIG)
        {
            SetScaled(on);
        }
        else if (skill == BuffType.SLOW)
        {
            SetSlowed(on);
        }
        else
        {
            return false;
        }
        return true;
    }
}
