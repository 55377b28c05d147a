/// <summary>
/// UI texts of one language, read from Resources/language/*.json (LitJson maps each key onto the
/// member of the same name). Texts holding "{0}" get a number through UtilsCtrl.GetLocalizeData.
/// </summary>
public class Localization
{
    // Menus and round
    public string modeLevel;
    public string modeEndless;
    public string endlessOpen;
    public string startShooting;
    public string levelUp;
    public string warning;
    public string score;
    public string highestScore;
    public string tapContinue;
    public string coins;
    public string doubleCoins;
    public string restored;

    // Revive, chest, offline reward
    public string watchads;
    public string continues;
    public string revive;
    public string nothanks;
    public string open;
    public string skip;
    public string offlineReward;
    public string offlineTips;
    public string collect;

    // Vehicles
    public string survivability;
    public string coinsability;
    public string signInDay;
    public string continuousLoginDay;
    public string reviveTimes;
    public string doubleCoinsTimes;
    public string carDesc10;
    public string carDesc11;
    public string carDesc12;

    // Buffs
    public string buff_ice;
    public string buff_mad;
    public string buff_double;
    public string buff_protect;
    public string buff_move;
    public string buff_small;
    public string buff_satellite;
    public string buff_big;
    public string buff_slow;

    // Upgrade page
    public string fireSpeed;
    public string firePower;
    public string coinsBonus;
    public string offlineBonus;
    public string level;
    public string maxLevel;
    public string notEnoughCoins;

    // Scene skins (locked conditions)
    public string sceneSignIn;
    public string sceneScore;
    public string sceneBrokenBalls;

    // Daily sign-in
    public string signIn;
    public string signedIn;
    public string day;

    // Drop popup
    public string obtain;
    public string unlocked;
}
