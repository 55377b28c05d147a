/*
 * Keeps reusable prop objects for four kinds, indexed 0 to 3 as ice, bomb, double and life, with
 * the same index picking the prefab in propObjects and the list in pooledProp. Start makes five
 * inactive copies of each under this object; GetPooledObject hands out a free one or grows the
 * pool, and clear deactivates active props in the first three lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropPool : MonoBehaviour
{
    // Property props
    public GameObject propIcePrefab;
    public GameObject propBombPrefab;
    public GameObject propDoublePrefab;
    public GameObject propLifePrefab;

    // Object pool
    private bool lockPoolSize;
    private int pooledAmount = 5;

    /// <summary>
    /// One search cursor shared by all four kinds, wrapped by the size of the list being searched.
    /// </summary>
    private int currentIndex;

    private List<GameObject> propObjects;
    private List<GameObject>[] pooledProp = new List<GameObject>[] {new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>()};

    // Singleton
    private static PropPool propsPoolInstance;

    /// <summary>
    /// Assigned in Awake; code reading it earlier gets null.
    /// </summary>
    public static PropPool Instance
    {
        get
        {
            return propsPoolInstance;
        }
    }

    void Awake()
    {
        propsPoolInstance = this;
    }

	void Start () 
    {
        propObjects = new List<GameObject>();
        propObjects.Add(propIcePrefab);
        propObjects.Add(propBombPrefab);
        propObjects.Add(propDoublePrefab);
        propObjects.Add(propLifePrefab);

        for (int i = 0; i < pooledAmount; i++) 
        {
            GameObject iceObj = Instantiate(propIcePrefab);
            iceObj.transform.SetParent(transform);
            iceObj.SetActive(false);
            pooledProp[0].Add(iceObj);

            GameObject bombdObj = Instantiate(propBombPrefab);
            bombdObj.transform.SetParent(transform);
            bombdObj.SetActive(false);
            pooledProp[1].Add(bombdObj);

            GameObject doubleObj = Instantiate(propDoublePrefab);
            doubleObj.transform.SetParent(transform);
            doubleObj.SetActive(false);
            pooledProp[2].Add(doubleObj);

            GameObject lifeObj = Instantiate(propLifePrefab);
            lifeObj.transform.SetParent(transform);
            lifeObj.SetActive(false);
            pooledProp[3].Add(lifeObj);
        }
	}

    /// <summary>
    /// Ring search from currentIndex: returns the first inactive prop and moves the cursor just
    /// past it, wrapping at the list size. The prop comes back inactive and not positioned, and
    /// propIdx must be 0 to 3.
    /// </summary>
    public GameObject GetPooledObject(int propIdx)
    {
        for (int i = 0; i < pooledProp[propIdx].Count; i++)
        {
            int index = (currentIndex + i) % pooledProp[propIdx].Count;
            if (!pooledProp[propIdx][index].activeInHierarchy)
            {
                currentIndex = (index + 1) % pooledProp[propIdx].Count;
                return pooledProp[propIdx][index];
            }
        }

        // Reached only when every prop of that kind is active; the new instance is appended to the
        // pool and keeps its prefab's active state.
        if (!lockPoolSize)
        {
            GameObject obj = Instantiate(propObjects[propIdx]);
            obj.transform.SetParent(transform);
            pooledProp[propIdx].Add(obj);
            return obj;
        }
        else
            return null;
    }

    public void clear()
    {
        for (int i = 0; i < pooledProp.Length - 1; i++)
        {
            for (int j = 0; j < pooledProp[i].Count; j++)
            {
                if (pooledProp[i][j].activeInHierarchy)
                    pooledProp[i][j].SetActive(false);
            }
        }
    }
}
