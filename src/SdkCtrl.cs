using AdNetwork;
using UnityEngine;

/// <summary>
/// The game's side of the ad network and analytics: which ad for which offer, the reward flags the
/// offers poll, and the ad counts that unlock vehicles.
/// </summary>
public class SdkCtrl : MonoBehaviour
{
    public const string ad_int = "ad_int";
    public const string ad_reward = "ad_reward";
    public const string ad_double = "ad_double";

    /// <summary>
    /// Set when a rewarded ad closes; isRewardAdGiven is 1 when its reward was earned.
    /// </summary>
    public static bool isRewarAdClosed;
    public static int isRewardAdGiven;

    private static SdkCtrl sdkInstance;

    public static SdkCtrl Instance
    {
        get { return sdkInstance; }
    }

    void Awake()
    {
        sdkInstance = this;
    }

    public void ShowAds(string adType)
    {
        if (adType == ad_int)
        {
            Ads.ShowInterstitial(null);
            return;
        }
        ResetRewardState();
        Ads.ShowRewarded(delegate (bool given)
        {
            if (given)
            {
                // Revive ads and double ads are counted for the vehicles they unlock.
                if (adType == ad_reward)
                {
                    DataCtrl.Instance.videoAdsAmount += 1;
                    DataCtrl.Instance.WriteUserLocalIntData(DataObject.VIDEOADSAMOUNT, DataCtrl.Instance.videoAdsAmount);
                }
                else if (adType == ad_double)
                {
                    DataCtrl.Instance.doubleAdsAmount += 1;
                    DataCtrl.Instance.WriteUserLocalIntData(DataObject.DOUBLEADSAMOUNT, DataCtrl.Instance.doubleAdsAmount);
                }
            }
            isRewardAdGiven = given ? 1 : 0;
            isRewarAdClosed = true;
        });
    }

    public bool IsRewardAdsReady()
    {
        return Ads.IsRewardedReady();
    }

    public void ResetRewardState()
    {
        isRewarAdClosed = false;
        isRewardAdGiven = 0;
    }

    public void LogPurchase(float price)
    {
        Analytics.LogEvent("purchase", price.ToString());
    }

    public void LogUnlockedAchievementEvent(string achievement)
    {
        Analytics.LogEvent("unlocked_achievement", achievement);
    }

    public void LogAchievedLevelEvent(string level)
    {
        Analytics.LogEvent("achieved_level", level);
    }
}
