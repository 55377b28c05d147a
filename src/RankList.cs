/*
 * Leaderboard button: if MyGame allows UI clicks, it plays the click sound and opens the
 * leaderboard UI.
 */
using UnityEngine;

public class RankList : MonoBehaviour {
    void Start() {
    }

    void Update() {

    }

    public void onBntRank() {
        if(!GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI()){
            return;
        }
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        
        DMOGameManager.Instance.ShowLeaderboardUI();
    }
}
