/*
 * Shows the offline reward panel, which works out the coins earned while away and grants them
 * either once or doubled after a reward ad. The coins field carries the amount from
 * ShowOfflineCoins to both grant paths. A doubled grant is applied in Update, which polls the
 * static SdkCtrl reward flags each frame while the panel is active. Every way out of the panel
 * ends in ShowCarAward, which shows any car unlock drops.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflineReward : MonoBehaviour {
    public Text offlineCoin;
    public Text doubleCoins;
    public Text offlineText;
    public Text collectText;
    public Text doubleText;
    public Text coinsText;
    public Text offlineTips;

    /// <summary>
    /// Set only by ShowOfflineCoins and read by both grant paths; it stays 0 if the panel was never
    /// filled.
    /// </summary>
    private int coins;

    void Start() {
        offlineText.text = DataCtrl.Instance.localizationData.offlineReward;
        collectText.text = DataCtrl.Instance.localizationData.collect;
        doubleText.text = DataCtrl.Instance.localizationData.doubleCoins;
        coinsText.text = DataCtrl.Instance.localizationData.coins + ":";
        offlineTips.text = DataCtrl.Instance.localizationData.offlineTips;
    }

    public void ShowOfflineCoins(int offlineTimeCount) {
        if (offlineTimeCount > 0 && !DataCtrl.Instance.isGotOfflineCoins) {
            // Example: offlineTimeCount 100, offlineCoinsBase 0.5, bonus 1.01 gives 50.5, which
            // CeilToInt rounds up to 51, so any fraction is paid as a whole coin.
            coins = Mathf.CeilToInt(offlineTimeCount * DataCtrl.Instance.commonData.offlineCoinsBase * DataCtrl.Instance.offlineCoins[DataCtrl.Instance.offlineCoinsLv].bonus);
            offlineCoin.text = "X " + coins;
            doubleCoins.text = (coins * 2) + "";
            gameObject.SetActive(true);
            // The flag is set when the panel opens, not on collect, so a later call goes straight
            // to the else branch.
            DataCtrl.Instance.isGotOfflineCoins = true;
        } else {
            gameObject.SetActive(false);
            ShowCarAward();
        }
    }

    public void BtnGetOfflineCoins(bool isDouble) {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        if (isDouble) {
            // No coins are added here; Update adds coins * 2 once the ad closes with the reward
            // flag set to 1.
            SdkCtrl.Instance.ShowAds(SdkCtrl.ad_double);
        } else {
            GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoinsAndRefreshUpgrade(coins);
            AudioCtrl.Instance.PlaySfx(AudioType.COINPICK);
            ParticlePool.Instance.SetCoinsExtra(false);
            GameObject coinParticle = ParticlePool.Instance.GetPooledObject(Vector3.zero, (int)ParticleType.COINS, -1);
            coinParticle.SetActive(true);
            gameObject.SetActive(false);
            ShowCarAward();
        }
    }

    void Update() {
        if (SdkCtrl.isRewarAdClosed && SdkCtrl.isRewardAdGiven == 1) {
            // The reward state is reset before granting, so the same closed ad is not paid again
            // on the next frame.
            SdkCtrl.Instance.ResetRewardState();
            GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoinsAndRefreshUpgrade(coins * 2);
            AudioCtrl.Instance.PlaySfx(AudioType.COINPICK);
            ParticlePool.Instance.SetCoinsExtra(true);
            GameObject coinParticle = ParticlePool.Instance.GetPooledObject(Vector3.zero, (int)ParticleType.COINS, -1);
            coinParticle.SetActive(true);
            gameObject.SetActive(false);
            ShowCarAward();
        }
    }

    private void ShowCarAward() {
        List<DropData> list_2 = DataCtrl.Instance.GetCarUnlockList(2);
        List<DropData> list_3 = DataCtrl.Instance.GetCarUnlockList(3);
        List<DropData> list_4 = DataCtrl.Instance.GetCarUnlockList(4);
        // The lists returned for 2, 3 and 4 are merged into the first one, so one drop display
        // covers all three.
        list_2.AddRange(list_3);
        list_2.AddRange(list_4);

        if (list_2.Count > 0) {
            UtilsCtrl.Instance.ShowDrop(list_2, false);
        }
    }
}
