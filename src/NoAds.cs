/*
 * Runs a panel for removing ads. Opening it shows the buy section only while DataCtrl.noAds is 0,
 * and the restore section only while DataCtrl.restored is 0. A purchase goes through IAPManager,
 * and its callback sets the flag through SetNoAds, grants coins and car 10, and hides the buy
 * section. A restore walks the returned product ids and grants whatever is still missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoAds : MonoBehaviour
{
    public GameObject buyObj, restoredObj;
    public Text restoreText;

    void Start()
    {
        restoreText.text = DataCtrl.Instance.localizationData.restored;
    }

    public void OnBtnNoAds()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        gameObject.SetActive(true);
        // A nonzero flag hides its section, so an owned purchase cannot be bought or restored
        // again from here.
        buyObj.SetActive(DataCtrl.Instance.noAds == 0);
        restoredObj.SetActive(DataCtrl.Instance.restored == 0);
    }
    public void Close()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        gameObject.SetActive(false);
    }

    public void Buy(string id)
    {
        DataCtrl.Instance.iapType = IAPType.NONE;
        IAPManager.Instance.Purchase(id, IapCallBack);
    }
    /// <summary>
    /// The product id passed in is ignored, so any successful purchase through this panel gives the
    /// same reward.
    /// </summary>
    private void IapCallBack(int pId)
    {
        DataCtrl.Instance.SetNoAds(1);

        List<DropData> drops = new List<DropData>();
        DropData drop = new DropData();
        drop.dropType = DropType.NOADSCOIN;
        drop.id = 0;
        // Coins are GetDps() times dailyReward plus half the product of the two levels, rounded
        // up. For example, 100 × 20 + 3 × 4 × 0.5 = 2006, which the floor below raises to 5000.
        drop.num = Mathf.CeilToInt((DataCtrl.Instance.GetDps() * DataCtrl.Instance.dailyReward) + (DataCtrl.Instance.coinsUpgradeLv * DataCtrl.Instance.offlineCoinsLv * 0.5f));
        if (drop.num < 5000)
        {
            drop.num = 5000;
        }
        drops.Add(drop);
        DropData drop1 = new DropData();
        drop1.dropType = DropType.CAR;
        drop1.id = 10;
        drop1.num = 1;
        drops.Add(drop1);
        if (drops.Count > 0)
        {
            UtilsCtrl.Instance.ShowDrop(drops, false);
        }
        buyObj.SetActive(false);
    }

    public void Restore()
    {
        DataCtrl.Instance.iapType = IAPType.NONE;
        IAPManager.Instance.Restore(IapCallBackRestore);
    }
    private void IapCallBackRestore(List<int> itemIds)
    {
        List<DropData> drops = new List<DropData>();
        for (int i = 0; i < itemIds.Count; i++)
        {
            int productId = itemIds[i];
            // Ids of 10 or more are treated as car ids. Id 1 stands for this panel's product, and
            // any other id is skipped.
            if (productId >= 10)
            {
                // Only cars whose state is 0 are granted and unlocked, so restoring twice adds no
                // duplicate cars.
                if (DataCtrl.Instance.GetCarState(productId) == 0)
                {
                    DropData drop = new DropData();
                    drop.dropType = DropType.CAR;
                    drop.id = productId;
                    drop.num = 1;
                    drops.Add(drop);
                    DataCtrl.Instance.SetCarUnlocked(productId);
                }
            }
            else if (productId == 1)
            {
                if (DataCtrl.Instance.noAds == 0)
                {
                    DropData drop = new DropData();
                    drop.dropType = DropType.NOADSCOIN;
                    drop.id = 0;
                    drop.num = Mathf.CeilToInt((DataCtrl.Instance.GetDps() * DataCtrl.Instance.dailyReward) + (DataCtrl.Instance.coinsUpgradeLv * DataCtrl.Instance.offlineCoinsLv * 0.5f));
                    if (drop.num < 5000)
                    {
                        drop.num = 5000;
                    }
                    drops.Add(drop);
                    DataCtrl.Instance.SetNoAds(1);
                    buyObj.SetActive(false);
                }
                // Car 10 is added to the drops here but not unlocked through SetCarUnlocked.
                if (DataCtrl.Instance.GetCarState(10) == 0)
                {
                    DropData drop = new DropData();
                    drop.dropType = DropType.CAR;
                    drop.id = 10;
                    drop.num = 1;
                    drops.Add(drop);
                }
            }
        }
        if (drops.Count > 0)
        {
            UtilsCtrl.Instance.ShowDrop(drops, false);
        }
        // Runs even when the id list is empty or nothing was granted.
        restoredObj.SetActive(false);
    }
}
