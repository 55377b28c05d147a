/*
 * Offers a revive during a six-second countdown that uses unscaled time, so it keeps running while
 * the time scale is 0. Tapping revive starts a reward ad and sets isRevive, which stops the
 * countdown. Update then waits for the ad to close: with a reward it resumes play and clears the
 * pools, and without one it shows game over. Running out of time or tapping no thanks also leads
 * to game over through OverPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Revive : MonoBehaviour {
    public Image progress;
    public Text noThanks;
    public Text noThanks1;
    public Text reviveText;
    public Text reviveText1;
    public Text continueText;
    public Text reviveTime;
    public Text adsTips;
    public GameObject btnNoThanks;
    public GameObject nodeGp;
    public GameObject nodeAppstore;

    private float timeCount;
    /// <summary>
    /// While false Update counts down; once true Update only waits for the reward ad result.
    /// </summary>
    private bool isRevive;

    void Start() {
        AudioCtrl.Instance.PlaySfx(AudioType.UICOUNTDOWN);
        // The 6 matches the divisor in Update, so the bar is empty when the count reaches 0.
        timeCount = 6;
        progress.fillAmount = 1f;
        adsTips.gameObject.SetActive(true);
        btnNoThanks.SetActive(true);
        adsTips.text = DataCtrl.Instance.localizationData.watchads;
        reviveTime.text = timeCount + "";
        continueText.text = DataCtrl.Instance.localizationData.continues;
        reviveText1.text = DataCtrl.Instance.localizationData.revive;
        noThanks1.text = DataCtrl.Instance.localizationData.nothanks;
    }

    private void SetProgress(float fill) {
        progress.fillAmount = fill;
        // Floored, so 5.3 seconds left shows "5"; Start shows "6" before the first frame.
        reviveTime.text = Mathf.FloorToInt(timeCount) + "";
    }

    void Update() {
        if (!isRevive) {
            timeCount -= Time.unscaledDeltaTime;
            // Each frame takes 1/6 of the elapsed seconds off the fill, so one second removes
            // about 0.167.
            SetProgress(progress.fillAmount - Time.unscaledDeltaTime / 6);
            if (timeCount <= 0) {
                NoThanks();
            } 
        } else if (SdkCtrl.isRewarAdClosed && SdkCtrl.isRewardAdGiven == 1) {
            SdkCtrl.Instance.ResetRewardState();
            if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.BOSSGAMGING) {
                AudioCtrl.Instance.ResumeBgm(AudioType.BGMBOSS);
            } else {
                AudioCtrl.Instance.ResumeBgm(AudioType.BGMNORMAL);
            }
            // Show(NONE) hides the overlay and sets MyGame's status back to a playing state.
            GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().Show(OverType.NONE);
            // The bullet, enemy, particle and shake pools are cleared so the revived player starts
            // without leftover threats or effects.
            BulletsPool.Instance.clear();
            EnemysPool.Instance.clear();
            ParticlePool.Instance.clear();
            ShakeCtrl.Instance.clear();
            // Mode 0 releases the boss skills and, outside a boss fight, calls
            // AddEnemyKilledAmount(true); mode 1 hides the boss buff and calls
            // RefreshEndlessLife(2).
            if (DataCtrl.Instance.currentMode == 0) {
                GameObject.Find("BossObject").GetComponent<BossCtrl>().ReleaseAllSkills();
                if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() != BossModeStatue.BOSSGAMGING) {
                    GameObject.Find("Canvas").GetComponent<UICtrl>().AddEnemyKilledAmount(true);
                }
            } else if (DataCtrl.Instance.currentMode == 1) {
                GameObject.Find("Canvas").GetComponent<UICtrl>().HideBossBuff();
                GameObject.Find("Canvas").GetComponent<UICtrl>().RefreshEndlessLife(2);
            }
        } else if (SdkCtrl.isRewarAdClosed && SdkCtrl.isRewardAdGiven != 1) {
            SdkCtrl.Instance.ResetRewardState();
            GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().Show(OverType.OVER);
        }
    }
    public void Reveie() {
        // Set before the ad starts, so the countdown cannot run out while the ad is playing.
        isRevive = true;
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        AudioCtrl.Instance.StopSfx(AudioType.UICOUNTDOWN);
        SdkCtrl.Instance.ShowAds(SdkCtrl.ad_reward);
    }

    public void NoThanks() {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        AudioCtrl.Instance.StopSfx(AudioType.UICOUNTDOWN);
        GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().Show(OverType.OVER);
    }
}
