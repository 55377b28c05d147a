/*
 * Holds tuning values as public fields, several of them strings that callers parse themselves.
 * Emitter, for example, parses emitterMoveSpeed with the invariant culture and uses fsMax and
 * initFireSpeed to cap and space its fire.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CommonData
{
    public string[] initHeight;
    
    public string initVelocityX;

    public string[] initAngularVelocityY;

    public string[] moveDis;

    public string enemyInterval;

    public string enemyPeriod;

    public int[] enemyRate;

    public int initFireSpeed;
    
    public string bulletSpeed;

    public string emitterMoveSpeed;

    /// <summary>
    /// Upper bound on emit slots in Emitter.SetBullets; fire speed above it becomes extra bullets
    /// per slot instead of shorter intervals.
    /// </summary>
    public int fsMax;

    public string dpsRate;

    public string totalNumParm;

    public int totalNumParmStage;

    public string initDpsRate;
    
    public int initLowDpsBallCount;

    public string normalDpsRate;
    
    public string hardDpsRate;

    public string hardRate;

    public int maxEnemyActive;

    public string coinsBaojiRate;

    public string coinsExtraRate;

    public string coinsCountRate;

    public string coinsStayTime;

    public int ballsToBossStage;

    public string bossLifeRate1;

    public string bossLifeRate2;

    public int bossStageInitCD;

    public string bossCommSkillTime;

    public string bossEnemyParm;
    
    public int offlineCoinsBase;
        
    public int offlineTimeCountMax;
    
    public string coinsCountRateEndless;
    
}
