using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's upgrade page: level and next cost of fire speed, fire power, coin bonus and offline
/// bonus, upgrade ids 0 to 3 as DataCtrl.SetUpgradeLv takes them, bought with coins.
/// </summary>
public class UpgradeAnimEvent : MonoBehaviour
{
    public Text fireSpeedLevel;
    public Text fireSpeedCost;
    public Text firePowerLevel;
    public Text firePowerCost;
    public Text coinsBonusLevel;
    public Text coinsBonusCost;
    public Text offlineBonusLevel;
    public Text offlineBonusCost;
    public Text tips;

    void Start()
    {
        OnBtnFunc(1);
    }

    /// <summary>
    /// 1 refreshes the page; UICtrl asks for it after the coins change.
    /// </summary>
    public void OnBtnFunc(int func)
    {
        if (func == 1)
        {
            ShowUpgrade(0, DataCtrl.Instance.localizationData.fireSpeed, fireSpeedLevel, fireSpeedCost);
            ShowUpgrade(1, DataCtrl.Instance.localizationData.firePower, firePowerLevel, firePowerCost);
            ShowUpgrade(2, DataCtrl.Instance.localizationData.coinsBonus, coinsBonusLevel, coinsBonusCost);
            ShowUpgrade(3, DataCtrl.Instance.localizationData.offlineBonus, offlineBonusLevel, offlineBonusCost);
            tips.text = string.Empty;
        }
    }

    public void OnBtnUpgrade(int upgradeId)
    {
        if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI() == false)
        {
            return;
        }
        int cost = GetNextCost(upgradeId);
        if (cost < 0)
        {
            tips.text = DataCtrl.Instance.localizationData.maxLevel;
        }
        else if (DataCtrl.Instance.coinsAmount < cost)
        {
            tips.text = DataCtrl.Instance.localizationData.notEnoughCoins;
        }
        else
        {
            AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
            DataCtrl.Instance.SetUpgradeLv(upgradeId);
            // Paying keeps the shown coins, DataCtrl and the save in step, and refreshes this page
            // through OnBtnFunc(1), already with the new level.
            GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoinsAndRefreshUpgrade(-cost);
        }
    }

    /// <summary>
    /// Levels are shown one-based, so level index 0 reads as 1.
    /// </summary>
    private void ShowUpgrade(int upgradeId, string name, Text levelText, Text costText)
    {
        levelText.text = name + " " + DataCtrl.Instance.localizationData.level + " " + (GetLevel(upgradeId) + 1);
        int cost = GetNextCost(upgradeId);
        if (cost < 0)
        {
            costText.text = DataCtrl.Instance.localizationData.maxLevel;
        }
        else
        {
            costText.text = UtilsCtrl.Instance.FormatNum(cost);
        }
    }

    public int GetLevel(int upgradeId)
    {
        int[] levels = { DataCtrl.Instance.fireSpeedLv, DataCtrl.Instance.firePowerLv, DataCtrl.Instance.coinsUpgradeLv, DataCtrl.Instance.offlineCoinsLv };
        return levels[upgradeId];
    }

    /// <summary>
    /// The cost of the next level's row, or -1 at the table's last level.
    /// </summary>
    public int GetNextCost(int upgradeId)
    {
        int next = GetLevel(upgradeId) + 1;
        if (upgradeId == 0 && next < DataCtrl.Instance.fireSpeeds.Count)
        {
            return DataCtrl.Instance.fireSpeeds[next].cost;
        }
        else if (upgradeId == 1 && next < DataCtrl.Instance.firePowers.Count)
        {
            return DataCtrl.Instance.firePowers[next].cost;
        }
        else if (upgradeId == 2 && next < DataCtrl.Instance.coinsUpgrades.Count)
        {
            return DataCtrl.Instance.coinsUpgrades[next].cost;
        }
        else if (upgradeId == 3 && next < DataCtrl.Instance.offlineCoins.Count)
        {
            return DataCtrl.Instance.offlineCoins[next].cost;
        }
        return -1;
    }
}
