/*
 * Pools enemy ball GameObjects in three lists indexed by size, 0 small, 1 medium and 2 large,
 * holding eight, five and three copies. It is filled in Awake, ahead of the Start methods of scene
 * objects. GetPooledObject works like the other pools: a round-robin search for an inactive ball,
 * else a new instance. The remaining methods walk every active ball across all three lists and
 * call one EnemyObject method on it; only clear also resets MyGame's live counters, so callers of
 * boomClear reset them themselves, as Prop's bomb does.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemysPool : MonoBehaviour
{
    private static EnemysPool enemysPoolInstance;
    
    public GameObject enemyLPrefab;
    public GameObject enemyMPrefab;
    public GameObject enemySPrefab;
    private bool lockPoolSize = false;
    private int currentIndex = 0;

    private List<GameObject> enemyObjects;
    private List<GameObject>[] pooledEnemy = new List<GameObject>[] { new List<GameObject>(), new List<GameObject>(), new List<GameObject>()};
    /// <summary>
    /// Loop bound for Awake; only the small list gets all eight, the medium and large lists stop at
    /// five and three.
    /// </summary>
    private int pooledAmount = 8;

    public static EnemysPool Instance {  get { return enemysPoolInstance; } }

    private void Awake()
    {
        enemysPoolInstance = this;
        // Order must match pooledEnemy: index 0 small, 1 medium, 2 large, the size value MyGame
        // passes in.
        enemyObjects = new List<GameObject>();
        enemyObjects.Add(enemySPrefab);
        enemyObjects.Add(enemyMPrefab);
        enemyObjects.Add(enemyLPrefab);

        for (int i = 0; i < pooledAmount; ++i)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(enemySPrefab);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledEnemy[0].Add(obj);

            if(i < 5)
            {
	            GameObject obj1 = (GameObject)GameObject.Instantiate(enemyMPrefab);
				obj1.transform.SetParent(transform);
	            obj1.SetActive(false);
	            pooledEnemy[1].Add(obj1);
            }

            if(i < 3)
            {
	            GameObject obj2 = (GameObject)GameObject.Instantiate(enemyLPrefab);
				obj2.transform.SetParent(transform);
	            obj2.SetActive(false);
	            pooledEnemy[2].Add(obj2);
            }
        }
    }

    public GameObject GetPooledObject(int enemySize)
    {
        // enemySize outside 0 to 2 indexes past the array; splitting a size 0 ball would pass -1
        // here. currentIndex is shared by all three lists.
        for (int i = 0; i < pooledEnemy[enemySize].Count; ++i)
        {
            int index = (currentIndex + i) % pooledEnemy[enemySize].Count;
            if (!pooledEnemy[enemySize][index].activeInHierarchy)
            {
                currentIndex = (index + 1) % pooledEnemy[enemySize].Count;
                return pooledEnemy[enemySize][index];
            }
        }
        // All balls of this size are active, so one more is instantiated from the matching prefab
        // and kept in the list.
        if (!lockPoolSize)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(enemyObjects[enemySize]);
            obj.transform.SetParent(transform);
            pooledEnemy[enemySize].Add(obj);
            return obj;
        }

        return null;
    }

    public void clear()
    {
        for (int j = 0; j < 3; ++j)
        {
	        for (int i = 0; i < pooledEnemy[j].Count; ++i)
	        {
	            if (pooledEnemy[j][i].activeInHierarchy)
	            {
	            	// Removal is left to each EnemyObject; the counters are reset once below
	            	// rather than per ball.
	            	pooledEnemy[j][i].GetComponent<EnemyObject>().Remove();
	            }
	        }
	    }
        // SetEnemyKilled(true) zeroes the live count whatever the size, and SetEnemyNumKilled(0,
        // true) zeroes the num total, so MyGame's spawn limits open up again.
        GameObject.Find("ScriptsMgr").GetComponent<MyGame>().SetEnemyKilled(true, (int)BallSize.LARGE);
        GameObject.Find("ScriptsMgr").GetComponent<MyGame>().SetEnemyNumKilled(0, true);
    }

    public void hideNum()
    {
        for (int j = 0; j < 3; ++j)
        {
            for (int i = 0; i < pooledEnemy[j].Count; ++i)
            {
                if (pooledEnemy[j][i].activeInHierarchy)
                {
                    pooledEnemy[j][i].GetComponent<EnemyObject>().HideEnemyNum();
                }
            }
        }
    }

    public void boomClear()
    {
        for (int j = 0; j < 3; ++j)
        {
            for (int i = 0; i < pooledEnemy[j].Count; ++i)
            {
                if (pooledEnemy[j][i].activeInHierarchy)
                {
                     // BoomRemove per ball; unlike clear, nothing here touches MyGame's counters.
                     pooledEnemy[j][i].GetComponent<EnemyObject>().BoomRemove();
                }
            }
        }
    }

    public void ice()
    {
        for (int j = 0; j < 3; ++j)
        {
            for (int i = 0; i < pooledEnemy[j].Count; ++i)
            {
                if (pooledEnemy[j][i].activeInHierarchy)
                {
                     pooledEnemy[j][i].GetComponent<EnemyObject>().Ice();
                }
            }
        }
    }

    public void releaseIce()
    {
        for (int j = 0; j < 3; ++j)
        {
            for (int i = 0; i < pooledEnemy[j].Count; ++i)
            {
                if (pooledEnemy[j][i].activeInHierarchy)
                {
                     pooledEnemy[j][i].GetComponent<EnemyObject>().ReleaseIce();
                }
            }
        }
    }
}
