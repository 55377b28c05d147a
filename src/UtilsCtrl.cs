using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Game-wide helpers on ScriptsMgr: loads the data before any script reads it, keeps the login
/// record, works out the screen edges, and draws ball sizes, numbers, props and chests from the
/// tables.
/// </summary>
public class UtilsCtrl : MonoBehaviour
{
    private static UtilsCtrl utilsInstance;

    public static UtilsCtrl Instance
    {
        get { return utilsInstance; }
    }

    public Text dropText;

    public ScreenEdge screenEdge;
    public int reviveTimes = 1;   //每局可复活次数
    public bool islevelUp;
    public bool isChestOpend;

    private float[] enemySizeRate;
    private int offlineTimeCount;

    void Awake()
    {
        utilsInstance = this;
        DataCtrl.Instance.InitData();
        // Login days and the time away are worked out once a run, not on each scene reload.
        if (!DataCtrl.Instance.isGotTime)
        {
            DataCtrl.Instance.isGotTime = true;
            SetLoginData();
        }

        // The edges are where the screen corners meet the game plane.
        float depth = Camera.main.WorldToScreenPoint(transform.position).z;
        Vector3 leftBottom = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, depth));
        Vector3 rightTop = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, depth));
        screenEdge.leftBorder = leftBottom.x;
        screenEdge.rightBorder = rightTop.x;
        screenEdge.topBorder = rightTop.y;
        screenEdge.width = Mathf.Abs(leftBottom.x - rightTop.x);
        screenEdge.height = Mathf.Abs(rightTop.y - leftBottom.y);
        screenEdge.gamePosZ = transform.position.z;
    }

    void Update()
    {
        // The last moment the game ran, for the offline reward of the next run.
        if (Time.frameCount % 60 == 0)
        {
            DataCtrl.Instance.WriteUserLocalStringData(DataObject.LASTOFFLINETIME, DateTime.Now.ToString("o"));
        }
    }

    private void SetLoginData()
    {
        DateTime now = DateTime.Now;
        string today = now.ToString("yyyy-MM-dd");
        if (DataCtrl.Instance.registerDate == "-")
        {
            DataCtrl.Instance.registerDate = today;
            DataCtrl.Instance.WriteUserLocalStringData(DataObject.REGISTERDATE, today);
        }
        if (DataCtrl.Instance.lastLoginTime == "-")
        {
            DataCtrl.Instance.continuousLoginDays = 1;
        }
        else if (DataCtrl.Instance.lastLoginTime == now.AddDays(-1).ToString("yyyy-MM-dd"))
        {
            DataCtrl.Instance.continuousLoginDays += 1;
        }
        else if (DataCtrl.Instance.lastLoginTime != today)
        {
            DataCtrl.Instance.continuousLoginDays = 1;
        }
        DataCtrl.Instance.lastLoginTime = today;
        DataCtrl.Instance.loginTime = now.ToString("o");
        DataCtrl.Instance.WriteUserLocalIntData(DataObject.CONTINUOUSLOGINDAYS, DataCtrl.Instance.continuousLoginDays);
        DataCtrl.Instance.WriteUserLocalStringData(DataObject.LASTLOGINTIME, DataCtrl.Instance.lastLoginTime);
        DataCtrl.Instance.WriteUserLocalStringData(DataObject.LOGINTIME, DataCtrl.Instance.loginTime);

        DateTime last;
        string lastTime = PlayerPrefs.GetString(DataObject.LASTOFFLINETIME, "-");
        if (DateTime.TryParse(lastTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out last))
        {
            offlineTimeCount = (int)Math.Min((now - last).TotalSeconds, DataCtrl.Instance.commonData.offlineTimeCountMax);
        }
        DataCtrl.Instance.WriteUserLocalStringData(DataObject.LASTOFFLINETIME, now.ToString("o"));
    }

    /// <summary>
    /// Seconds since the last run, capped by offlineTimeCountMax; 0 on the first run and after the
    /// first scene of a run.
    /// </summary>
    public int GetOfflineTimeCount()
    {
        int count = offlineTimeCount;
        offlineTimeCount = 0;
        return count;
    }

    public TouchedType IsPointerOverUIObject()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        if (results.Count == 0)
        {
            return TouchedType.GAME;
        }
        // A touch on a panel's own background (outside its list) closes that panel.
        switch (results[0].gameObject.name)
        {
            case "SkinsObject":
                return TouchedType.SKINPANEL;
            case "DailyObject":
                return TouchedType.DAILYPANEL;
            case "CarObject":
                return TouchedType.CARPANEL;
            case "FeedbackObject":
                return TouchedType.FEEDBACKPANEL;
            default:
                return TouchedType.UI;
        }
    }

    /// <summary>
    /// Size weights of the mode: enemyRate in classic, the stage's small/middle/large rates in
    /// endless.
    /// </summary>
    public void InitEnemySize()
    {
        if (DataCtrl.Instance.currentMode == (int)GameMode.ENDLESS)
        {
            EndlessStage stage = DataCtrl.Instance.endlessStages[DataCtrl.Instance.currentEndlessStage];
            enemySizeRate = new float[] { stage.smallRate, stage.middleRate, stage.largeRate };
        }
        else
        {
            int[] rate = DataCtrl.Instance.commonData.enemyRate;
            enemySizeRate = new float[] { rate[0], rate[1], rate[2] };
        }
    }

    public int GetEnemySize()
    {
        return GetRandomIndex(enemySizeRate);
    }

    /// <summary>
    /// A ball's number from the DPS: bounce balls by their size's rates, boss waves by the skill or
    /// bonus ball rates, others by the low-DPS rate for the first balls, then normal or hard.
    /// </summary>
    public float GetEnemyNum(int total, bool isBounce, int size, int skillId, int enemyId)
    {
        float rate;
        if (skillId >= 0)
        {
            if (enemyId < DataCtrl.Instance.bonusBalls.Count)
            {
                rate = UnityEngine.Random.Range(DataCtrl.Instance.bonusBalls[enemyId].lowRate, DataCtrl.Instance.bonusBalls[enemyId].highRate);
            }
            else
            {
                rate = UnityEngine.Random.Range(DataCtrl.Instance.bossSkills[skillId].lowRate, DataCtrl.Instance.bossSkills[skillId].highRate);
            }
        }
        else if (isBounce)
        {
            rate = UnityEngine.Random.Range(DataCtrl.Instance.bounceBalls[size].lowRate, DataCtrl.Instance.bounceBalls[size].highRate);
        }
        else if (total < DataCtrl.Instance.commonData.initLowDpsBallCount)
        {
            rate = float.Parse(DataCtrl.Instance.commonData.initDpsRate, CultureInfo.InvariantCulture);
        }
        else
        {
            float hardRate = DataCtrl.Instance.stageLists[DataCtrl.Instance.currentStage].hardRate;
            if (DataCtrl.Instance.currentMode == (int)GameMode.ENDLESS)
            {
                hardRate = float.Parse(DataCtrl.Instance.commonData.hardRate, CultureInfo.InvariantCulture);
            }
            string dpsRate = UnityEngine.Random.Range(0f, 1f) < hardRate ? DataCtrl.Instance.commonData.hardDpsRate : DataCtrl.Instance.commonData.normalDpsRate;
            rate = float.Parse(dpsRate, CultureInfo.InvariantCulture);
        }
        return Mathf.Ceil(DataCtrl.Instance.GetDps() * rate);
    }

    public bool IsBounce()
    {
        if (DataCtrl.Instance.currentMode != (int)GameMode.ENDLESS)
        {
            return false;
        }
        return UnityEngine.Random.Range(0f, 1f) < DataCtrl.Instance.endlessStages[DataCtrl.Instance.currentEndlessStage].bounceBallRate;
    }

    /// <summary>
    /// A prop id by the stage's propRate and the props' rates; negative for none.
    /// </summary>
    public int GetProps()
    {
        if (UnityEngine.Random.Range(0f, 1f) >= DataCtrl.Instance.endlessStages[DataCtrl.Instance.currentEndlessStage].propRate)
        {
            return -1;
        }
        float[] rates = new float[DataCtrl.Instance.endlessProps.Count];
        for (int i = 0; i < rates.Length; i++)
        {
            rates[i] = DataCtrl.Instance.endlessProps[i].rate;
        }
        return DataCtrl.Instance.endlessProps[GetRandomIndex(rates)].propId;
    }

    /// <summary>
    /// A chest id by the chests' rates, negative for none; once a chest is opened no other is
    /// offered.
    /// </summary>
    public int GetChest()
    {
        if (isChestOpend)
        {
            return -1;
        }
        float value = UnityEngine.Random.Range(0f, 1f);
        for (int i = 0; i < DataCtrl.Instance.chestRewards.Count; i++)
        {
            value -= DataCtrl.Instance.chestRewards[i].rate;
            if (value < 0)
            {
                return DataCtrl.Instance.chestRewards[i].rewardId;
            }
        }
        return -1;
    }

    private int GetRandomIndex(float[] rates)
    {
        float total = 0;
        for (int i = 0; i < rates.Length; i++)
        {
            total += rates[i];
        }
        float value = UnityEngine.Random.Range(0f, total);
        for (int i = 0; i < rates.Length; i++)
        {
            if (value < rates[i])
            {
                return i;
            }
            value -= rates[i];
        }
        return rates.Length - 1;
    }

    public string GetLocalizeData(string text, int num)
    {
        return text.Replace("{0}", num.ToString());
    }

    public string FormatNum(int num)
    {
        if (num >= 1000000)
        {
            return (num / 1000000f).ToString("0.#") + "M";
        }
        if (num >= 1000)
        {
            return (num / 1000f).ToString("0.#") + "K";
        }
        return num.ToString();
    }

    /// <summary>
    /// The angle in degrees of the line from one point to the other.
    /// </summary>
    public float GetAngle(Vector3 from, Vector3 to)
    {
        return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
    }

    public void Vibrate()
    {
        if (DataCtrl.Instance.vibrate == 1)
        {
            Handheld.Vibrate();
        }
    }

    public bool CanShowInstAds(int bannerType)
    {
        return DataCtrl.Instance.noAds == 0;
    }

    /// <summary>
    /// Grants each drop and lists them in the drop popup; after a chest the over screen follows.
    /// </summary>
    public void ShowDrop(List<DropData> drops, bool fromChest)
    {
        string desc = DataCtrl.Instance.localizationData.obtain;
        for (int i = 0; i < drops.Count; i++)
        {
            DropData drop = drops[i];
            if (drop.dropType == DropType.COIN || drop.dropType == DropType.NOADSCOIN)
            {
                GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoinsAndRefreshUpgrade(drop.num);
                desc += "\n" + DataCtrl.Instance.localizationData.coins + " +" + drop.num;
            }
            else if (drop.dropType == DropType.CAR)
            {
                DataCtrl.Instance.SetCarUnlocked(drop.id);
                desc += "\n" + DataCtrl.Instance.localizationData.unlocked + ": " + DataCtrl.Instance.carLists[drop.id].desc;
            }
            else if (drop.dropType == DropType.SKIN)
            {
                DataCtrl.Instance.SetSceneUnlocked(drop.id);
                desc += "\n" + DataCtrl.Instance.localizationData.unlocked + ": " + DataCtrl.Instance.sceneLists[drop.id].desc;
            }
            else
            {
                // Upgrade drops carry the upgrade id SetUpgradeLv takes; a level past the table's
                // last is not given.
                UpgradeAnimEvent upgrade = GameObject.Find("Canvas/StartObject/UpgradeObject").GetComponent<UpgradeAnimEvent>();
                if (upgrade.GetNextCost(drop.id) >= 0)
                {
                    DataCtrl.Instance.SetUpgradeLv(drop.id);
                    upgrade.OnBtnFunc(1);
                }
                string[] names = { DataCtrl.Instance.localizationData.fireSpeed, DataCtrl.Instance.localizationData.firePower, DataCtrl.Instance.localizationData.coinsBonus, DataCtrl.Instance.localizationData.offlineBonus };
                desc += "\n" + names[drop.id] + " " + DataCtrl.Instance.localizationData.level + " " + (upgrade.GetLevel(drop.id) + 1);
            }
        }
        dropText.text = desc;
        dropText.gameObject.SetActive(true);
        if (fromChest)
        {
            GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().ShowGameOver();
        }
    }

    public void CloseDrop()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        dropText.gameObject.SetActive(false);
    }

    public void Restart()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }
}
