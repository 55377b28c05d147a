/*
 * Handles trigger contacts for an emitter, which is this object's grandparent, but only while the
 * game status is one of the four active states. An Enemy or Satellite contact vibrates the device
 * and plays a sound, unless the emitter is in its safe state. It then either takes lives in mode 1
 * or ends the run through the over panel. Gold coins are claimed, flown to the top-right corner,
 * and then credited. Props run their effect.
 */
using UnityEngine;
using DG.Tweening;

public class EmitterCollision : MonoBehaviour
{
    private Transform parentEmitter;

    // Use this for initialization
    void Start()
    {
        // Two levels up: the Emitter is the parent of this collider's parent.
        parentEmitter = transform.parent.transform.parent;
    }

    /// <summary>
    /// Raises the trigger enter event.
    /// </summary>
    /// <param name="other">Other.</param>
    void OnTriggerEnter(Collider other)
    {
        GameStatus status = GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetStatus();
        if (status == GameStatus.GAMING || status == GameStatus.BOSSREADY || status == GameStatus.BOSSCOMMING || status == GameStatus.BOSSING)
        {
            if (other.gameObject.tag == "Enemy" || other.gameObject.tag == "Satellite")
            {
                if (!parentEmitter.GetComponent<Emitter>().GetSafeStatus())
                {
                    UtilsCtrl.Instance.Vibrate();
                    AudioCtrl.Instance.PlaySfx(AudioType.IMPACKAIR);
                    int left = 0;
                    if (DataCtrl.Instance.currentMode == 1)
                    {
                        // Lives lost equal enemy size plus one. For example, a size 2 ball costs 3
                        // lives. This reads an Enemy component even for a Satellite tag.
                        int enemyHurt = other.gameObject.GetComponent<Enemy>().GetEnemyData().size + 1;
                        left = GameObject.Find("Canvas").GetComponent<UICtrl>().RefreshEndlessLife(-1 * enemyHurt);
                    }
                    if (DataCtrl.Instance.currentMode == 1 && left > 0)
                    {
                        parentEmitter.GetComponent<Emitter>().SetSafeStatus(true);
                    }
                    else if (DataCtrl.Instance.currentMode == 0 || (DataCtrl.Instance.currentMode == 1 && left <= 0))
                    {
                        // A remaining revive is spent to show the pause variant of the panel.
                        // Without one, the final over variant is shown.
                        if (UtilsCtrl.Instance.reviveTimes > 0)
                        {
                            UtilsCtrl.Instance.reviveTimes = UtilsCtrl.Instance.reviveTimes - 1;
                            GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().Show(OverType.PAUSE);
                        }
                        else
                        {
                            GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().Show(OverType.OVER);
                        }
                    }
                }
            }
            // The collected flag is set at once so that later triggers during the half-second
            // tweens cannot claim the same coin again.
            if (other.gameObject.tag == "Gold" && !other.gameObject.GetComponent<Coin>().GetCollected())
            {
                AudioCtrl.Instance.PlaySfx(AudioType.COINPICK);
                other.gameObject.GetComponent<Coin>().SetCollected(true);
                Sequence moveSequeue = DOTween.Sequence();
                // The coin first moves in x to just past the right border, then in y to just under
                // the top border, taking 0.5 s for each move. Only after that does the callback
                // credit its value and hide it.
                moveSequeue.Append(other.transform.DOMoveX(UtilsCtrl.Instance.screenEdge.rightBorder + 0.05f, 0.5f))
                    .Append(other.transform.DOMoveY(UtilsCtrl.Instance.screenEdge.topBorder - 0.08f, 0.5f))
                    .AppendCallback(()=> {
                        GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoins(other.gameObject.GetComponent<Coin>().GetCoins(), true);
                        other.gameObject.SetActive(false);
                    }).Play();
            }
            if (other.gameObject.tag == "Prop")
            {
                other.gameObject.GetComponent<Prop>().DoProp();
            }
        }
    }
}
