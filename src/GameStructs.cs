using UnityEngine;

/// <summary>
/// A ball to spawn; a struct, so MyGame can reuse one value for both halves of a split.
/// </summary>
public struct EnemyData
{
    public bool isBounce;
    public Vector3 initPos;
    public int size;
    public float num;
    public float moveDis;
    public Vector3 rSpeed;
    public Vector3 hSpeed;
    public bool isBossEnemy;
    public int enemyId;
    public int bounceTimes;
}

public struct CoinData
{
    public int coin;
    public Vector3 initPos;
    public Vector3 hSpeed;
    public Vector3 rSpeed;
}

public struct PropData
{
    public int propId;
    public Vector3 initPos;
    public Vector3 hSpeed;
    public Vector3 rSpeed;
}

/// <summary>
/// A reward to grant and show: coins, a vehicle or skin id, an upgrade level.
/// </summary>
public struct DropData
{
    public DropType dropType;
    public int id;
    public int num;
}

/// <summary>
/// progress is the part still missing (1 = nothing done), current of total done.
/// </summary>
public struct ProgressData
{
    public float progress;
    public int current;
    public int total;
}

/// <summary>
/// The visible game plane in world units. The camera looks toward -z, so leftBorder is the larger x.
/// </summary>
public struct ScreenEdge
{
    public float leftBorder;
    public float rightBorder;
    public float topBorder;
    public float width;
    public float height;
    public float gamePosZ;
}

// Data rows read by DataCtrl, one field a column in file order.

public struct LocalAdsList
{
    public int id;
    public string gp;
    public string appstore;
}

public struct FireSpeed
{
    public int level;
    public int speed;
    public int cost;
}

public struct FirePower
{
    public int level;
    public float power;
    public int cost;
}

public struct CoinsUpgrade
{
    public int level;
    public float bonus;
    public int cost;
}

public struct OfflineCoins
{
    public int level;
    public float bonus;
    public int cost;
}

public struct SignAward
{
    public int id;
    public int type;
    public int award;
}

public struct SceneList
{
    public int id;
    public int type;
    public int parm1;
    public string desc;
}

public struct CarsList
{
    public int id;
    public int type;
    public int parm1;
    public string desc;
    public float shape_level;
    public float gold_level;
    public float parm2;
    public float parm3;
    public float parm4;
    public float parm5;
    public float parm6;
    public float parm7;
    public float parm8;
}

public struct StageList
{
    public int stageId;
    public int type;
    public int parm1;
    public int parm2;
    public int sceneId;
    public int degree;
    public float hardRate;
}

public struct BossConfig
{
    public int bossId;
    public int skillType;
    public float cd;
    public float param1;
    public float param2;
}

public struct BonusBalls
{
    public int ballId;
    public int ballType;
    public float lowRate;
    public float highRate;
    public float time;
    public float param1;
    public float param2;
}

public struct BossSkills
{
    public int skillId;
    public int skillType;
    public float time;
    public float lowRate;
    public float highRate;
    public float param1;
    public float param2;
}

public struct EndlessStage
{
    public int stage;
    public int type;
    public int number;
    public float maxNumRate;
    public float dpsRate;
    public float propRate;
    public float smallRate;
    public float middleRate;
    public float largeRate;
    public int enemyTotal;
    public float enemyInterval;
    public float bounceBallRate;
}

public struct EndlessProp
{
    public int propId;
    public int type;
    public float parm1;
    public float parm2;
    public float rate;
    public float rateSpecial;
}

public struct BounceBall
{
    public int bounceId;
    public int type;
    public int times;
    public float rate;
    public float reward;
    public float lowRate;
    public float highRate;
}

public struct ChestReward
{
    public int rewardId;
    public int type;
    public float rate;
}
