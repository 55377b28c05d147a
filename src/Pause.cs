/*
 * Pause menu: opening it pauses the background music for the current boss mode, shows the best and
 * current scores and sets the time scale to 0; resuming sets it back to 1 and resumes the same
 * track; restarting may show an interstitial first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pause : MonoBehaviour {
    public Text best;
    public Text score;
    public Text bestText;
    public Text scoreText;
    public Text resumeText;

    void Start() {
        bestText.text = DataCtrl.Instance.localizationData.highestScore;
        scoreText.text = DataCtrl.Instance.localizationData.score;
        resumeText.text = DataCtrl.Instance.localizationData.tapContinue;
    }

    void Update() {
    }

    public void OnBtnPause() {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);

        // Which track is paused depends on the boss mode; OnBtnResume checks it again, so the two
        // match only if the mode has not changed meanwhile.
        if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.BOSSGAMGING) {
            AudioCtrl.Instance.PauseBgm(AudioType.BGMBOSS);
        } else {
            AudioCtrl.Instance.PauseBgm(AudioType.BGMNORMAL);
        }
        gameObject.SetActive(true);
        // Values are filled each time the panel opens, so they show the score of this pause.
        best.text = DataCtrl.Instance.bestScore + "";
        score.text = GameObject.Find("Canvas").GetComponent<UICtrl>().GetScoreCount().ToString();
        Time.timeScale = 0f;
    }

    public void OnBtnResume() {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        gameObject.SetActive(false);
        // Resume always sets the time scale to 1, whatever it was before the pause.
        Time.timeScale = 1f;

        if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.BOSSGAMGING) {
            AudioCtrl.Instance.ResumeBgm(AudioType.BGMBOSS);
        } else {
            AudioCtrl.Instance.ResumeBgm(AudioType.BGMNORMAL);
        }
    }

    public void OnBtnRestart() {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        // The interstitial is requested before Restart is called, in the same tap.
        if (UtilsCtrl.Instance.CanShowInstAds((int)BannerType.RESTART)) {
            SdkCtrl.Instance.ShowAds(SdkCtrl.ad_int);
        }
        UtilsCtrl.Instance.Restart();
    }
}
