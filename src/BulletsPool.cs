/*
 * Pools bullet GameObjects under this object so shots reuse deactivated instances instead of
 * creating new ones. Two lists are kept: a bomb list filled in Start with ten copies of the last
 * bulletObj prefab, and a normal list filled by InitBulletPool with fifty copies of the prefab at
 * the selected tank index. GetPooledObject picks a list by type, hands back an inactive entry, or
 * grows the list when all are in use; clear deactivates every active entry. The normal list exists
 * only after InitBulletPool, so GetPooledObject(0) and clear expect that call first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletsPool : MonoBehaviour {
    /// <summary>
    /// Set in Awake; Instance returns whichever BulletsPool woke last.
    /// </summary>
    private static BulletsPool bulletsPoolInstance;
    
    public GameObject[] bulletObj;
    private bool lockPoolSize = false;
    private List<GameObject> pooledObjects;
    private List<GameObject> pooledObjectsBomb;
    private int currentIndex = 0;
    /// <summary>
    /// Initial size of the normal list built by InitBulletPool.
    /// </summary>
    private int pooledAmount = 50;

    public static BulletsPool Instance
    {
        get { return bulletsPoolInstance; }
    }

    private void Awake()
    {
        bulletsPoolInstance = this;
    }

    void Start () {
        pooledObjectsBomb = new List<GameObject>();
        for (int i = 0; i < 10; ++i)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(bulletObj[bulletObj.Length - 1]);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledObjectsBomb.Add(obj);
        }
    }

    public void InitBulletPool()
    {
        pooledObjects = new List<GameObject>();
        for (int i = 0; i < pooledAmount; ++i)
        {
            // selectedTank indexes bulletObj, so normal bullets match the chosen tank while the
            // last prefab stays the bomb.
            GameObject obj = (GameObject)GameObject.Instantiate(bulletObj[DataCtrl.Instance.selectedTank]);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledObjects.Add(obj);
        }
    }

    public GameObject GetPooledObject(int type)
    {
    	if(type == 0)
    	{
	        for (int i = 0; i < pooledObjects.Count; ++i)
	        {
	            // The search starts just after the last handed-out slot and wraps; with 50 entries
	            // and currentIndex 48 it checks 48, 49, 0, 1 and so on, and returning 49 sets
	            // currentIndex to 0.
	            int index = (currentIndex + i) % pooledObjects.Count;
	            if (!pooledObjects[index].activeInHierarchy)
	            {
	                currentIndex = (index + 1) % pooledObjects.Count;
	                return pooledObjects[index];
	            }
	        }
	        // When every entry is active the list grows by one; the new object is not deactivated,
	        // and it is added so later searches can reuse it.
	        if (!lockPoolSize)
	        {
	            GameObject obj = (GameObject)GameObject.Instantiate(bulletObj[DataCtrl.Instance.selectedTank]);
				obj.transform.SetParent(transform);
				pooledObjects.Add(obj);
				return obj;
	        }
    	}
    	else if(type == 1)
    	{
	        for (int i = 0; i < pooledObjectsBomb.Count; ++i)
	        {
	            int index = (currentIndex + i) % pooledObjectsBomb.Count;
	            if (!pooledObjectsBomb[index].activeInHierarchy)
	            {
	                currentIndex = (index + 1) % pooledObjectsBomb.Count;
	                return pooledObjectsBomb[index];
	            }
	        }
	        if (!lockPoolSize)
	        {
	            GameObject obj = (GameObject)GameObject.Instantiate(bulletObj[bulletObj.Length - 1]);
				obj.transform.SetParent(transform);
				pooledObjectsBomb.Add(obj);
				return obj;
	        }
    	}

        // Reached for a type other than 0 or 1, or when lockPoolSize is set and no entry is free.
        return null;
    }

    public void clear()
    {
        for (int i = 0; i < pooledObjects.Count; ++i)
        {
            if (pooledObjects[i].activeInHierarchy)
            {
                pooledObjects[i].SetActive(false);
            }
        }

        for (int i = 0; i < pooledObjectsBomb.Count; ++i)
        {
            if (pooledObjectsBomb[i].activeInHierarchy)
            {
                pooledObjectsBomb[i].SetActive(false);
            }
        }
    }
}
