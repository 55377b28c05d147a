/*
 * Grants a chest reward after a rewarded ad. Init must be called first to set chestId. GetReward
 * plays a sound and shows the ad. Update then polls SdkCtrl's static flags every frame until the
 * ad is closed with the reward given. It grants one level of speed, power, coins or offline for
 * chests 0–3, or a coin sum for chest 4, then hides parentNode.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestOpen : MonoBehaviour
{
    public GameObject parentNode;
    private int chestId;

    void Start ()
    {
		
	}

    public void Init(int id)
    {
        chestId = id;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(SdkCtrl.isRewarAdClosed && SdkCtrl.isRewardAdGiven == 1)
        {
            // Reward state is cleared first, so the following frames do not grant the same reward
            // again.
            SdkCtrl.Instance.ResetRewardState();
            UtilsCtrl.Instance.isChestOpend = true;
            List<DropData> datas = new List<DropData>();
            DropData data;
            if (chestId == 0)
            {
                data.dropType = DropType.SPEEDLV;
                data.id = 0;
                data.num = 1;
                datas.Add(data);

                UtilsCtrl.Instance.ShowDrop(datas, true);
            }
            else if (chestId == 1)
            {
                data.dropType = DropType.POWERLV;
                data.id = 1;
                data.num = 1;
                datas.Add(data);

                UtilsCtrl.Instance.ShowDrop(datas, true);
            }
            else if (chestId == 2)
            {
                data.dropType = DropType.COINSLV;
                data.id = 2;
                data.num = 1;
                datas.Add(data);

                UtilsCtrl.Instance.ShowDrop(datas, true);
            }
            else if (chestId == 3)
            {
                data.dropType = DropType.OFFLINELV;
                data.id = 3;
                data.num = 1;
                datas.Add(data);

                UtilsCtrl.Instance.ShowDrop(datas, true);
            }
            else if (chestId == 4)
            {
                data.dropType = DropType.COIN;
                data.id = 0;
                // Coins are dps times dailyReward plus half of coinsUpgradeLv times
                // offlineCoinsLv, rounded up. For example, 100·5 + 2·3·0.5 = 503 is then raised to
                // the 1000 minimum.
                data.num = Mathf.CeilToInt(DataCtrl.Instance.GetDps() * DataCtrl.Instance.dailyReward + DataCtrl.Instance.coinsUpgradeLv * DataCtrl.Instance.offlineCoinsLv * 0.5f);
                if (data.num < 1000)
                {
                    data.num = 1000;
                }
                datas.Add(data);

                UtilsCtrl.Instance.ShowDrop(datas, true);
            }
            // The chest closes even when chestId is outside 0–4, in which case nothing is granted.
            parentNode.SetActive(false);
        }
    }

    public void GetReward()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        SdkCtrl.Instance.ShowAds(SdkCtrl.ad_double);
    }
}
