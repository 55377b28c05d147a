/*
 * A pickup dropped by createCoins in endless mode. Init places it and sets its Rigidbody velocity,
 * Update hides it once coinsStayTime seconds have passed since Init, and DoProp applies the effect
 * for its propId and then hides it. Ice and mad are timed by the PropObject on the PropPool
 * object; the others act at once.
 */
using System.Globalization;
using UnityEngine;

public class Prop : MonoBehaviour {
	private float time;
	private PropData propData;
    public void Init(PropData pData)
    {
        propData = pData;
    	// Spawn time for the stay-time check, reset on each Init since a pooled prop is reused.
    	time = Time.time;
        this.transform.position = pData.initPos;
        this.GetComponent<Rigidbody>().velocity = pData.hSpeed;
    }

	void Update () {
	    // The stay time is a config string parsed every frame with the invariant culture.
	    if((Time.time - time) > float.Parse(DataCtrl.Instance.commonData.coinsStayTime, CultureInfo.InvariantCulture))
	    {
	        gameObject.SetActive(false);
	    }
	}

    public void DoProp()
    {
        switch(propData.propId)
        {
            // Ice starts the timed buff and freezes every active ball; PropObject lifts it later.
            case (int)PropIds.PROP_ICE:
                GameObject.Find("PropPool").GetComponent<PropObject>().Ice();
                ParticlePool.Instance.Ice();
                EnemysPool.Instance.ice();
            break;
            case (int)PropIds.PROP_BOOM:
                // A bomb clears every live enemy through the pool, with a screen shake, and empties
                // the live counts that would otherwise keep new balls from spawning.
                ShakeCtrl.Instance.Shake(ShakeType.BG, new Vector3(-0.2f, 0.2f, 0.0f), 10);
                ParticlePool.Instance.Boom();
                EnemysPool.Instance.boomClear();
                GameObject.Find("ScriptsMgr").GetComponent<MyGame>().SetEnemyKilled(true);
                GameObject.Find("ScriptsMgr").GetComponent<MyGame>().SetEnemyNumKilled(0, true);
            break;
            case (int)PropIds.PROP_MAD:
                GameObject.Find("PropPool").GetComponent<PropObject>().Mad();
                ParticlePool.Instance.Mad();
            break;
            case (int)PropIds.PROP_ADD_LIFE:
                // Adds parm1 lives, rounded up.
                GameObject.Find("Canvas").GetComponent<UICtrl>().RefreshEndlessLife(Mathf.CeilToInt(DataCtrl.Instance.endlessProps[(int)PropIds.PROP_ADD_LIFE].parm1));
            break;
            default:
            break;
        }
        // Hidden after any id, including unknown ones, so it goes back to the pool.
        gameObject.SetActive(false);
    }
}
