/*
 * Runs the game-over results panel. On Start it fills the labels, may show an interstitial, posts
 * the leaderboard and saves. It then decides whether to offer doubled score and doubled coins,
 * saves the broken-ball count and shows unlock drops earned by score and broken balls. The double
 * buttons record the requested reward in doubleType and start a reward ad. Update applies that
 * reward once the ad closes with the reward flag set to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Over : MonoBehaviour {
    public Text gameCoins;
    public GameObject doubleCoins;
    public Text scoreText;
    public Text restartText;
    public Text doubleText;
    public Text coinsText;
    public GameObject doubleScores;
    public Text highestText;
    public Text highestScore;

    private int currCoins;
    /// <summary>
    /// -1 means nothing was requested; a rewarded close then only resets the reward state.
    /// </summary>
    private int doubleType = -1;

    void Start() {
        scoreText.text = DataCtrl.Instance.localizationData.score;
        restartText.text = DataCtrl.Instance.localizationData.tapContinue;
        doubleText.text = DataCtrl.Instance.localizationData.doubleCoins;
        coinsText.text = DataCtrl.Instance.localizationData.coins + ":";
        AudioCtrl.Instance.PlaySfx(AudioType.UICOUNT);
        if (UtilsCtrl.Instance.CanShowInstAds((int)BannerType.OVER)) {
            SdkCtrl.Instance.ShowAds(SdkCtrl.ad_int);
        }

        GameObject.Find("Canvas").GetComponent<UICtrl>().PostLeaderboard();
        GameObject.Find("Canvas").GetComponent<UICtrl>().SaveData();

        // Double score is offered only in mode 1, with a reward ad ready and UICtrl allowing it;
        // the label previews twice the current score, for example 150 shows 300.
        if (DataCtrl.Instance.currentMode == 1 && SdkCtrl.Instance.IsRewardAdsReady() && GameObject.Find("Canvas").GetComponent<UICtrl>().IsCanDoubleScore()) {
            doubleScores.SetActive(true);
            highestText.text = DataCtrl.Instance.localizationData.highestScore;
            highestScore.text = (GameObject.Find("Canvas").GetComponent<UICtrl>().GetScoreCount() * 2).ToString();
        } else {
            doubleScores.SetActive(false);
        }

        currCoins = GameObject.Find("Canvas").GetComponent<UICtrl>().GetCurrCoins();
        // The coin offer is hidden when no coins were earned, as doubling 0 adds nothing, or when
        // no reward ad is ready.
        if (currCoins == 0 || !SdkCtrl.Instance.IsRewardAdsReady()) {
            doubleCoins.SetActive(false);
        } else {
            doubleCoins.SetActive(true);
            gameCoins.text = "+" + currCoins;
        }

        DataCtrl.Instance.WriteUserLocalIntData(DataObject.BROKENBALLS, DataCtrl.Instance.brokenBalls);

        // Score-based and broken-ball-based unlocks are merged so a single drop display shows
        // both.
        List<DropData> scoreList = DataCtrl.Instance.GetSceneUnlockList((int)SceneUnlockType.SCOREUNBREAKDROP, GameObject.Find("Canvas").GetComponent<UICtrl>().GetScoreCount());
        List<DropData> brokenBallsList = DataCtrl.Instance.GetSceneUnlockList((int)SceneUnlockType.BROKENBALLSNUM, DataCtrl.Instance.brokenBalls);

        scoreList.AddRange(brokenBallsList);

        if (scoreList.Count > 0) {
            UtilsCtrl.Instance.ShowDrop(scoreList, false);
        }
    }

    public void Restart() {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        UtilsCtrl.Instance.Restart();
    }

    void Update() {
        if (SdkCtrl.isRewarAdClosed && SdkCtrl.isRewardAdGiven == 1) {
            // The reset comes first so this branch runs once per rewarded ad, whatever doubleType
            // holds.
            SdkCtrl.Instance.ResetRewardState();

            if (doubleType == (int)DoubleType.COINS) {
                // The earned amount is added through UICtrl and also to the saved coinsAmount,
                // which is written straight away.
                GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoins(currCoins,true);
                DataCtrl.Instance.coinsAmount += currCoins;
                DataCtrl.Instance.WriteUserLocalIntData(DataObject.COINSAMOUNT, DataCtrl.Instance.coinsAmount);
                // Read again after AddCoins so the label shows UICtrl's updated count, now without
                // the "+" prefix.
                currCoins = GameObject.Find("Canvas").GetComponent<UICtrl>().GetCurrCoins();
                gameCoins.text = currCoins.ToString();
                doubleCoins.SetActive(false);
            } else if (doubleType == (int)DoubleType.SCORE) {
                GameObject.Find("Canvas").GetComponent<UICtrl>().DoubleScore();
                doubleScores.SetActive(false);
            }
        }
    }

    public void DoubleCoins() {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        // Set before the ad starts so Update knows which reward to apply when it closes.
        doubleType = (int)DoubleType.COINS;
        SdkCtrl.Instance.ShowAds(SdkCtrl.ad_double);
    }

    public void DoubleScore() {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        doubleType = (int)DoubleType.SCORE;
        SdkCtrl.Instance.ShowAds(SdkCtrl.ad_double);
    }
}
