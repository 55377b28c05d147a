/*
 * Times the ice and mad buffs. Ice and Mad set a flag, record Time.time and show a UI buff; each
 * Update reports the elapsed fraction to the UI and, once the elapsed time passes the prop's
 * parm1, clears the flag, releases the effect and reports 1. Calling Ice or Mad while active
 * restarts its timer. IsIce and IsMad expose the flags.
 */
using UnityEngine;

public class PropObject : MonoBehaviour {
    private bool isIce;
    private float iceTimeCount;
    private bool isMad;
    private float madTimeCount;

	void Start () {
    }
	
	void Update () {
        if(isIce)
        {
            // Progress is elapsed over duration; with parm1 5, two seconds in gives 0.4.
            GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(BuffType.ICE, (Time.time - iceTimeCount) / DataCtrl.Instance.endlessProps[(int)PropIds.PROP_ICE].parm1);
            if((Time.time - iceTimeCount) > DataCtrl.Instance.endlessProps[(int)PropIds.PROP_ICE].parm1)
            {
                isIce = false;

                // Ice has to be lifted from each active ball as well as its particles; mad only
                // ends its particles.
                EnemysPool.Instance.releaseIce();
                ParticlePool.Instance.ReleaseIce();
                GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(BuffType.ICE, 1);
            }
        }
        if(isMad)
        {
            GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(BuffType.MAD, (Time.time - madTimeCount) / DataCtrl.Instance.endlessProps[(int)PropIds.PROP_MAD].parm1);
            if((Time.time - madTimeCount) > DataCtrl.Instance.endlessProps[(int)PropIds.PROP_MAD].parm1)
            {
                isMad = false;

                ParticlePool.Instance.ReleaseMad();
                GameObject.Find("Canvas").GetComponent<UICtrl>().UpdateBuff(BuffType.MAD, 1);
            }
        }
    }

    public void Ice()
    {
        isIce = true;
        iceTimeCount = Time.time;
        GameObject.Find("Canvas").GetComponent<UICtrl>().CreateBuff(BuffType.ICE);
    }

    public bool IsIce()
    {
        return isIce;
    }

    public void Mad()
    {
        isMad = true;
        madTimeCount = Time.time;
        GameObject.Find("Canvas").GetComponent<UICtrl>().CreateBuff(BuffType.MAD);
    }

    public bool IsMad()
    {
        return isMad;
    }
}
