/*
 * Keeps the game's configuration tables and the player's saved progress in one lazily created
 * singleton, and derives gameplay numbers from them. InitData must run once before any getter. It
 * allocates every table list, loads saved player values from PlayerPrefs, picks a language file by
 * system language, parses JSON for the common settings and parses comma-separated text assets for
 * the other tables. The getters then index those lists by saved levels and stage positions,
 * combine the results with CommonData factors parsed from strings, and return enemy limits, coin
 * amounts and unlock progress. Upgrade, no-ads and restore setters update the property and write
 * it to PlayerPrefs in the same call. Car and scene lock states live only in PlayerPrefs and are
 * read back on each query.
 */
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;
using DG.Tweening;

public class DataCtrl
{
    /// <summary>
    /// Saved unlock state of a vehicle; LOCK is the default when nothing is saved.
    /// </summary>
    public enum CARSTATE
    {
        LOCK = 0,
        /// <summary>
        /// SetCarUnlocked stores 1, which GetCarState casts back to UNLOCK. A car with no saved key
        /// reads as 0, which is LOCK.
        /// </summary>
        UNLOCK = 1
    }

    /// <summary>
    /// Single shared instance, created on the first read of Instance and kept for the rest of the
    /// process.
    /// </summary>
    private static DataCtrl dataInstance = null;
    /// <summary>
    /// Set only after every table in InitData has loaded, so the resources are parsed once. If a
    /// reader throws first, this stays false and the next InitData call starts over with freshly
    /// allocated lists.
    /// </summary>
    private bool inited;

    private DataCtrl()
    {
        // Seeds only the per-session values. Tables stay null and saved player values stay at
        // their type defaults until InitData runs.
        inited = false;
        isGotTime = false;
        isGotOfflineCoins = false;
        insAdsCount = 0;
        currentEndlessStage = 0;
        localAdsVisable = true;
        iapType = IAPType.NONE;
    }

    /// <summary>
    /// Creates the instance on first use without loading anything, so callers still need InitData
    /// before reading tables or calling the derived-value getters.
    /// </summary>
    public static DataCtrl Instance
    {
        get
        {
            if (dataInstance == null)
            {
                dataInstance = new DataCtrl();
            }
            return dataInstance;
        }
    }

    #region Data

    /// <summary>
    /// The tables below are assigned new lists in InitData and filled by the Read methods, one
    /// element per data row after the header.
    /// </summary>
    public Localization localizationData
    {
        get; 
        set;
    }

    public CommonData commonData
    {
        get;
        set;
    }

    public List<FireSpeed> fireSpeeds
    {
        get;
        set;
    }

    public List<FirePower> firePowers
    {
        get;
        set;
    }

    public List<CoinsUpgrade> coinsUpgrades
    {
        get;
        set;
    }

    public List<OfflineCoins> offlineCoins
    {
        get;
        set;
    }

    public List<SignAward> signAwards
    {
        get;
        set;
    }

    public List<SceneList> sceneLists
    {
        get; 
        set;
    }

    public List<CarsList> carLists
    {
        get; 
        set;
    }

    public List<StageList> stageLists
    {
        get; 
        set;
    }

    public List<BossConfig> bossConfigs
    {
        get; 
        set;
    }

    public List<BonusBalls> bonusBalls
    {
        get;
        set;
    }

    public List<BossSkills> bossSkills
    {
        get;
        set;
    }

    public List<EndlessStage> endlessStages
    {
        get;
        set;
    }

    public List<EndlessProp> endlessProps
    {
        get;
        set;
    }

    public List<BounceBall> bounceBalls 
    {
        get;
        set;
    }

    public List<ChestReward> chestRewards
    {
        get;
        set;
    }

    public List<LocalAdsList> localAdsLists
    {
        get;
        set;
    }

    //用户配置数据
    public int vibrate
    {
        // The player values from here down to loginEvent7 mirror PlayerPrefs keys named in
        // DataObject. ReadUserLocalData loads them, and they reach storage only when written
        // through WriteUserLocalIntData or WriteUserLocalStringData.
        get;
        set;
    }

    public int sountOff
    {
        get;
        set;
    }

    public int bestScore
    {
        get;
        set;
    }

    public int coinsAmount
    {
        get;
        set;
    }

    public int fireSpeedLv
    {
        get;
        set;
    }

    public int firePowerLv
    {
        get;
        set;
    }

    public int coinsUpgradeLv
    {
        get;
        set;
    }

    public int offlineCoinsLv
    {
        get;
        set;
    }

    public int currentScene
    {
        get;
        set;
    }

    public string registerDate
    {
        get;
        set;
    }

    public string loginTime
    {
        get;
        set;
    }

    public string lastSignInTime
    {
        get;
        set;
    }

    public int dailyReward
    {
        get;
        set;
    }

    public int selectedTank
    {
        get;
        set;
    }

    public int currentStage
    {
        get;
        set;
    }

    public int videoAdsAmount
    {
        get;
        set;
    }

    public int doubleAdsAmount
    {
        get;
        set;
    }

    public int continuousLoginDays
    {
        get;
        set;
    }

    public string lastLoginTime
    {
        get;
        set;
    }

    public int brokenBalls
    {
        get;
        set;
    }

    public int currentMode
    {
        get;
        set;
    }

    public int bestScoreEndless
    {
        get;
        set;
    }

    public int noAds
    {
        get;
        set;
    }

    public int restored
    {
        get;
        set;
    }

    public int loginEvent1
    {
        get;
        set;
    }

    public int loginEvent3
    {
        get;
        set;
    }

    public int loginEvent7
    {
        get;
        set;
    }

    /// <summary>
    /// The values from isGotTime down to iapType are kept only for the session. The constructor
    /// seeds some of them, and this class never reads or writes any of them through PlayerPrefs.
    /// </summary>
    public bool isGotTime
    {
        get;
        set;
    }

    public bool isGotOfflineCoins
    {
        get;
        set;
    }

    public string dateNow
    {
        get;
        set;
    }

    public string timeNow
    {
        get;
        set;
    }

    public int stageSceneId
    {
        get;
        set;
    }

    public int currLevelSceneId
    {
        get;
        set;
    }

    public int insAdsCount
    {
        get;
        set;
    }

    /// <summary>
    /// Row position in endlessStages used by every endless-mode getter. It starts at 0 each session
    /// and is not persisted here.
    /// </summary>
    public int currentEndlessStage
    {
        get;
        set;
    }

    public bool localAdsVisable
    {
        get;
        set;
    }

    public IAPType iapType
    {
        get;
        set;
    }


    #endregion

    #region Init

    /*
     * 初始化数据
     */
    public void InitData()
    {
        // The guard makes repeated calls cheap no-ops once loading has succeeded.
        if (!inited)
        {
            // Each list is allocated before its Read method because the readers append with Add.
            // The boss and endless lists further down follow the same order.
            fireSpeeds = new List<FireSpeed>();
            firePowers = new List<FirePower>();
            coinsUpgrades = new List<CoinsUpgrade>();
            offlineCoins = new List<OfflineCoins>();
            signAwards = new List<SignAward>();
            sceneLists = new List<SceneList>();
            carLists = new List<CarsList>();
            stageLists = new List<StageList>();
            localAdsLists = new List<LocalAdsList>();
            // Each reader loads its asset with Resources.Load and uses it at once, so a missing
            // asset throws NullReferenceException here and leaves inited false.
            ReadLocalAdsData();
            ReadUserLocalData();
            ReadLocalizationData();
            ReadCommonData();
            ReadFireSpeed();
            ReadFirePower();
            ReadCoinsUpgrade();
            ReadOfflineCoin();
            ReadSignAward();
            ReadSceneList();
            ReadCarList();
            ReadStageList();
            bossConfigs = new List<BossConfig>();
            bonusBalls = new List<BonusBalls>();
            bossSkills = new List<BossSkills>();
            ReadBossConfig();
            ReadBonusBalls();
            ReadBossSkills();
            endlessStages = new List<EndlessStage>();
            endlessProps = new List<EndlessProp>();
            bounceBalls = new List<BounceBall>();
            chestRewards = new List<ChestReward>();
            ReadEndlessStages();
            ReadEndlessProps();
            ReadBounceBalls();
            ReadChestRewards();
            inited = true;
        }
    }

    /*
     * 读取本地广告数据
     */
    private void ReadLocalAdsData()
    {
        // Expects a text asset named LocalAdsList in a Resources folder, with a header row
        // followed by three-column rows.
        TextAsset he = Resources.Load<TextAsset>("LocalAdsList");
        // Splitting on both \r and \n with empty entries removed turns CRLF and LF files alike
        // into one entry per non-blank line, so blank lines are dropped instead of parsed.
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        // Starts at 1 to skip the header row; a file with only a header leaves the list empty.
        for (int i = 1; i < value.Length; i++)
        {
            // Declared without new, so every field is assigned before Add, and the struct value is
            // copied into the list.
            LocalAdsList adsList;
            // Split on every comma with no quoting, so no column value may contain a comma. Extra
            // columns are ignored, and a short row throws IndexOutOfRangeException, which aborts
            // InitData.
            string[] s = value[i].Split(',');
            adsList.id = int.Parse(s[0]);
            adsList.gp = s[1];
            adsList.appstore = s[2];
            localAdsLists.Add(adsList);
        }
    }

    /*
     * 读取Language数据
     */
    private void ReadLocalizationData()
    {
        TextAsset he = null;
        // Only four system languages get their own file. Every other language, including plain
        // SystemLanguage.Chinese, falls back to language/en.
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            he = Resources.Load<TextAsset>("language/scn");
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            he = Resources.Load<TextAsset>("language/tcn");
        }
        else if(Application.systemLanguage == SystemLanguage.Korean)
        {
            he = Resources.Load<TextAsset>("language/kr");
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            he = Resources.Load<TextAsset>("language/jp");
        }
        else
        {
            he = Resources.Load<TextAsset>("language/en");
        }
        // JsonMapper maps the JSON onto Localization, and malformed JSON throws here and stops
        // InitData.
        localizationData = JsonMapper.ToObject<Localization>(he.text);
    }

    /*
     * 读取公共数据
     */
    private void ReadCommonData()
    {
        TextAsset he = Resources.Load<TextAsset>("Common");
        // Several CommonData factors (dpsRate, totalNumParm, bossEnemyParm, coinsCountRate,
        // coinsCountRateEndless) are strings, which the getters parse with the invariant culture
        // on every call.
        commonData = JsonMapper.ToObject<CommonData>(he.text);
    }

    /*
     * 读取升级射速数据
     */
    private void ReadFireSpeed()
    {
        // Getters index fireSpeeds by fireSpeedLv as a list position and never read the level
        // column, so data rows must be ordered so that the first row belongs to saved level 0.
        TextAsset he = Resources.Load<TextAsset>("FireSpeed");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            FireSpeed fire;
            string[] s = value[i].Split(',');
            fire.level = int.Parse(s[0]);
            // Speed is an integer column, and a decimal value here throws FormatException.
            fire.speed = int.Parse(s[1]);
            fire.cost = int.Parse(s[2]);
            fireSpeeds.Add(fire);
        }
    }

    /*
     * 读取升级火力数据
     */
    private void ReadFirePower()
    {
        // The tables write decimals with a dot, so float.Parse reads them with the invariant culture.
        TextAsset he = Resources.Load<TextAsset>("FirePower");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // Indexed by firePowerLv as a list position, like fireSpeeds, so row order defines the
            // level.
            FirePower power;
            string[] s = value[i].Split(',');
            power.level = int.Parse(s[0]);
            power.power = float.Parse(s[1], CultureInfo.InvariantCulture);
            power.cost = int.Parse(s[2]);
            firePowers.Add(power);
        }
    }

    /*
     * 读取硬币提升数据
     */
    private void ReadCoinsUpgrade()
    {
        TextAsset he = Resources.Load<TextAsset>("CoinsUpgrade");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // GetCoins reads coinsUpgrades[coinsUpgradeLv].bonus as a plain multiplier, so a bonus
            // of 1 leaves coins unchanged.
            CoinsUpgrade coinsUpgrade;
            string[] s = value[i].Split(',');
            coinsUpgrade.level = int.Parse(s[0]);
            coinsUpgrade.bonus = float.Parse(s[1], CultureInfo.InvariantCulture);
            coinsUpgrade.cost = int.Parse(s[2]);
            coinsUpgrades.Add(coinsUpgrade);
        }
    }

    /*
     * 读取离线硬币提升数据
     */
    private void ReadOfflineCoin()
    {
        TextAsset he = Resources.Load<TextAsset>("OfflineCoins");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // Same three-column layout as CoinsUpgrade: integer level, float bonus, integer cost.
            OfflineCoins offlineCoin;
            string[] s = value[i].Split(',');
            offlineCoin.level = int.Parse(s[0]);
            offlineCoin.bonus = float.Parse(s[1], CultureInfo.InvariantCulture);
            offlineCoin.cost = int.Parse(s[2]);
            offlineCoins.Add(offlineCoin);
        }
    }

    /*
     * 读取签到数据
     */
    private void ReadSignAward()
    {
        TextAsset he = Resources.Load<TextAsset>("SignAward");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // All three columns are integers, and a decimal in any of them throws FormatException.
            SignAward signAward;
            string[] s = value[i].Split(',');
            signAward.id = int.Parse(s[0]);
            signAward.type = int.Parse(s[1]);
            signAward.award = int.Parse(s[2]);
            signAwards.Add(signAward);
        }
    }

    /*
     * 读取场景数据
     */
    private void ReadSceneList()
    {
        TextAsset he = Resources.Load<TextAsset>("SceneList");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // The row position, not the id column, is the scene number used by GetSceneState,
            // GetSceneUnLockProgress and GetSceneUnlockList. Type selects the unlock rule and
            // parm1 is its threshold.
            SceneList sceneList;
            string[] s = value[i].Split(',');
            sceneList.id = int.Parse(s[0]);
            sceneList.type = int.Parse(s[1]);
            sceneList.parm1 = int.Parse(s[2]);
            // desc is the fourth column, so a description containing a comma is cut off at that
            // comma.
            sceneList.desc = s[3];
            sceneLists.Add(sceneList);
        }
    }

    /*
     * 读取角色列表数据
     */
    private void ReadCarList()
    {
        TextAsset he = Resources.Load<TextAsset>("CarList");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // The row position is the car number used by GetCarState, selectedTank and the unlock
            // helpers. Type picks the counter compared against parm1: 1 dailyReward, 2
            // continuousLoginDays, 3 videoAdsAmount, 4 doubleAdsAmount.
            CarsList carsList;
            string[] s = value[i].Split(',');
            carsList.id = int.Parse(s[0]);
            carsList.type = int.Parse(s[1]);
            carsList.parm1 = int.Parse(s[2]);
            carsList.desc = s[3];
            carsList.shape_level = float.Parse(s[4], CultureInfo.InvariantCulture);
            // In GetCoins, gold_level changes the payout by 5% per point above or below 3.
            carsList.gold_level = float.Parse(s[5], CultureInfo.InvariantCulture);
            carsList.parm2 = float.Parse(s[6], CultureInfo.InvariantCulture);
            carsList.parm3 = float.Parse(s[7], CultureInfo.InvariantCulture);
            carsList.parm4 = float.Parse(s[8], CultureInfo.InvariantCulture);
            carsList.parm5 = float.Parse(s[9], CultureInfo.InvariantCulture);
            carsList.parm6 = float.Parse(s[10], CultureInfo.InvariantCulture);
            carsList.parm7 = float.Parse(s[11], CultureInfo.InvariantCulture);
            carsList.parm8 = float.Parse(s[12], CultureInfo.InvariantCulture);
            carLists.Add(carsList);
        }
    }

    /*
     * 读取关卡列表数据
     */
    private void ReadStageList()
    {
        TextAsset he = Resources.Load<TextAsset>("StageList");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // Indexed by currentStage. parm1 is the enemy total for GetStageTotalEnemy, degree
            // scales the mode 0 limit in GetTotalEnemyNumLimit, and GetNextStage compares stageId
            // with the row count.
            StageList stageList;
            string[] s = value[i].Split(',');
            stageList.stageId = int.Parse(s[0]);
            stageList.type = int.Parse(s[1]);
            stageList.parm1 = int.Parse(s[2]);
            stageList.parm2 = int.Parse(s[3]);
            stageList.sceneId = int.Parse(s[4]);
            stageList.degree = int.Parse(s[5]);
            stageList.hardRate = float.Parse(s[6], CultureInfo.InvariantCulture);
            stageLists.Add(stageList);
        }
    }

    /*
     * 读取Boss配置数据
     */
    private void ReadBossConfig()
    {
        TextAsset he = Resources.Load<TextAsset>("BossConfig");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // Each row needs all five columns: two integers, then cd and two parameters as floats.
            BossConfig bossConfig;
            string[] s = value[i].Split(',');
            bossConfig.bossId = int.Parse(s[0]);
            bossConfig.skillType = int.Parse(s[1]);
            bossConfig.cd = float.Parse(s[2], CultureInfo.InvariantCulture);
            bossConfig.param1 = float.Parse(s[3], CultureInfo.InvariantCulture);
            bossConfig.param2 = float.Parse(s[4], CultureInfo.InvariantCulture);
            bossConfigs.Add(bossConfig);
        }
    }

    /*
     * 读取Boss奖励球数据
     */
    private void ReadBonusBalls()
    {
        TextAsset he = Resources.Load<TextAsset>("BonusBalls");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // Seven columns: id and type as integers, then the rates, time and two parameters as
            // floats.
            BonusBalls ball;
            string[] s = value[i].Split(',');
            ball.ballId = int.Parse(s[0]);
            ball.ballType = int.Parse(s[1]);
            ball.lowRate = float.Parse(s[2], CultureInfo.InvariantCulture);
            ball.highRate = float.Parse(s[3], CultureInfo.InvariantCulture);
            ball.time = float.Parse(s[4], CultureInfo.InvariantCulture);
            ball.param1 = float.Parse(s[5], CultureInfo.InvariantCulture);
            ball.param2 = float.Parse(s[6], CultureInfo.InvariantCulture);
            bonusBalls.Add(ball);
        }
    }

    /*
     * 读取Boss技能数据
     */
    private void ReadBossSkills()
    {
        // The asset is named BossSkill, which differs from the list name bossSkills.
        TextAsset he = Resources.Load<TextAsset>("BossSkill");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            BossSkills skill;
            string[] s = value[i].Split(',');
            skill.skillId = int.Parse(s[0]);
            skill.skillType = int.Parse(s[1]);
            skill.time = float.Parse(s[2], CultureInfo.InvariantCulture);
            skill.lowRate = float.Parse(s[3], CultureInfo.InvariantCulture);
            skill.highRate = float.Parse(s[4], CultureInfo.InvariantCulture);
            skill.param1 = float.Parse(s[5], CultureInfo.InvariantCulture);
            skill.param2 = float.Parse(s[6], CultureInfo.InvariantCulture);
            bossSkills.Add(skill);
        }
    }

    /*
     * 读取无尽模式关卡数据
     */
    private void ReadEndlessStages()
    {
        TextAsset he = Resources.Load<TextAsset>("EndlessStage");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // Indexed by currentEndlessStage. Type 1 rows supply number, dpsRate and enemyTotal to
            // the getters below, while type 2 rows get fixed large limits and an enemy total of 0.
            EndlessStage endless;
            string[] s = value[i].Split(',');
            endless.stage = int.Parse(s[0]);
            endless.type = int.Parse(s[1]);
            endless.number = int.Parse(s[2]);
            endless.maxNumRate = float.Parse(s[3], CultureInfo.InvariantCulture);
            endless.dpsRate = float.Parse(s[4], CultureInfo.InvariantCulture);
            endless.propRate = float.Parse(s[5], CultureInfo.InvariantCulture);
            endless.smallRate = float.Parse(s[6], CultureInfo.InvariantCulture);
            endless.middleRate = float.Parse(s[7], CultureInfo.InvariantCulture);
            endless.largeRate = float.Parse(s[8], CultureInfo.InvariantCulture);
            // enemyTotal is the only integer among the later columns, so a decimal value here
            // throws FormatException.
            endless.enemyTotal = int.Parse(s[9]);
            endless.enemyInterval = float.Parse(s[10], CultureInfo.InvariantCulture);
            endless.bounceBallRate = float.Parse(s[11], CultureInfo.InvariantCulture);
            endlessStages.Add(endless);
        }
    }

    /*
     * 读取无尽模式道具数据
     */
    private void ReadEndlessProps()
    {
        TextAsset he = Resources.Load<TextAsset>("EndlessProp");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // Six columns: id and type as integers, then two parameters and two rates as floats.
            EndlessProp endless;
            string[] s = value[i].Split(',');
            endless.propId = int.Parse(s[0]);
            endless.type = int.Parse(s[1]);
            endless.parm1 = float.Parse(s[2], CultureInfo.InvariantCulture);
            endless.parm2 = float.Parse(s[3], CultureInfo.InvariantCulture);
            endless.rate = float.Parse(s[4], CultureInfo.InvariantCulture);
            endless.rateSpecial = float.Parse(s[5], CultureInfo.InvariantCulture);
            endlessProps.Add(endless);
        }
    }

    /*
     * 读取无尽模式弹跳球数据
     */
    private void ReadBounceBalls()
    {
        TextAsset he = Resources.Load<TextAsset>("BounceBall");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // times is parsed as an integer, and every column after it as a float.
            BounceBall ball;
            string[] s = value[i].Split(',');
            ball.bounceId = int.Parse(s[0]);
            ball.type = int.Parse(s[1]);
            ball.times = int.Parse(s[2]);
            ball.rate = float.Parse(s[3], CultureInfo.InvariantCulture);
            ball.reward = float.Parse(s[4], CultureInfo.InvariantCulture);
            ball.lowRate = float.Parse(s[5], CultureInfo.InvariantCulture);
            ball.highRate = float.Parse(s[6], CultureInfo.InvariantCulture);
            bounceBalls.Add(ball);
        }
    }

    /*
     * 读取无尽模式宝箱奖励数据
     */
    private void ReadChestRewards()
    {
        TextAsset he = Resources.Load<TextAsset>("ChestReward");
        string[] value = he.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < value.Length; i++)
        {
            // Three columns, with rate parsed as a float.
            ChestReward chest;
            string[] s = value[i].Split(',');
            chest.rewardId = int.Parse(s[0]);
            chest.type = int.Parse(s[1]);
            chest.rate = float.Parse(s[2], CultureInfo.InvariantCulture);
            chestRewards.Add(chest);
        }
    }

    /*
     * 读取用户本地数据
     */
    private void ReadUserLocalData()
    {
        // Each default applies only when the key was never written, so a fresh install starts at
        // level 0 of every upgrade table and on stage, scene and mode 0.
        vibrate = PlayerPrefs.GetInt(DataObject.VIBRATE, 0);
        sountOff = PlayerPrefs.GetInt(DataObject.SOUNDOFF, 0);
        bestScore = PlayerPrefs.GetInt(DataObject.BESTSCORE, 0);
        coinsAmount = PlayerPrefs.GetInt(DataObject.COINSAMOUNT, 0);
        fireSpeedLv = PlayerPrefs.GetInt(DataObject.FIRESPEEDLV, 0);
        firePowerLv = PlayerPrefs.GetInt(DataObject.FIREPOWERLV, 0);
        coinsUpgradeLv = PlayerPrefs.GetInt(DataObject.COINSUPGRADELV, 0);
        offlineCoinsLv = PlayerPrefs.GetInt(DataObject.OFFLINECOINSLV, 0);
        currentScene = PlayerPrefs.GetInt(DataObject.CURRENTSCENE, 0);
        // Missing date and time strings read as "-" rather than as null or empty.
        registerDate = PlayerPrefs.GetString(DataObject.REGISTERDATE, "-");
        loginTime = PlayerPrefs.GetString(DataObject.LOGINTIME, "-");
        lastSignInTime = PlayerPrefs.GetString(DataObject.LASTSIGNINTIME, "-");
        dailyReward = PlayerPrefs.GetInt(DataObject.DAILYREWARD, 0);
        selectedTank = PlayerPrefs.GetInt(DataObject.SELECTEDTANK, 0);
        currentStage = PlayerPrefs.GetInt(DataObject.CURRENTSTAGE, 0);
        videoAdsAmount = PlayerPrefs.GetInt(DataObject.VIDEOADSAMOUNT, 0);
        doubleAdsAmount = PlayerPrefs.GetInt(DataObject.DOUBLEADSAMOUNT, 0);
        // The login streak defaults to 1, not 0, so a fresh install already counts one day in
        // GetCarUnLockProgress and GetCarUnlockList.
        continuousLoginDays = PlayerPrefs.GetInt(DataObject.CONTINUOUSLOGINDAYS, 1);
        lastLoginTime = PlayerPrefs.GetString(DataObject.LASTLOGINTIME, "-");
        brokenBalls = PlayerPrefs.GetInt(DataObject.BROKENBALLS, 0);
        currentMode = PlayerPrefs.GetInt(DataObject.CURRENTMODE, 0);
        bestScoreEndless = PlayerPrefs.GetInt(DataObject.BESTSCOREENDLESS, 0);
        noAds = PlayerPrefs.GetInt(DataObject.NOADS, 0);
        restored = PlayerPrefs.GetInt(DataObject.RESTORED, 0);
        loginEvent1 = PlayerPrefs.GetInt(DataObject.LOGINEVENT1, 0);
        loginEvent3 = PlayerPrefs.GetInt(DataObject.LOGINEVENT3, 0);
        loginEvent7 = PlayerPrefs.GetInt(DataObject.LOGINEVENT7, 0);
    }
    #endregion

    #region User Local Data Write

    /*
     * 写入用户数据
     */ 
    public void WriteUserLocalIntData(string name, int value)
    {
        // PlayerPrefs.Save writes the modified prefs to disk immediately on every call, instead of
        // waiting for the application to quit.
        PlayerPrefs.SetInt(name, value);
        PlayerPrefs.Save();
    }

    /*
     * 写入用户数据
     */
    public void WriteUserLocalStringData(string name, string value)
    {
        // String counterpart of the integer writer; it also saves on every call.
        PlayerPrefs.SetString(name, value);
        PlayerPrefs.Save();
    }

    /*
     * 获取当前射速
     */
    public int GetCurrFireSpeed()
    {
        // Adds the table speed for the saved level to the common base. For example, a row speed of
        // 5 and an initFireSpeed of 10 give 15.
        return fireSpeeds[fireSpeedLv].speed + commonData.initFireSpeed;
    }

    /*
     * 获取DPS
     */
    public float GetDps()
    {
        // Same speed sum times the fire power for the saved level. For example, (5 + 10) × 1.5
        // gives a DPS of 22.5.
        return (fireSpeeds[fireSpeedLv].speed + commonData.initFireSpeed) * firePowers[firePowerLv].power;
    }

    /*
     * 获取关卡敌人总量
     */ 
    public float GetTotalEnemyNumLimit()
    {
        float num = 0;
        // Mode 0 scales DPS by dpsRate and by stage degree. For example, DPS 22.5, dpsRate "2",
        // degree 3 and totalNumParm "0.5" give 22.5 × 2 × (1 + 2 × 0.5) = 90, while degree 1
        // leaves the product at 45.
        if(currentMode == 0)
        {
            num = GetDps() * float.Parse(commonData.dpsRate, CultureInfo.InvariantCulture) * (1 + (stageLists[currentStage].degree - 1) * float.Parse(commonData.totalNumParm, CultureInfo.InvariantCulture));
        }
        else if(currentMode == 1)
        {
            // Endless type 1 stages use the stage's own dpsRate instead of the common factors.
            if(endlessStages[currentEndlessStage].type == 1)
            {
                num = GetDps() * endlessStages[currentEndlessStage].dpsRate;
            }
            else if(endlessStages[currentEndlessStage].type == 2)
            {
                // Type 2 endless stages get a fixed 1e8. Any other type, or a mode other than 0 or
                // 1, returns 0.
                num = 1e+08f;
            }
        }
        return num;
    }

    /// <summary>
    /// Cap on enemies active at once: the common maxEnemyActive in mode 0, the stage's number for
    /// endless type 1, 99999999 for type 2, and 0 otherwise.
    /// </summary>
    public int GetMaxActiveLimit()
    {
        int num = 0;
        if(currentMode == 0)
        {
            num = commonData.maxEnemyActive;
        }
        else if(currentMode == 1)
        {
            if(endlessStages[currentEndlessStage].type == 1)
            {
                num = endlessStages[currentEndlessStage].number;
            }
            else if(endlessStages[currentEndlessStage].type == 2)
            {
                num = 99999999;
            }
        }
        return num;
    }

    /*
     * 获取Boss敌人生命球
     */
    public float GetBossEnemyParm()
    {
        // Searches for a GameObject named BossObject on every call, so a scene without it, or
        // without a BossCtrl on it, throws NullReferenceException. Boss stage 1 gives 1; stage 3
        // with bossEnemyParm "0.25" gives 1 + 2 × 0.25 = 1.5.
        return 1 + (GameObject.Find("BossObject").GetComponent<BossCtrl>().GetBossEnemyStage() - 1) * float.Parse(commonData.bossEnemyParm, CultureInfo.InvariantCulture);
    }

    #endregion

    #region Data set

    /*
     * 获取解锁状态
     */ 
    public CARSTATE GetCarState(int carNum)
    {
        // The key is DataObject.CARSTATE followed by the car number. A stored value other than 0
        // or 1 casts to an unnamed enum value.
        return (CARSTATE)PlayerPrefs.GetInt(DataObject.CARSTATE + carNum, 0);
    }
    
    /*
     * 解锁出品
     */ 
    public void SetCarUnlocked(int carNum)
    {
        // Writes 1 through WriteUserLocalIntData, so the unlock is saved immediately; there is no
        // in-memory copy to update.
        WriteUserLocalIntData(DataObject.CARSTATE + carNum, 1);
    }

    /*
     * 获取场景解锁状态
     */ 
    public int GetSceneState(int sceneNum)
    {
        // Returns the raw int, 0 by default and 1 after SetSceneUnlocked, rather than a CARSTATE.
        return PlayerPrefs.GetInt(DataObject.SCENESTATE + sceneNum, 0);
    }

    /*
     * 解锁场景
     */ 
    public void SetSceneUnlocked(int sceneNum)
    {
        WriteUserLocalIntData(DataObject.SCENESTATE + sceneNum, 1);
    }

    /*
     * 设置升级等级
     */ 
    public void SetUpgradeLv(int upgradeId)
    {
        // Ids map as follows: 0 fire speed, 1 fire power, 2 coins upgrade, 3 offline coins; any
        // other id changes nothing. The level is not capped here, and getters that index a list
        // past its end throw ArgumentOutOfRangeException.
        if (upgradeId == 0)
        {
            fireSpeedLv += 1;
            WriteUserLocalIntData(DataObject.FIRESPEEDLV, fireSpeedLv);
        }
        else if (upgradeId == 1)
        {
            firePowerLv += 1;
            WriteUserLocalIntData(DataObject.FIREPOWERLV, firePowerLv);
        }
        else if (upgradeId == 2)
        {
            coinsUpgradeLv += 1;
            WriteUserLocalIntData(DataObject.COINSUPGRADELV, coinsUpgradeLv);
        }
        else if(upgradeId == 3)
        {
            offlineCoinsLv += 1;
            WriteUserLocalIntData(DataObject.OFFLINECOINSLV, offlineCoinsLv);
        }
    }

    /*
     * 获取下一关
     */ 
    public int GetNextStage()
    {
        // Compares the row's stageId with the row count. With ids 1 to 10 in row order, position 9
        // (id 10) returns 9 and the player stays on the last stage, while position 4 (id 5)
        // returns 5.
        if(stageLists[currentStage].stageId >= stageLists.Count)
        {
            return currentStage;
        }
        return currentStage + 1;
    }

    /*
     * 获取下一关 Endless
     */ 
    public int GetNextEndlessStage()
    {
        // Same rule for endless stages: once a row's stage value reaches the row count, the
        // current position is returned unchanged.
        if(endlessStages[currentEndlessStage].stage >= endlessStages.Count)
        {
            return currentEndlessStage;
        }
        return currentEndlessStage + 1;
    }

    /*
     * 获取角色解锁进度
     */ 
    public ProgressData GetCarUnLockProgress(int carId)
    {
        // Progress is the remaining fraction, 1 − current/target. For example, dailyReward 3
        // toward a target of 7 gives 1 − 3/7 ≈ 0.571. It reaches 0 when the target is met and goes
        // negative past it.
        ProgressData progress;
        if(carLists[carId].type == 1)
        {
            // The division is done in float, so a parm1 of 0 yields −Infinity, or NaN when the
            // counter is also 0, rather than throwing.
            progress.progress = 1 - (float)(dailyReward) / carLists[carId].parm1;
            progress.current = dailyReward;
            progress.total = carLists[carId].parm1;
        }
        else if(carLists[carId].type == 2)
        {
            progress.progress = 1 - (float)(continuousLoginDays) / carLists[carId].parm1;
            progress.current = continuousLoginDays;
            progress.total = carLists[carId].parm1;
        }
        else if(carLists[carId].type == 3)
        {
            progress.progress = 1 - (float)(videoAdsAmount) / carLists[carId].parm1;
            progress.current = videoAdsAmount;
            progress.total = carLists[carId].parm1;
        }
        else if(carLists[carId].type == 4)
        {
            progress.progress = 1 - (float)(doubleAdsAmount) / carLists[carId].parm1;
            progress.current = doubleAdsAmount;
            progress.total = carLists[carId].parm1;
        }
        else
        {
            // Any other type reports full remaining progress with 0 of 1.
            progress.progress = 1;
            progress.current = 0;
            progress.total = 1;
        }
        return progress;
    }

    /*
     * 获取场景解锁进度
     */
    public ProgressData GetSceneUnLockProgress(int sceneId)
    {
        ProgressData progress;
        // Same remaining-fraction rule as for cars, but only type 1 (dailyReward) and type 3
        // (brokenBalls) are counted.
        if (sceneLists[sceneId].type == 1)
        {
            progress.progress = 1 - (float)(dailyReward) / sceneLists[sceneId].parm1;
            progress.current = dailyReward;
            progress.total = sceneLists[sceneId].parm1;
        }
        else if(sceneLists[sceneId].type == 2)
        {
            // Type 2 scenes report no counted progress here; whether they unlock depends on the
            // parm passed to GetSceneUnlockList.
            progress.progress = 1;
            progress.current = 0;
            progress.total = sceneLists[sceneId].parm1;
        }
        else if(sceneLists[sceneId].type == 3)
        {
            progress.progress = 1 - (float)(brokenBalls) / sceneLists[sceneId].parm1;
            progress.current = brokenBalls;
            progress.total = sceneLists[sceneId].parm1;
        }
        else
        {
            progress.progress = 1;
            progress.current = 0;
            progress.total = 1;
        }
        return progress;
    }

    /*
     * 获取可解锁场景列表
     */ 
    public List<DropData> GetSceneUnlockList(int type, int parm)
    {
        // For type 2 or 3, lists every still-locked scene of that type whose threshold parm1 is at
        // most parm; any other type returns an empty list.
        List<DropData> list = new List<DropData>();
        if(type == 2)
        {
            for(int i = 0; i < sceneLists.Count; i++)
            {
                // Nothing is unlocked here, so the same scenes are returned again until
                // SetSceneUnlocked is called for each of them.
                if(sceneLists[i].type == 2 && GetSceneState(i) == 0)
                {
                    if (parm >= sceneLists[i].parm1)
                    {
                        DropData drop;
                        // Scenes are reported as DropType.SKIN, with the row position as id and a
                        // count of 1.
                        drop.dropType = DropType.SKIN;
                        drop.id = i;
                        drop.num = 1;
                        list.Add(drop);
                    }
                }
            }
        }
        else if(type == 3)
        {
            for(int i = 0; i < sceneLists.Count; i++)
            {
                if(sceneLists[i].type == 3 && GetSceneState(i) == 0)
                {
                    if(parm >= sceneLists[i].parm1)
                    {
                        DropData drop;
                        drop.dropType = DropType.SKIN;
                        drop.id = i;
                        drop.num = 1;
                        list.Add(drop);
                    }
                }
            }
        }
        return list;
    }

    /*
     * 获取角色解锁列表
     */ 
    public List<DropData> GetCarUnlockList(int type)
    {
        // Checks every locked car of the given type against its saved counter: continuousLoginDays
        // for type 2, videoAdsAmount for type 3, doubleAdsAmount for type 4. Any other type
        // returns an empty list.
        List<DropData> list = new List<DropData>();
        if(type == 2)
        {
            for(int i = 0; i < carLists.Count; i++)
            {
                if(carLists[i].type == 2 && GetCarState(i) == 0)
                {
                    if(continuousLoginDays >= carLists[i].parm1)
                    {
                        DropData drop;
                        drop.dropType = DropType.CAR;
                        drop.id = i;
                        drop.num = 1;
                        list.Add(drop);
                    }
                }
            }
        }
        else if(type == 3)
        {
            for(int i = 0; i < carLists.Count; i++)
            {
                if(carLists[i].type == 3 && GetCarState(i) == 0)
                {
                    if(videoAdsAmount >= carLists[i].parm1)
                    {
                        DropData drop;
                        drop.dropType = DropType.CAR;
                        drop.id = i;
                        drop.num = 1;
                        list.Add(drop);
                        // The lock state is not changed here, so this event is sent again on every
                        // call until that car is unlocked.
                        if(carLists[i].parm1 == 50)
                        {
                            SdkCtrl.Instance.LogUnlockedAchievementEvent("unlock car revive 50 times");
                        }
                    }
                }
            }
        }
        else if(type == 4)
        {
            for(int i = 0; i < carLists.Count; i++)
            {
                if(carLists[i].type == 4 && GetCarState(i) == 0)
                {
                    if(doubleAdsAmount >= carLists[i].parm1)
                    {
                        DropData drop;
                        drop.dropType = DropType.CAR;
                        drop.id = i;
                        drop.num = 1;
                        list.Add(drop);
                    }
                }
            }
        }
        return list;
    }

    /*
     * 获得硬币
     */ 
    public float GetCoins(float num)
    {
        // Mode 0 and mode 1 use different CommonData rates. For example, num 100, rate "1", bonus
        // 1.2 and gold_level 5 give 100 × 1 × 1.2 × 1.1 = 132. Other modes return 0.
        float coins = 0;
        if(currentMode == 0)
        {
            coins = num * float.Parse(commonData.coinsCountRate, CultureInfo.InvariantCulture) * coinsUpgrades[coinsUpgradeLv].bonus * (1 + (carLists[selectedTank].gold_level - 3) * 0.05f);
        }
        else if(currentMode == 1)
        {
            coins = num * float.Parse(commonData.coinsCountRateEndless, CultureInfo.InvariantCulture) * coinsUpgrades[coinsUpgradeLv].bonus * (1 + (carLists[selectedTank].gold_level - 3) * 0.05f);
        }
        return coins;
    }

    /*
     * 签到或离线领取
     */ 
    public int GetSignInCoins()
    {
        // Rounds up DPS × 10 scaled by 10% per dailyReward point away from 6. DPS 22.5 gives 225
        // at dailyReward 6 and ceil(22.5 × 10 × 0.4) = 90 at dailyReward 0.
        return Mathf.CeilToInt(GetDps() * 10 * (1 + (dailyReward - 6) * 0.1f));
    }

    /*
     * 获取关卡敌人数量
     */ 
    public int GetStageTotalEnemy()
    {
        // Mode 0 reads parm1 of the current stage row, and endless type 1 reads enemyTotal.
        // Endless type 2 and unknown modes return 0.
        int total = 0;
        if(currentMode == 0)
        {
            total = stageLists[currentStage].parm1;
        }
        else if(currentMode == 1)
        {
            if(endlessStages[currentEndlessStage].type == 1)
            {
                total = endlessStages[currentEndlessStage].enemyTotal;
            }
        }
        return total;
    }

    /*
     * 购买永久去广告
     */ 
    public void SetNoAds(int adStatus)
    {
        // Stores any given int unchanged and saves it at once; 0 is the default that
        // ReadUserLocalData applies when nothing is saved.
        noAds = adStatus;
        WriteUserLocalIntData(DataObject.NOADS, noAds);
    }

    public void SetRestored(int restoredStatus)
    {
        // Same pattern as SetNoAds: the property and its saved key change together in one call.
        restored = restoredStatus;
        WriteUserLocalIntData(DataObject.RESTORED, restored);
    }




    #endregion

}
