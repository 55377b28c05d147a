/*
 * Pools coin GameObjects in three lists indexed by size, 0 small, 1 medium and 2 large, built in
 * Start with twenty small, twenty medium and ten large copies. GetPooledObject returns an inactive
 * coin of the requested size or adds a new one when none is free, and clear deactivates all active
 * coins. createCoins in MyGame is the shown caller and passes these same indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinsPool : MonoBehaviour {
    private static CoinsPool coinsPoolInstance;
    
    public GameObject coinLPrefab;
    public GameObject coinMPrefab;
    public GameObject coinSPrefab;
    private bool lockPoolSize = false;
    private int currentIndex = 0;
    private List<GameObject> coinObjects;
    private List<GameObject>[] pooledcoin = new List<GameObject>[] { new List<GameObject>(), new List<GameObject>(), new List<GameObject>()};
    private int pooledAmount = 20;

    public static CoinsPool Instance
    {
        get { return coinsPoolInstance; }
    }

    private void Awake()
    {
        coinsPoolInstance = this;
    }

    void Start () {
        // Maps each size index to its prefab in the same order as pooledcoin, so GetPooledObject
        // can grow the right list.
        coinObjects = new List<GameObject>();
        coinObjects.Add(coinSPrefab);
        coinObjects.Add(coinMPrefab);
        coinObjects.Add(coinLPrefab);

        for (int i = 0; i < pooledAmount; ++i)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(coinSPrefab);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledcoin[0].Add(obj);

            GameObject obj1 = (GameObject)GameObject.Instantiate(coinMPrefab);
			obj1.transform.SetParent(transform);
            obj1.SetActive(false);
            pooledcoin[1].Add(obj1);

            if(i < 10)
            {
	            GameObject obj2 = (GameObject)GameObject.Instantiate(coinLPrefab);
				obj2.transform.SetParent(transform);
	            obj2.SetActive(false);
	            pooledcoin[2].Add(obj2);
            }
        }
    }

    public GameObject GetPooledObject(int coinSize)
    {
        // coinSize must be 0, 1 or 2; any other value indexes past the array. currentIndex is one
        // shared cursor for all three lists.
        for (int i = 0; i < pooledcoin[coinSize].Count; ++i)
        {
            int index = (currentIndex + i) % pooledcoin[coinSize].Count;
            if (!pooledcoin[coinSize][index].activeInHierarchy)
            {
                currentIndex = (index + 1) % pooledcoin[coinSize].Count;
                return pooledcoin[coinSize][index];
            }
        }
        // Growth instantiates from coinObjects[coinSize]; the new coin is not deactivated before
        // it is returned.
        if (!lockPoolSize)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(coinObjects[coinSize]);
			obj.transform.SetParent(transform);
            pooledcoin[coinSize].Add(obj);
            return obj;
        }

        return null;
    }

    public void clear()
    {
        for (int j = 0; j < 3; ++j)
        {
	        for (int i = 0; i < pooledcoin[j].Count; ++i)
	        {
	            if (pooledcoin[j][i].activeInHierarchy)
	            {
	                pooledcoin[j][i].SetActive(false);
	            }
	        }
	    }
    }
}
