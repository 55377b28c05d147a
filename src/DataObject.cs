/// <summary>
/// PlayerPrefs keys. CARSTATE and SCENESTATE are prefixes joined with a vehicle or skin id.
/// </summary>
public static class DataObject
{
    public const string VIBRATE = "Vibrate";
    public const string SOUNDOFF = "SoundOff";
    public const string BESTSCORE = "BestScore";
    public const string BESTSCOREENDLESS = "BestScoreEndless";
    public const string COINSAMOUNT = "CoinsAmount";
    public const string FIRESPEEDLV = "FireSpeedLv";
    public const string FIREPOWERLV = "FirePowerLv";
    public const string COINSUPGRADELV = "CoinsUpgradeLv";
    public const string OFFLINECOINSLV = "OfflineCoinsLv";
    public const string CURRENTSCENE = "CurrentScene";
    /// <summary>
    /// Written once as yyyy-MM-dd, on the first run while it still reads "-".
    /// </summary>
    public const string REGISTERDATE = "RegisterDate";
    public const string LOGINTIME = "LoginTime";
    /// <summary>
    /// A yyyy-MM-dd day: yesterday adds one to CONTINUOUSLOGINDAYS, an older day resets it to 1,
    /// and today keeps it.
    /// </summary>
    public const string LASTLOGINTIME = "LastLoginTime";
    public const string CONTINUOUSLOGINDAYS = "ContinuousLoginDays";
    public const string LASTSIGNINTIME = "LastSignInTime";
    /// <summary>
    /// The count of sign-ins: modulo the SignAward rows it picks the next award, and type-1
    /// vehicles and skins unlock once their parm1 is at most this count.
    /// </summary>
    public const string DAILYREWARD = "DailyReward";
    public const string SELECTEDTANK = "SelectedTank";
    public const string CURRENTSTAGE = "CurrentStage";
    public const string CURRENTMODE = "CurrentMode";
    /// <summary>
    /// This and DOUBLEADSAMOUNT each grow by one when a revive ad or a double ad pays its reward.
    /// </summary>
    public const string VIDEOADSAMOUNT = "VideoAdsAmount";
    public const string DOUBLEADSAMOUNT = "DoubleAdsAmount";
    public const string BROKENBALLS = "BrokenBalls";
    public const string NOADS = "NoAds";
    public const string RESTORED = "Restored";
    public const string LOGINEVENT1 = "LoginEvent1";
    public const string LOGINEVENT3 = "LoginEvent3";
    public const string LOGINEVENT7 = "LoginEvent7";
    public const string CARSTATE = "CarState_";
    public const string SCENESTATE = "SceneState_";
    /// <summary>
    /// A round-trip ("o") time, rewritten every 60 frames; the capped gap to the next run's start
    /// is the offline time.
    /// </summary>
    public const string LASTOFFLINETIME = "LastOfflineTime";
}
