/*
 * Hands out short-lived particle effects from per-type pools of reusable objects and switches a
 * set of single effect objects on and off. Types 0 to 4 are boom, hit, coins, smoke and fire, and
 * the same index selects the prefab in particleObjects and the list in pooledObjects, so both must
 * keep that order. Start fills every pool before GetPooledObject is used, and clear deactivates
 * active pooled objects and hides the single effects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ParticlePool : MonoBehaviour
{
    // Particle objects
    public GameObject particleBoomObj;
    public GameObject particleHitObj;
    public GameObject particleCoins;
    public GameObject particleSmoke;
    public GameObject particleFire;
    public GameObject particleShield;
    public GameObject particleBoom;
    public GameObject particleIce;
    public GameObject particleDouble;
    public GameObject particleMad;
    public GameObject particleObtain;
    public GameObject particleScale;
    public GameObject particleSatellite;
    public GameObject particleSlow;

    /// <summary>
    /// Set through SetCoinsExtra and read only by GetScale, where it enlarges coin effects by 0.1
    /// on each axis.
    /// </summary>
    private bool isCoinExtra;

    // Object pool
    private bool lockPoolSize;
    /// <summary>
    /// Copies made per type in Start; a pool can grow past this in GetPooledObject.
    /// </summary>
    private int pooledAmount = 5;

    /// <summary>
    /// Start point of the next search; one cursor serves all five types and is wrapped by the size
    /// of whichever list is searched.
    /// </summary>
    private int currentIndex;

    /// <summary>
    /// Built in Start, so a pool that has to grow before Start runs finds this list null.
    /// </summary>
    private List<GameObject> particleObjects;
    /// <summary>
    /// One list per type index 0 to 4; any other index throws.
    /// </summary>
    private List<GameObject>[] pooledObjects = new List<GameObject>[] {new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>()};

    // Singleton
    private static ParticlePool particlePoolInstance;

    /// <summary>
    /// Assigned in Awake, so code reading it before this component wakes gets null.
    /// </summary>
    public static ParticlePool Instance
    {
        get
        {
            return particlePoolInstance;
        }
    }

    void Awake()
    {
        particlePoolInstance = this;
    }

    void Start()
    {
        particleObjects = new List<GameObject>();
        particleObjects.Add(particleBoomObj);
        particleObjects.Add(particleHitObj);
        particleObjects.Add(particleCoins);
        particleObjects.Add(particleSmoke);
        particleObjects.Add(particleFire);

        // Each pass adds one object of every type, parented here and inactive, so it counts as
        // free.
        for (int i = 0; i < pooledAmount; i++)
        {            
            GameObject boom = Instantiate(particleBoomObj);
            boom.transform.SetParent(transform);
            boom.SetActive(false);
            pooledObjects[0].Add(boom);

            GameObject hit = Instantiate(particleHitObj);
            hit.transform.SetParent(transform);
            hit.SetActive(false);
            pooledObjects[1].Add(hit);

            GameObject coins = Instantiate(particleCoins);
            coins.transform.SetParent(transform);
            coins.SetActive(false);
            pooledObjects[2].Add(coins);

            GameObject smoke = Instantiate(particleSmoke);
            smoke.transform.SetParent(transform);
            smoke.SetActive(false);
            pooledObjects[3].Add(smoke);

            GameObject fire = Instantiate(particleFire);
            fire.transform.SetParent(transform);
            fire.SetActive(false);
            pooledObjects[4].Add(fire);
        }

        // Places the obtain effect just past the right screen edge, keeping its current height and
        // depth.
        particleObtain.transform.position = new Vector3(UtilsCtrl.Instance.screenEdge.rightBorder + 0.17f, particleObtain.transform.position.y, particleObtain.transform.position.z);
    }

    /// <summary>
    /// Searches the type's list as a ring from currentIndex and returns the first inactive object,
    /// moved to pos and with its child named "Particle System" scaled by GetScale; the object is
    /// returned still inactive. With five objects, currentIndex 3 and object 3 active, object 4 is
    /// returned and currentIndex becomes 0.
    /// </summary>
    public GameObject GetPooledObject(Vector3 pos, int particleType, int enemySize)
    {
        for (int i = 0; i < pooledObjects[particleType].Count; i++)
        {
            int index = (currentIndex + i) % pooledObjects[particleType].Count;
            if (!pooledObjects[particleType][index].activeInHierarchy)
            {
                currentIndex = (index + 1) % pooledObjects[particleType].Count;
                pooledObjects[particleType][index].transform.position = pos;
                pooledObjects[particleType][index].transform.Find("Particle System").transform.localScale = GetScale(particleType, enemySize);
                return pooledObjects[particleType][index];
            }
        }

        // Reached only when every object of this type is active; the new instance is appended so
        // later calls can reuse it, and it keeps its prefab's active state.
        if (!lockPoolSize)
        {
            GameObject obj = Instantiate(particleObjects[particleType]);
            obj.transform.SetParent(transform);
            obj.transform.position = pos;
            obj.transform.Find("Particle System").transform.localScale = GetScale(particleType, enemySize);
            pooledObjects[particleType].Add(obj);
            return obj;
        }
        else
            return null;
    }

    /// <summary>
    /// Deactivates objects still active in all five lists, then hides the seven single effects; the
    /// boom and obtain effects are not touched.
    /// </summary>
    public void clear()
    {
        for (int i = 0; i < pooledObjects.Length; i++)
        {
            for (int j = 0; j < pooledObjects[i].Count; j++)
            {
                if (pooledObjects[i][j].activeInHierarchy)
                    pooledObjects[i][j].SetActive(false);
            }
        }

        ReleaseIce();
        ReleaseMad();
        ReleaseDouble();
        ReleaseShield();
        ReleaseScale();
        ReleaseSatellite();
        ReleaseSlow();
    }
    #region Normal particle

    /// <summary>
    /// Boom, hit and smoke grow linearly with enemySize: size 2 gives 0.3, 0.14 and 1.0 on each
    /// axis. Coins ignore size except -1, which picks the larger pair, and isCoinExtra adds 0.1 in
    /// both cases. Fire and any other type get 1.
    /// </summary>
    private Vector3 GetScale(int particleType, int enemySize)
    {
        if (particleType == 0)
            return new Vector3(0.1f, 0.1f, 0.1f) + new Vector3(0.1f, 0.1f, 0.1f) * enemySize;
        else if (particleType == 1)
            return new Vector3(0.1f, 0.1f, 0.1f) + new Vector3(0.02f, 0.02f, 0.02f) * enemySize;
        else if (particleType == 2)
            if (enemySize == -1)
            {
                if (isCoinExtra)
                    return new Vector3(0.3f, 0.3f, 0.3f);
                else 
                    return new Vector3(0.2f, 0.2f, 0.2f);
            }
            else
            {
                if (isCoinExtra)
                    return new Vector3(0.2f, 0.2f, 0.2f);
                else 
                    return new Vector3(0.1f, 0.1f, 0.1f);
            }
        else if (particleType == 3)
            return new Vector3(0.6f, 0.6f, 0.6f) + new Vector3(0.2f, 0.2f, 0.2f) * enemySize;
        else if (particleType == 4)
            return Vector3.one;
        else 
            return Vector3.one;
    }
    #endregion
    #region Coins put animation settings
    
    /// <summary>
    /// The large explosion sound plays only when the effect is not already showing, so calls while
    /// it runs stay silent.
    /// </summary>
    public void Boom()
    {
        if (!particleBoom.activeInHierarchy)
        {
            AudioCtrl.Instance.PlaySfx(AudioType.BOOMXL);
            particleBoom.SetActive(true);
        }
    }

    /// <summary>
    /// Ice, Double and Mad only switch their effect on; each stays visible until its Release method
    /// or clear hides it.
    /// </summary>
    public void Ice()
    {
        if (!particleIce.activeInHierarchy)
        {
            particleIce.SetActive(true);
        }
    }

    public void ReleaseIce()
    {
        particleIce.SetActive(false);
    }

    public void Double()
    {
        if (!particleDouble.activeInHierarchy)
        {
            particleDouble.SetActive(true);
        }
    }

    public void ReleaseDouble()
    {
        particleDouble.SetActive(false);
    }

    public void Mad()
    {
        if (!particleMad.activeInHierarchy)
        {
            particleMad.SetActive(true);
        }
    }

    public void ReleaseMad()
    {
        particleMad.SetActive(false);
    }

    /// <summary>
    /// Unlike Scale, Satellite and Slow, the position is set on every call, even while the effect
    /// is showing, so repeated calls move it.
    /// </summary>
    public void Shield(Vector3 pos)
    {
        if (!particleShield.activeInHierarchy)
        {
            particleShield.SetActive(true);
        }
        particleShield.transform.position = pos;
    }

    public void ReleaseShield()
    {
        particleShield.SetActive(false);
    }

    /// <summary>
    /// Only coin effects scaled after this call change; objects already placed keep their scale.
    /// </summary>
    public void SetCoinsExtra(bool extra)
    {
        isCoinExtra = extra;
    }
    #endregion

    #region Toggle animation control settings

    /// <summary>
    /// Only shows the effect; its position comes from Start, and clear does not hide it.
    /// </summary>
    public void Obtain()
    {
        if (!particleObtain.activeInHierarchy)
        {
            particleObtain.SetActive(true);
        }
    }

    /// <summary>
    /// The position is applied only when the effect turns on; calls while it is showing change
    /// nothing.
    /// </summary>
    public void Scale(Vector3 pos)
    {
        if (!particleScale.activeInHierarchy)
        {
            particleScale.transform.position = pos;
            particleScale.SetActive(true);
        }
    }

    public void ReleaseScale()
    {
        particleScale.SetActive(false);
    }

    public void Satellite(Vector3 pos)
    {
        if (!particleSatellite.activeInHierarchy)
        {
            particleSatellite.transform.position = pos;
            particleSatellite.SetActive(true);
        }
    }

    public void ReleaseSatellite()
    {
        particleSatellite.SetActive(false);
    }

    public void Slow(Vector3 pos)
    {
        if (!particleSlow.activeInHierarchy)
        {
            particleSlow.transform.position = pos;
            particleSlow.SetActive(true);
        }
    }

    public void ReleaseSlow()
    {
        particleSlow.SetActive(false);
    }
    #endregion
}
