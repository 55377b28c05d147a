/*
 * Drives the in-game HUD and the progression around it: score, best score, coins, the stage or
 * boss progress bar, the endless-mode life bar, the boss warning and the buff pickup card. Game
 * code calls AddScore, AddCoins, setEnemySmallAmount and AddEnemyKilledAmount as enemies spawn and
 * die. AddEnemyKilledAmount compares the weighted spawn and kill counters with the stage total and
 * reaches GotoNextStage, which advances the stage held in DataCtrl.Instance. GotoNextStage then
 * calls SetLevelInfo, which rebuilds the stage widgets and, through ChangeProgressMode, switches
 * music and game status. For boss stages Update starts the boss once the warning countdown ends.
 * Nearly every branch reads DataCtrl.Instance.currentMode: 0 is the staged mode and 1 is endless;
 * any other value skips the mode-specific work.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICtrl : MonoBehaviour
{
    public GameObject loading;
    public Button btnSkin;
    public Button pause;
    public Text gameScore;
    public Text gameBestScore;
    public Text gameCoins;
    public GameObject background;
    public Image lifeBar;
    public Image stageBar;
    public Text progressText;
    public GameObject warning;
    public GameObject offline;
    public GameObject skinObj;
    public GameObject stageObj;
    public GameObject bossLeft;
    public GameObject bossRight;
    public Text stageNow;
    public Text stageNext;
    public GameObject nextObj;
    public Button btnEndless;
    public GameObject endlessLifeObj;
    public Image endlessLifeBar;
    public Text stageEndless;
    public Text endlessOpenText;
    public Text levelUp;
    public Text startShoot;
    public Text warningText;
    public GameObject buff_obj;
    public GameObject buff_ice;
    public GameObject buff_mad;
    public GameObject buff_double;
    public GameObject buff_protect;
    public GameObject buff_move;
    public GameObject buff_small;
    public GameObject buff_satellite;
    public GameObject buff_big;
    public GameObject buff_slow;
    public GameObject buff_prefab;
    public Sprite[] buff_sprites;

    /// <summary>
    /// Running score, kept as a float so fractional additions accumulate; the labels and
    /// leaderboard posts round it up with CeilToInt.
    /// </summary>
    private float scoreCount;
    /// <summary>
    /// Total coins shown on the HUD; it is written back to DataCtrl only by SaveData or
    /// AddCoinsAndRefreshUpgrade.
    /// </summary>
    private int coinsCount;
    /// <summary>
    /// Coins earned during the current run only, counting AddCoins calls made with isGaming true.
    /// </summary>
    private int currCoins;
    /// <summary>
    /// Stays true until the first level-up. In endless mode SetLevelInfo uses it to choose between
    /// resetting the life bar and recomputing enemy spawn values.
    /// </summary>
    private bool isFirstGame = true;
    private int bossInitCd;        //波次开始前先出现Boss预告，倒数结束后进入Boss关卡
    /// <summary>
    /// Time.time when the boss warning appeared; Update measures bossInitCd seconds from here.
    /// </summary>
    private float timeWarning;
    private int enemyKilledAmount; //当前波次敌方单位击杀数
    private int enemySmallAmount;  //当前波次总敌方单位数(忽略boss、巨大战机等大飞机)

    //闯关相关参数
    private int endlessLifeAmount = 2;
    /// <summary>
    /// With endlessLifeAmount starting at 2, the endless life bar starts half full (2 / 4 = 0.5).
    /// </summary>
    private int endlessLifeTotal = 4;

    /// <summary>
    /// The single pickup card reused by every CreateBuff call, so a new pickup must first stop the
    /// tweens of the previous one.
    /// </summary>
    private GameObject buffInstance;

    void Start()
    {
        loading.SetActive(false);
        isFirstGame = true;
        ShowPauseBtn(false);
        // scoreCount starts at 0 here, so the label reads "0".
        gameScore.text = Mathf.CeilToInt(scoreCount).ToString();

        //#0. 刷新金币显示
        coinsCount = DataCtrl.Instance.coinsAmount;
        gameCoins.text = coinsCount.ToString();
     
        //设置文案
        levelUp.text = DataCtrl.Instance.localizationData.levelUp;
        startShoot.text = DataCtrl.Instance.localizationData.startShooting;
        warningText.text = DataCtrl.Instance.localizationData.warning;

        //进入闯关的入口判定
        if (DataCtrl.Instance.currentStage >= 19)   //是否完成20关
        {
            // Endless unlocks once currentStage reaches 19, the stage the HUD displays as 20;
            // below that the button is disabled and the hint text is filled with the next
            // displayed stage number.
            btnEndless.interactable = true;
            endlessOpenText.gameObject.SetActive(false);
        }
        else
        {
            btnEndless.interactable = false;
            endlessOpenText.gameObject.SetActive(true);
            endlessOpenText.text = UtilsCtrl.Instance.GetLocalizeData(DataCtrl.Instance.localizationData.endlessOpen, DataCtrl.Instance.currentStage + 1);
        }

        // Runs after the localized texts are set, so the best-score label built in ChangeMode uses
        // loaded localization data.
        ChangeMode(true);

        DataCtrl.Instance.stageSceneId = DataCtrl.Instance.currentScene;

        //离线奖励
        offline.GetComponent<OfflineReward>().ShowOfflineCoins(UtilsCtrl.Instance.GetOfflineTimeCount());

        // The pickup card is created once and parented under buff_obj. That places it among the
        // children HideBossBuff deactivates.
        buffInstance = Instantiate(buff_prefab);
        buffInstance.transform.parent = buff_obj.transform;
        buffInstance.SetActive(false);
    }

    public void ShowLoading(bool isShow)
    {
        loading.SetActive(isShow);
    }

    /// <summary>
    /// 模式切换(初始化游戏/游戏中切换)
    /// </summary>
    /// <param name="isInitGame"></param>
    public void ChangeMode(bool isInitGame)
    {
        // Mode 0 shows the skin of the current scene, the staged best score and an enabled skin
        // button. Mode 1 uses fixed skin index 13, the endless best score and disables the skin
        // button. Other modes change nothing.
        if (DataCtrl.Instance.currentMode == 0)
        {
            skinObj.GetComponent<SkinAnimEvent>().ShowSkin(DataCtrl.Instance.currentScene, isInitGame);
            gameBestScore.text = DataCtrl.Instance.localizationData.highestScore + ":" + DataCtrl.Instance.bestScore;
            btnSkin.interactable = true;
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            skinObj.GetComponent<SkinAnimEvent>().ShowSkin(13, isInitGame);
            gameBestScore.text = DataCtrl.Instance.localizationData.highestScore + ":" + DataCtrl.Instance.bestScoreEndless;
            btnSkin.interactable = false;
        }
    }

    /// <summary>
    /// Called at the start of a stage and again by GotoNextStage. It shows the pause button and
    /// stage panel first, then lays out the widgets for the stage type and starts the matching
    /// music and status.
    /// </summary>
    public void SetLevelInfo()
    {
        ShowPauseBtn(true);
        if (DataCtrl.Instance.currentMode == 0)
        {
            stageNow.text = (DataCtrl.Instance.currentStage + 1).ToString();
            stageNext.text = (DataCtrl.Instance.GetNextStage() + 1).ToString();
            // Stage type 1 is an ordinary stage: it shows the kill-progress bar and the next-stage
            // indicator and refreshes the percentage. Type 2 is a boss stage: it shows the boss
            // life bar and triggers the warning countdown through ChangeProgressMode(true).
            if (DataCtrl.Instance.stageLists[DataCtrl.Instance.currentStage].type == 1)
            {
                //当前关卡为普通关卡
                bossLeft.SetActive(false);
                nextObj.SetActive(true);
                lifeBar.gameObject.SetActive(false);
                stageBar.gameObject.SetActive(true);
                // bossRight is switched on here only when the following stage is a boss stage, and
                // switched off in the boss branch only when the following stage is ordinary.
                if (DataCtrl.Instance.stageLists[DataCtrl.Instance.GetNextStage()].type == 2)
                {
                    bossRight.SetActive(true);
                }
                RefreshStage();
                ChangeProgressMode(false);
            }
            else if (DataCtrl.Instance.stageLists[DataCtrl.Instance.currentStage].type == 2)
            {
                //当前关卡为boss关卡
                bossLeft.SetActive(true);
                nextObj.SetActive(false);
                lifeBar.gameObject.SetActive(true);
                stageBar.gameObject.SetActive(false);
                if (DataCtrl.Instance.stageLists[DataCtrl.Instance.GetNextStage()].type == 1)
                {
                    bossRight.SetActive(false);
                }
                ChangeProgressMode(true);
            }
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            // Endless stage numbers are shown one-based, so currentEndlessStage 0 reads "Stage:1".
            stageEndless.text = "Stage:" + (DataCtrl.Instance.currentEndlessStage + 1);
            //计算Endless开始时generation等数值
            if (isFirstGame == true)
            {
                endlessLifeBar.fillAmount = ((float)endlessLifeAmount) / endlessLifeTotal;
            }
            else
            {
                //从Endless关卡失败返回到loading界面重新匹配时，根据波次重新初始化generation数值
                GameObject.Find("ScriptsMgr").GetComponent<MyGame>().SetEnemyInterval();
                UtilsCtrl.Instance.InitEnemySize();
            }
        }
    }

    /// <summary>
    /// Doubles the run score, for example 120.5 to 241. Unlike AddScore, it also posts to the
    /// leaderboard and persists the best score and coins straight away.
    /// </summary>
    public void DoubleScore()
    {
        scoreCount *= 2;
        int scoreTmp = Mathf.CeilToInt(scoreCount);
        gameScore.text = scoreTmp.ToString();
        //实现数字放大缩小
        Sequence s = DOTween.Sequence();
        s.Append(gameScore.transform.DOScale(1.1f, 0.02f))
            .Append(gameScore.transform.DOScale(1.0f, 0.02f)).Play();
        if (DataCtrl.Instance.currentMode == 0)
        {
            // The best score is raised only when the new rounded score beats it. In both modes the
            // new best lives only in memory until SaveData writes it.
            if(DataCtrl.Instance.bestScore < scoreTmp)
            {
                DataCtrl.Instance.bestScore = scoreTmp;
                gameBestScore.text = DataCtrl.Instance.localizationData.highestScore + ":" + DataCtrl.Instance.bestScore;
            }
        }
        else if (DataCtrl.Instance.currentMode == 1 && DataCtrl.Instance.bestScoreEndless < scoreTmp)
        {
            DataCtrl.Instance.bestScoreEndless = scoreTmp;
            gameBestScore.text = DataCtrl.Instance.localizationData.highestScore + ":" + DataCtrl.Instance.bestScoreEndless;
        }
        PostLeaderboard();
        SaveData();
    }

    /// <summary>
    /// 游戏中获得分数增加
    /// </summary>
    /// <param name="scoreAdd"></param>
    public void AddScore(float scoreAdd)
    {
        scoreCount += scoreAdd;
        int scoreTmp = Mathf.CeilToInt(scoreCount);
        gameScore.text = scoreTmp.ToString();
        //实现数字放大缩小
        Sequence s = DOTween.Sequence();
        s.Append(gameScore.transform.DOScale(1.1f, 0.02f))
            .Append(gameScore.transform.DOScale(1.0f, 0.02f)).Play();
        if (DataCtrl.Instance.currentMode == 0)
        {
            if (DataCtrl.Instance.bestScore < scoreTmp)
            {
                DataCtrl.Instance.bestScore = scoreTmp;
                gameBestScore.text = DataCtrl.Instance.localizationData.highestScore + ":" + DataCtrl.Instance.bestScore;
            }
        }
        else if (DataCtrl.Instance.currentMode == 1 && DataCtrl.Instance.bestScoreEndless < scoreTmp)
        {
            DataCtrl.Instance.bestScoreEndless = scoreTmp;
            gameBestScore.text = DataCtrl.Instance.localizationData.highestScore + ":" + DataCtrl.Instance.bestScoreEndless;
        }
    }

    /// <summary>
    /// isGaming false adds to the displayed total without counting toward this run's currCoins.
    /// Neither the total nor the run count is saved here.
    /// </summary>
    public void AddCoins(int coinsAdd, bool isGaming = true)
    {
        coinsCount += coinsAdd;
        gameCoins.text = coinsCount.ToString();
        if (isGaming)
        {
            currCoins += coinsAdd;
        }
        CoinsAddEffect();
    }

    /// <summary>
    /// Coins granted outside a run: the total is written to DataCtrl and stored at once. The
    /// upgrade page is then refreshed so its buttons reflect the new balance.
    /// </summary>
    public void AddCoinsAndRefreshUpgrade(int coinsAdd)
    {
        coinsCount += coinsAdd;
        gameCoins.text = coinsCount.ToString();
        DataCtrl.Instance.coinsAmount = coinsCount;
        DataCtrl.Instance.WriteUserLocalIntData(DataObject.COINSAMOUNT, DataCtrl.Instance.coinsAmount);

        //刷新升级页面状态
        GameObject.Find("Canvas/StartObject/UpgradeObject").GetComponent<UpgradeAnimEvent>().OnBtnFunc(1);
        CoinsAddEffect();
    }

    /// <summary>
    /// Both coin paths end here, which pulses the coin label and takes a particle from ParticlePool
    /// for visual feedback.
    /// </summary>
    private void CoinsAddEffect()
    {
        //实现数字放大缩小
        Sequence s = DOTween.Sequence();
        s.Append(gameCoins.transform.DOScale(1.1f, 0.1f))
            .Append(gameCoins.transform.DOScale(1.0f, 0.1f)).Play();

        //金币获取反馈
        ParticlePool.Instance.Obtain(); 
    }

    public int GetCurrCoins()
    {
        return currCoins;
    }

    /// <summary>
    /// Posts the rounded-up score to the leaderboard call matching the current mode; other mode
    /// values post nothing.
    /// </summary>
    public void PostLeaderboard()
    {
        if (DataCtrl.Instance.currentMode == 0)
        {
            ELVOFENGameManager.Instance.PostToLeaderboard(Mathf.CeilToInt(scoreCount));
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            ELVOFENGameManager.Instance.PostEndlessToLeaderboard(Mathf.CeilToInt(scoreCount));
        }
    }

    /// <summary>
    /// GetScoreCount truncates, so a score of 10.4 is tested as 10 (doubled 20) even though the
    /// label shows 11. The result is true only when doubling would beat the mode's best score.
    /// </summary>
    public bool IsCanDoubleScore()
    {
        if (DataCtrl.Instance.currentMode == 0)
        {
            return GetScoreCount() * 2 > DataCtrl.Instance.bestScore;
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            return GetScoreCount() * 2 > DataCtrl.Instance.bestScoreEndless;
        }
        return false;
    }

    /// <summary>
    /// Copies the coin total into DataCtrl and stores it, along with the best score for the current
    /// mode only.
    /// </summary>
    public void SaveData()
    {
        DataCtrl.Instance.coinsAmount = coinsCount;
        if (DataCtrl.Instance.currentMode == 0)
        {
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.BESTSCORE, DataCtrl.Instance.bestScore);
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.BESTSCOREENDLESS, DataCtrl.Instance.bestScoreEndless);
        }
        DataCtrl.Instance.WriteUserLocalIntData(DataObject.COINSAMOUNT, DataCtrl.Instance.coinsAmount);
    }

    /// <summary>
    /// 进度条模式修改
    /// </summary>
    /// <param name="isToBossMode"></param>
    private void ChangeProgressMode(bool isToBossMode)
    {
        if (isToBossMode == true)
        {
            AudioCtrl.Instance.PlayBgm(AudioType.BGMBOSS);
            GameObject.Find("ScriptsMgr").GetComponent<MyGame>().setStatus(GameStatus.BOSSCOMMING);

            AudioCtrl.Instance.PlaySfx(AudioType.WARNING);
            warning.gameObject.SetActive(true);
            bossInitCd = DataCtrl.Instance.commonData.bossStageInitCD;
            timeWarning = Time.time;
            GameObject.Find("BossObject").GetComponent<BossCtrl>().Init();
        }
        else
        {
            AudioCtrl.Instance.PlayBgm(AudioType.BGMNORMAL);
            GameObject.Find("ScriptsMgr").GetComponent<MyGame>().SetBossMode(BossModeStatue.UNREADY);
            GameObject.Find("ScriptsMgr").GetComponent<MyGame>().setStatus(GameStatus.GAMING);
        }
    }

    /// <summary>
    /// 刷新关底阶段进度
    /// </summary>
    public void RefreshStage()
    {
        // Only staged mode shows kill progress. The kill count is capped at the stage's parm1, so
        // the bar never passes full. Example: parm1 50 and 13 kills give 0.26, shown as "26%". 60
        // kills are capped to 50 and show "100%". 1 of 3 shows "33.33%".
        if (DataCtrl.Instance.currentMode == 0)
        {
            int tmp = enemyKilledAmount;
            if (tmp > DataCtrl.Instance.stageLists[DataCtrl.Instance.currentStage].parm1)
            {
                tmp = DataCtrl.Instance.stageLists[DataCtrl.Instance.currentStage].parm1;
            }
            stageBar.fillAmount = tmp * 1.0f / DataCtrl.Instance.stageLists[DataCtrl.Instance.currentStage].parm1;
            progressText.text = Math.Round(stageBar.fillAmount * 100, 2) + "%";
        }
    }

    /// <summary>
    /// 刷新Endless的生命值，范围为0->endlessLifeTotal
    /// </summary>
    /// <param name="addLife"></param>
    /// <returns>返回当前生命值</returns>
    public int RefreshEndlessLife(int addLife)
    {
        endlessLifeAmount += addLife;
        if (endlessLifeAmount > endlessLifeTotal)
        {
            endlessLifeAmount = endlessLifeTotal;
        }
        else if (endlessLifeAmount <= 0)
        {
            endlessLifeAmount = 0;
        }
        endlessLifeBar.fillAmount = ((float)endlessLifeAmount) / endlessLifeTotal;
        return endlessLifeAmount;
    }

    /// <summary>
    /// On boss stages progressText, which otherwise holds the stage percentage, shows the boss's
    /// current life rounded to a whole number. The bar is the life fraction, for example 30 of 120
    /// gives 0.25.
    /// </summary>
    public void RefreshLife(float currLife, float totalLife)
    {
        lifeBar.fillAmount = currLife / totalLife;
        progressText.text = Mathf.RoundToInt(currLife) + string.Empty;
    }

    private void Update()
    {
        // The warning is hidden inside this block, so the condition becomes false again. The enemy
        // pool is cleared and the boss started only once per warning shown by ChangeProgressMode.
        if (warning.gameObject.activeInHierarchy == true && Time.time - timeWarning >= bossInitCd)
        {
            AudioCtrl.Instance.StopSfx(AudioType.WARNING);
            warning.gameObject.SetActive(false);
            EnemysPool.Instance.clear();
            GameObject.Find("BossObject").GetComponent<BossCtrl>().StartBossing();
        }
    }

    /// <summary>
    /// 显示暂停按钮及关卡信息
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowPauseBtn(bool isShow)
    {
        // Staged mode toggles the stage panel and endless mode toggles the endless life panel
        // along with the pause button.
        pause.gameObject.SetActive(isShow);
        if (DataCtrl.Instance.currentMode == 0)
        {
            stageObj.SetActive(isShow);
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            endlessLifeObj.SetActive(isShow);
        }
    }

    /// <summary>
    /// Truncates instead of rounding up, unlike the label and the leaderboard posts.
    /// </summary>
    public int GetScoreCount()
    {
        return (int)scoreCount;
    }

    /// <summary>
    /// 增加击杀数，达到数量后进入下一关
    /// </summary>
    /// <param name="isClear"></param>
    public void AddEnemyKilledAmount(bool isClear = false)
    {
        // isClear marks every spawned enemy of the wave as killed, so the kill condition below is
        // met in one call.
        if (isClear == true)
        {
            enemyKilledAmount = enemySmallAmount;
        }
        else
        {
            enemyKilledAmount++;
        }

        RefreshStage();

        // IsReachLvAmount runs first and, in endless mode, advances the stage itself, so the
        // currentMode check after it does not prevent that side effect. While the level-up text
        // is tweening, further kills start no second sequence.
        if (IsReachLvAmount() == true && enemyKilledAmount >= enemySmallAmount && DataCtrl.Instance.currentMode == 0 && !levelUp.transform.DOIsTweening())
        {
            if (isFirstGame == true)
            {
                isFirstGame = false;
            }

            // The level-up text is reset to y = -200 before each showing so every rise starts from
            // the same place.
            levelUp.transform.localPosition = new Vector3(levelUp.transform.localPosition.x, -200, levelUp.transform.localPosition.z);
            levelUp.gameObject.SetActive(true);
            // The text rises from -200 to 0 in 0.5s, holds for 1s, then leaves to 300 in 0.5s.
            // Counters reset and the stage advances once, after these 2s.
            DOTween.Sequence()
            .Append(levelUp.transform.DOLocalMoveY(0, 0.5f))         //上滑
            .Append(levelUp.transform.DOLocalMoveY(0, 1.0f))         //停留
            .Append(levelUp.transform.DOLocalMoveY(300, 0.5f))       //下滑
            .AppendCallback(delegate ()
            {
                levelUp.gameObject.SetActive(false);
                // Both counters are cleared before GotoNextStage so the next stage's progress
                // starts from zero.
                enemyKilledAmount = 0;
                enemySmallAmount = 0;
                GotoNextStage();
            }).SetTarget(levelUp.transform).Play();
        }
    }

    /// <summary>
    /// 跳转下一个场景
    /// </summary>
    public void GotoNextStage()
    {
        // Sets the shared level-up flag in UtilsCtrl before the stage changes.
        UtilsCtrl.Instance.islevelUp = true;
        if (DataCtrl.Instance.currentMode == 0)
        {
            // The completed stage index is posted before currentStage is advanced and saved. Stage
            // index 19, which displays as 20, triggers the achievement log.
            DataCtrl.Instance.stageSceneId = DataCtrl.Instance.currLevelSceneId;
            ELVOFENGameManager.Instance.PostLevelToLeaderboard(DataCtrl.Instance.currentStage);
            DataCtrl.Instance.currentStage = DataCtrl.Instance.GetNextStage();
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.CURRENTSTAGE, DataCtrl.Instance.currentStage);
            //log20关通关事件
            if (DataCtrl.Instance.currentStage == 19)
            {
                SdkCtrl.Instance.LogAchievedLevelEvent("20");
            }
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            // Endless mode only advances its stage index in memory; nothing is stored here.
            DataCtrl.Instance.currentEndlessStage = DataCtrl.Instance.GetNextEndlessStage();
        }
        // Re-lays out the HUD for the new stage, which also switches music and game status and may
        // start a boss warning.
        SetLevelInfo();
    }

    public bool IsReachLvAmount()
    {
        // enemySmallAmount counts spawned enemies weighted by size, compared with the stage total
        // from DataCtrl. In endless mode, reaching the total immediately resets the count and
        // advances the stage, so calling this method has side effects.
        bool isReach = enemySmallAmount >= DataCtrl.Instance.GetStageTotalEnemy();
        if (DataCtrl.Instance.currentMode == 0)
        {
            return isReach;
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            if (isReach == true)
            {
                enemySmallAmount = 0;
                isFirstGame = false;
                GotoNextStage();
            }
            return isReach;
        }
        return isReach;
    }

    /// <summary>
    /// Weights each spawned enemy by size: size 2 counts 4, size 1 counts 2, size 0 counts 1, and
    /// any other size counts nothing. Example: two size-1 enemies and one size-0 enemy add 5.
    /// </summary>
    public void setEnemySmallAmount(int enemySize)
    {
        if (enemySize == 2)
        {
            enemySmallAmount += 4;
        }
        else if (enemySize == 1)
        {
            enemySmallAmount += 2;
        }
        else if (enemySize == 0)
        {
            enemySmallAmount += 1;
        }
    }

    /// <summary>
    /// Deactivates every child of buff_obj, which includes the shared pickup card as well as the
    /// buff icons.
    /// </summary>
    public void HideBossBuff()
    {
        for (int i = 0; i < buff_obj.transform.childCount; i++)
        {
            buff_obj.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void CreateBuff(BuffType buffType)
    {
        // spriteIndex maps each buff type to its entry in buff_sprites, indices 0 through 8.
        // Unknown types leave buff null, and nothing is shown.
        GameObject buff = null;
        string buffDescript = string.Empty;
        int spriteIndex = 0;
        switch (buffType)
        {
            case BuffType.ICE:
                buff = buff_ice;
                buffDescript = DataCtrl.Instance.localizationData.buff_ice;
                spriteIndex = 0;
                break;
            case BuffType.MAD:
                buff = buff_mad;
                buffDescript = DataCtrl.Instance.localizationData.buff_mad;
                spriteIndex = 1;
                break;
            case BuffType.DOUBLE:
                buff = buff_double;
                buffDescript = DataCtrl.Instance.localizationData.buff_double;
                spriteIndex = 2;
                break;
            case BuffType.PROTECT:
                buff = buff_protect;
                buffDescript = DataCtrl.Instance.localizationData.buff_protect;
                spriteIndex = 3;
                break;
            case BuffType.MOVE:
                buff = buff_move;
                buffDescript = DataCtrl.Instance.localizationData.buff_move;
                spriteIndex = 4;
                break;
            case BuffType.SMALL:
                buff = buff_small;
                buffDescript = DataCtrl.Instance.localizationData.buff_small;
                spriteIndex = 5;
                break;
            case BuffType.SATELLITE:
                buff = buff_satellite;
                buffDescript = DataCtrl.Instance.localizationData.buff_satellite;
                spriteIndex = 6;
                break;
            case BuffType.BIG:
                buff = buff_big;
                buffDescript = DataCtrl.Instance.localizationData.buff_big;
                spriteIndex = 7;
                break;
            case BuffType.SLOW:
                buff = buff_slow;
                buffDescript = DataCtrl.Instance.localizationData.buff_slow;
                spriteIndex = 8;
                break;
            default:
                break;
        }
        if (buff != null)
        {
            // This completes the sequences left on the shared card by an earlier pickup, so that
            // pickup's slot starts now and its sequences cannot move or hide this pickup's card.
            buffInstance.transform.DOKill(true);
            // The card restarts from y = -600 at normal size and rotation so each pickup animates
            // from the same state.
            buffInstance.transform.localPosition = new Vector3(0, -600, 0);
            buffInstance.transform.localEulerAngles = Vector3.zero;
            buffInstance.transform.localScale = Vector3.one;
            buffInstance.GetComponent<Image>().sprite = buff_sprites[spriteIndex];
            buffInstance.transform.GetChild(0).GetComponent<Text>().text = buffDescript;
            buffInstance.SetActive(true);

            // Two sequences run side by side for 1.1 s. This one grows the card for 1 s, then
            // moves it onto the buff icon in 0.1 s. SetUpdate(true) runs both on unscaled time, so
            // they keep playing while Time.timeScale is 0.
            DOTween.Sequence()
            .Append(buffInstance.transform.DOScale(1.05f, 1f))
            .Append(buffInstance.transform.DOLocalMove(buff.transform.localPosition, 0.1f))
            .SetTarget(buffInstance.transform)
            .Play()
            .SetUpdate(true);
            // The move targets the position captured just above, (0, -600, 0), so the card holds
            // still for 1 s. It then shrinks to 0.4 as the other sequence moves it. At the end the
            // buff's own Init is called and the card is hidden.
            DOTween.Sequence()
            .Append(buffInstance.transform.DOLocalMove(buffInstance.transform.localPosition, 1f))
            .Append(buffInstance.transform.DOScale(0.4f, 0.1f))
            .OnComplete(() =>
            {
                buff.GetComponent<Buff>().Init();
                buffInstance.SetActive(false);
            })
            .SetTarget(buffInstance.transform)
            .Play()
            .SetUpdate(true);
        }
    }

    /// <summary>
    /// Maps the buff type to its icon and passes the remaining share of the timer: a fillAmount of
    /// 0.25 reaches Buff.UpdateBuff as 0.75. Unknown types are ignored.
    /// </summary>
    public void UpdateBuff(BuffType buffType, float fillAmount)
    {
        GameObject buff = null;
        switch (buffType)
        {
            case BuffType.ICE:
                buff = buff_ice;
                break;
            case BuffType.MAD:
                buff = buff_mad;
                break;
            case BuffType.DOUBLE:
                buff = buff_double;
                break;
            case BuffType.PROTECT:
                buff = buff_protect;
                break;
            case BuffType.MOVE:
                buff = buff_move;
                break;
            case BuffType.SMALL:
                buff = buff_small;
                break;
            case BuffType.SATELLITE:
                buff = buff_satellite;
                break;
            case BuffType.BIG:
                buff = buff_big;
                break;
            case BuffType.SLOW:
                buff = buff_slow;
                break;
            default:
                break;
        }
        if (buff != null)
        {
            buff.GetComponent<Buff>().UpdateBuff(1 - fillAmount);
        }
    }
}
