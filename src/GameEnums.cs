/// <summary>
/// Phases of a round; a new MyGame starts in READY (the default value 0).
/// </summary>
public enum GameStatus
{
    READY = 0,
    ANIMATION,
    GAMING,
    GAMEPAUSE,
    GAMEOVER,
    BOSSREADY,
    BOSSCOMMING,
    BOSSING,
    IDEL
}

/// <summary>
/// Boss phase of a classic stage; UNREADY (0) is the default.
/// </summary>
public enum BossModeStatue
{
    UNREADY = 0,
    READY,
    BOSSGAMGING
}

/// <summary>
/// Compared with DataCtrl.currentMode.
/// </summary>
public enum GameMode
{
    CLASSIC = 0,
    ENDLESS = 1
}

/// <summary>
/// Index of the sound's AudioSource on AudioCtrl; the values run from 0 without gaps. The two music
/// names of each track share one value.
/// </summary>
public enum AudioType
{
    MUSIC01 = 0,
    BGMNORMAL = MUSIC01,
    MUSIC02 = 1,
    BGMBOSS = MUSIC02,
    SHOOT = 2,
    UISELECT = 3,
    UICOUNT = 4,
    UICOUNTDOWN = 5,
    WARNING = 6,
    COINPICK = 7,
    HITS = 8,
    HITM = 9,
    HITL = 10,
    BOOMS = 11,
    BOOMM = 12,
    BOOML = 13,
    BOOMXL = 14,
    IMPACKAIR = 15,
    IMPACKSTONE = 16
}

/// <summary>
/// Index into EnemyObject.specialObj past the four bonus balls (0-3) and the bounce ball (4).
/// </summary>
public enum NormalEnemy
{
    NORMAL = 5
}

public enum BallSize
{
    SMALL = 0,
    MID = 1,
    LARGE = 2
}

public enum EnemySize
{
    SMALL = 0,
    MID = 1,
    LARGE = 2
}

/// <summary>
/// What the pointer is over: the game area, a panel that closes on a touch elsewhere, or other UI
/// (which must not start a round).
/// </summary>
public enum TouchedType
{
    GAME = 0,
    UI,
    SKINPANEL,
    DAILYPANEL,
    CARPANEL,
    FEEDBACKPANEL
}

/// <summary>
/// ICE, MAD and DOUBLE index BonusBalls; the rest are the boss skills' buffs.
/// </summary>
public enum BuffType
{
    ICE = 1,
    MAD = 2,
    DOUBLE = 3,
    PROTECT,
    MOVE,
    SMALL,
    SATELLITE,
    BIG,
    SLOW
}

/// <summary>
/// Endless prop ids, rows of EndlessProp.
/// </summary>
public enum PropIds
{
    PROP_ICE = 0,
    PROP_BOOM = 1,
    PROP_MAD = 2,
    PROP_ADD_LIFE = 3
}

public enum OverType
{
    NONE = 0,
    PAUSE,
    OVER
}

public enum DoubleType
{
    COINS = 0,
    SCORE
}

/// <summary>
/// Where an interstitial ad is asked for.
/// </summary>
public enum BannerType
{
    OVER = 0,
    RESTART
}

/// <summary>
/// SceneList unlock types that DataCtrl.GetSceneUnlockList takes.
/// </summary>
public enum SceneUnlockType
{
    SCOREUNBREAKDROP = 2,
    BROKENBALLSNUM = 3
}

public enum DropType
{
    COIN = 0,
    CAR,
    SKIN,
    SPEEDLV,
    POWERLV,
    COINSLV,
    OFFLINELV,
    NOADSCOIN
}

/// <summary>
/// The coin particles' index among ParticlePool's pools.
/// </summary>
public enum ParticleType
{
    COINS = 2
}

/// <summary>
/// AnimState values of the list panels' animators.
/// </summary>
public enum ANIM_STATE
{
    SHOW = 1,
    HIDE = 2
}

public enum SettingState
{
    OPENING = 0,
    OPENED,
    CLOSING,
    CLOSED
}

/// <summary>
/// The billing request in progress.
/// </summary>
public enum IAPType
{
    NONE = 0,
    PURCHASE,
    RESTORE
}
