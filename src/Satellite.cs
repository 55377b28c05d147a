/*
 * A satellite with its own life, shown as a rounded-up number on a TextMesh, that passes every hit
 * on to the boss. Init must supply the boss id and life before the first hit, and Start records
 * the spawn time. After bossConfigs[bossId].param1 seconds it begins bobbing up and down, and
 * param2 seconds later it explodes and destroys itself.
 */
using UnityEngine;

using DG.Tweening;

/// <summary>
/// 卫星
/// </summary>
public class Satellite : MonoBehaviour {
    public GameObject numObj;
    Vector3 currScale;
    int bossId;
    float life;
    float moveTime;
    bool isMoving;

    float moveSpeed;
    int moveDirection;  //0, 1 > <

    public void Init(int id, float num) {
        bossId = id;
        life = num;

        SetNum();
    }

    // Use this for initialization
    void Start() {
        currScale = transform.localScale;

        isMoving = false;
        moveDirection = 0;
        // Speed is per frame and is not scaled by Time.deltaTime.
        moveSpeed = 0.05f;
        moveTime = Time.time;
    }

    void SetNum() {
        // Rounded up so that a sliver of life, e.g. 0.2, still shows 1.
        int bNum = Mathf.CeilToInt(life);
        string temp = UtilsCtrl.Instance.FormatNum(bNum);
        numObj.GetComponent<TextMesh>().text = (temp);
    }

    public void EnemyBossHurt(float hurt, Vector3 otherPos) {
        AudioCtrl.Instance.PlaySfx(AudioType.IMPACKSTONE);
        float bossHurt = hurt;
        if (GameObject.Find("BossObject").GetComponent<BossCtrl>().IsMad()) {
            hurt *= DataCtrl.Instance.bonusBalls[(int)BuffType.MAD].param1;
        }

        float temp = hurt;
        if (GameObject.Find("BossObject").GetComponent<BossCtrl>().IsDouble()) {
            temp *= 2;
        }

        // BossHurt adds its own score as well, so each hit scores in both places.
        GameObject.Find("Canvas").GetComponent<UICtrl>().AddScore(temp);

        life -= hurt;
        if (life <= 0) {
            life = 0;
        }
        SetNum();

        // Every hit on a satellite also damages the boss by the same amount; BossHurt applies the
        // mad factor itself, so it takes the hurt from before it.
        GameObject.Find("BossObject").GetComponent<BossCtrl>().BossHurt(bossHurt);

        //　震动
        if (!DOTween.IsTweening(transform)) {
            // A pulse starts only when no tween is running, and the scale is reset first so each
            // pulse grows from the scale saved in Start.
            transform.localScale = currScale;
            Sequence showSequence = DOTween.Sequence();
            showSequence.Append(transform.DOScale(currScale * 1.1f, 0.02f));
            showSequence.Append(transform.DOScale(currScale, 0.02f));
            showSequence.Play();
        }

        //　产生碰撞火花
        var particle = ParticlePool.Instance.GetPooledObject(otherPos, 1, 2);
        var tempAngle = particle.transform.eulerAngles;
        // The spark is rotated about z by UtilsCtrl's angle between the satellite and the hit
        // point.
        tempAngle.z = UtilsCtrl.Instance.GetAngle(transform.position, otherPos);
        particle.transform.eulerAngles = tempAngle;
        particle.SetActive(true);

        if (life <= 0) {
            var particle1 = ParticlePool.Instance.GetPooledObject(transform.position, 0, 2);
            particle1.SetActive(true);
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update() {
        if (!isMoving) {
            // Timed from Start, not from Init.
            if (Time.time - moveTime >= DataCtrl.Instance.bossConfigs[bossId].param1) {
                isMoving = true;
                moveTime = Time.time;
            }
        }

        if (isMoving) {
            // moveTime is reset when moving starts, so param2 times the moving phase alone.
            if (Time.time - moveTime >= DataCtrl.Instance.bossConfigs[bossId].param2) {
                var particle = ParticlePool.Instance.GetPooledObject(transform.position, 0, 2);
                particle.SetActive(true);
                Destroy(gameObject);
            }
        }

        if (isMoving) {
            var p = transform.position;
            // Moves 0.05 down until y reaches -0.4, then back up until 0.5, the height it spawns
            // at.
            if (moveDirection == 0) {
                p.y -= moveSpeed;
                transform.position = p;
                if (p.y <= -0.4f) {
                    moveDirection = 1;
                }
            } else {
                p.y += moveSpeed;
                transform.position = p;
                if (p.y >= 0.5f) {
                    moveDirection = 0;
                }
            }
        }
    }
}
