/*
 * A pooled projectile that climbs by a fixed step every frame while sliding sideways toward a
 * target x. It switches itself off once it rises past a height taken from the screen edge, or,
 * unless it is on layer 22, as soon as it touches any trigger. Init must run before each reuse.
 * Both deactivation paths put the scale back, so the next Init records the unscaled size.
 */
using System.Globalization;
using UnityEngine;
using DG.Tweening;

public class Bullet : MonoBehaviour
{
    private float speed;
    private float speedX;
    private float moveXtime = 3f;
    private float targetPosX;
    private float nextLightHurt;
    private Vector3 orignScale;

    // Use this for initialization
    void Start()
    {
        // Start runs only once per object lifetime, so the speed is read once and kept across
        // pooled reuses.
        speed = float.Parse(DataCtrl.Instance.commonData.bulletSpeed, CultureInfo.InvariantCulture);
    }

    public void Init(float tPosX, Vector3 initPos, float scale)
    {
        // Init stores the current scale before multiplying it. This is correct only because every
        // deactivation restores orignScale first.
        orignScale = transform.localScale;
        transform.localScale *= scale;
        transform.position = initPos;
        targetPosX = tPosX;
        // Step size per frame, not per second: the x gap is closed in about three frames. For
        // example, going from x 0 to 1.5 gives 0.5 per frame.
        speedX = Mathf.Abs((tPosX - initPos.x) / moveXtime);
    }

    // Update is called once per frame
    void Update()
    {
        // A layer 22 bullet never moves and never leaves by height. It ends only through outside
        // code.
        if (gameObject.layer == 22)
        {
            return;
        }
        Vector3 pos = transform.position;
        pos.y += speed;
        transform.position = pos;
        if (transform.position.x < targetPosX)
        {
            pos.x += speedX;
            // Clamping stops the step from overshooting the target and then swinging back and
            // forth around it.
            if (pos.x > targetPosX)
            {
                pos.x = targetPosX;
            }
            transform.position = pos;
        }
        else if (transform.position.x > targetPosX)
        {
            pos.x -= speedX;
            if(pos.x < targetPosX)
            {
                pos.x = targetPosX;
            }
            transform.position = pos;
        }
        if (pos.y >= UtilsCtrl.Instance.screenEdge.height / 1.8f)
        {
            transform.localScale = orignScale;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Raises the trigger enter event.
    /// </summary>
    /// <param name="other">Other.</param>
    void OnTriggerEnter(Collider other)
    {
        float attackPower = DataCtrl.Instance.firePowers[DataCtrl.Instance.firePowerLv].power;
        if (gameObject.layer == 21)
        {
            attackPower = DataCtrl.Instance.GetDps() * DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm2;
        }
        else if (gameObject.layer == 22)
        {
            if (Time.time >= nextLightHurt)
            {
                nextLightHurt = Time.time + 0.1f;
                attackPower = DataCtrl.Instance.GetDps() * DataCtrl.Instance.carLists[DataCtrl.Instance.selectedTank].parm6;
            }
        }
        if (other.tag == "Enemy")
        {
            other.gameObject.GetComponent<Enemy>().EnemyHurt(attackPower, transform.position);
        }
        else if (other.tag == "Boss")
        {
            other.gameObject.GetComponent<Boss>().EnemyBossHurt(attackPower, transform.position);
        }
        else if (other.tag == "Satellite")
        {
            other.gameObject.GetComponent<Satellite>().EnemyBossHurt(attackPower, transform.position);
        }
        // Any trigger contact, even one whose tag matches no branch, uses up a normal bullet.
        if (gameObject.layer != 22)
        {
            transform.localScale = orignScale;
            gameObject.SetActive(false);
        }
    }
}
