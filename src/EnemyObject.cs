/*
 * A pooled holder for several enemy variants, of which one is chosen per spawn. Init picks the
 * child: the bounce variant is specialObj[4], ordinary balls are indexed by the current scene id,
 * and boss balls use specialObj[enemyId]. It then hands the data to that child's Enemy. Later
 * calls are forwarded to that same child. Remove resets its physics so reuse starts still.
 */
using UnityEngine;

public class EnemyObject : MonoBehaviour
{
    public GameObject[] enemyObj;
    public GameObject[] specialObj;
    public GameObject numObj;
    private GameObject obj;

    public void Init(EnemyData enemyData)
    {
        if (!enemyData.isBossEnemy)
        {
            if (enemyData.isBounce)
            {
                if (specialObj[4])
                {
                    obj = specialObj[4];
                }
            }
            else if (enemyObj[DataCtrl.Instance.currLevelSceneId])
            {
                obj = enemyObj[DataCtrl.Instance.currLevelSceneId];
            }
        }
        else if (specialObj[enemyData.enemyId])
        {
            obj = specialObj[enemyData.enemyId];
            if (enemyData.enemyId < 4)
            {
                // Forcing boss ids below 4 to small means they die at their first zero without
                // splitting. They then reach the boss effect switch in Enemy.EnemyHurt.
                enemyData.size = (int)EnemySize.SMALL;
            }
        }
        // If the chosen slot is empty, obj keeps its previous value.
        obj.SetActive(true);
        obj.transform.position = enemyData.initPos;
        obj.GetComponent<Enemy>().Init(enemyData);
    }

    private void HideEnemy()
    {
        for (int i = 0; i < specialObj.Length; i++)
        {
            if (specialObj[i])
            {
                specialObj[i].SetActive(false);
            }
        }

        for (int i = 0; i < enemyObj.Length; i++)
        {
            if (enemyObj[i])
            {
                enemyObj[i].SetActive(false);
            }
        }
    }

    public void HideEnemyNum()
    {
        numObj.SetActive(false);
    }

    public void Remove()
    {
        HideEnemy();
        // Velocities and gravity are cleared so the next Init begins motionless, with gravity
        // decided again from moveDis.
        obj.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        obj.GetComponent<Rigidbody>().velocity = Vector3.zero;
        obj.GetComponent<Rigidbody>().useGravity = false;
        obj.SetActive(false);
        gameObject.SetActive(false);
    }

    public void BoomRemove()
    {
        obj.GetComponent<Enemy>().CheckBoomRemove();
    }

    public void Ice()
    {
        obj.GetComponent<Enemy>().Ice();
    }

    public void ReleaseIce()
    {
        obj.GetComponent<Enemy>().ReleaseIce();
    }
}
