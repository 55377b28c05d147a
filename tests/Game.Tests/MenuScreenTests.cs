/*
 * Drives the upgrade, skin, mode, game-over and daily sign-in screens with typed commands, then
 * checks the printed screen text, the DataCtrl fields in memory and the values written to the
 * prefs file. Each test starts its own session from prefs lines it writes, so coins, levels and
 * counters begin at known values. Waits of half a second let a panel finish opening or closing
 * before the next click reaches it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameSession;

public class MenuScreenTests
{
    const string Upgrade = "Canvas/StartObject/UpgradeObject";

    [Fact]
    public void BuyingAnUpgradePaysFromShownAndSavedCoinsAndRaisesLevelAndDps()
    {
        // Starting from 200 coins, buying upgrade index 1 (fire power) leaves 135, so the first
        // level costs 65; the untouched coins bonus also shows 65 as its first cost.
        Start(Prefs("CoinsAmount i 200\n"));
        float dps = DataCtrl.Instance.GetDps();
        string shown = Run("click " + Upgrade + " OnBtnUpgrade 1\nshow");

        // The level shown is the stored level plus one: firePowerLv is 1 here, and untouched
        // upgrades read Level 1 at stored level 0.
        Assert.Contains(Upgrade + "/firePowerLevel: Fire Power Level 2", shown);
        Assert.Contains(Upgrade + "/firePowerCost: 85", shown);
        Assert.Contains(Upgrade + "/fireSpeedLevel: Fire Speed Level 1", shown);
        Assert.Contains(Upgrade + "/coinsBonusCost: 65", shown);
        Assert.Contains(Upgrade + "/offlineBonusLevel: Offline Bonus Level 1", shown);
        Assert.Contains("Canvas/gameCoins: 135", shown);
        Assert.Equal(1, DataCtrl.Instance.firePowerLv);
        Assert.True(DataCtrl.Instance.GetDps() > dps);
        // Saved reads the prefs file itself, so this proves the purchase was written to disk and
        // not only held in memory.
        Assert.Equal("135", Saved("CoinsAmount"));
        Assert.Equal("1", Saved("FirePowerLv"));
    }

    [Fact]
    public void UpgradeRefusedAtLastLevelOrWithTooFewCoinsAndWhileARoundRuns()
    {
        // The test treats FireSpeedLv 24 as the last level: its cost and the tip both read MAX,
        // and a click on index 0 leaves the level at 24.
        Start(Prefs("CoinsAmount i 100\nFireSpeedLv i 24\n"));
        string shown = Run("show\nclick " + Upgrade + " OnBtnUpgrade 0\nshow");
        Assert.Contains(Upgrade + "/fireSpeedCost: MAX", shown);
        Assert.Contains(Upgrade + "/tips: MAX", shown);
        Assert.Equal(24, DataCtrl.Instance.fireSpeedLv);

        // Set in memory only, to a level whose next cost the test expects to exceed the 100 coins
        // held, so the refusal comes from coins and not from the level cap.
        DataCtrl.Instance.coinsUpgradeLv = 5;
        shown = Run("click " + Upgrade + " OnBtnUpgrade 2\nshow");
        Assert.Contains(Upgrade + "/tips: Not enough coins", shown);
        Assert.Equal(5, DataCtrl.Instance.coinsUpgradeLv);

        // Pressing on the game area starts a round; an upgrade clicked during it is refused, and
        // coins stay at 100 both in memory and on disk.
        Run("press 540 1500\nwait 1\nclick " + Upgrade + " OnBtnUpgrade 3");
        Assert.Equal(0, DataCtrl.Instance.offlineCoinsLv);
        Assert.Equal(100, DataCtrl.Instance.coinsAmount);
        Assert.Equal("100", Saved("CoinsAmount"));
    }

    [Fact]
    public void PickedSkinIsShownSavedAndUsedByTheNextRoundsBalls()
    {
        // SceneState_3 at 1 marks skin 3 as unlocked, so picking it succeeds.
        Start(Prefs("SceneState_3 i 1\n"));
        GameObject panel = Commands.Find("Canvas/SkinsObject");
        Run("click Canvas/SkinsObject BtnSkins\nwait 0.5\nclick Canvas/SkinsObject OnBtnSkin 3");
        Assert.True(panel.activeSelf);
        Assert.Equal("skin3", Commands.Find("Canvas/background").GetComponent<Image>().sprite.name);
        Assert.Equal("3", Saved("CurrentScene"));

        // A press on the panel outside its buttons closes it.
        Run("press 500 500 Canvas/SkinsObject\nrelease\nwait 0.5");
        Assert.False(panel.activeSelf);

        // Four seconds of play give balls time to appear; every active Enemy object must carry the
        // chosen skin's name.
        Run("press 540 1500\nwait 4");
        var balls = Host.AllObjects.Where(o => o.activeInHierarchy && o.GetComponent<Enemy>() != null).Select(o => o.name).ToList();
        Assert.NotEmpty(balls);
        Assert.All(balls, n => Assert.Equal("Scene3", n));
    }

    [Fact]
    public void LockedSkinTellsConditionAndProgressAndIsNotChosen()
    {
        Start(Prefs("BrokenBalls i 42\nDailyReward i 1\n"));
        string shown = Run("click Canvas/SkinsObject BtnSkins\nwait 0.5\nclick Canvas/SkinsObject OnBtnSkin 2\nshow");
        // The expected text holds a backslash and n, the form in which show prints the line break
        // between the condition and the progress count.
        Assert.Contains("Canvas/SkinsObject/unlockDesc: Break 100 balls to unlock\\n42/100", shown);
        shown = Run("click Canvas/SkinsObject OnBtnSkin 1\nshow");
        Assert.Contains("Canvas/SkinsObject/unlockDesc: Sign in 3 days to unlock\\n1/3", shown);
        // Neither locked pick changes the chosen skin or the level scene id; both stay 0.
        Assert.Equal(0, DataCtrl.Instance.currentScene);
        Assert.Equal(0, DataCtrl.Instance.currLevelSceneId);
    }

    [Fact]
    public void EndlessModeShowsSkin13AndLocksTheSkinButtonUntilClassicComesBack()
    {
        // CurrentStage 19 is enough to open endless mode, while 18 is refused in MenuTests;
        // CurrentScene 4 with SceneState_4 makes skin 4 the chosen one.
        Start(Prefs("CurrentStage i 19\nCurrentScene i 4\nSceneState_4 i 1\n"));
        Image background = Commands.Find("Canvas/background").GetComponent<Image>();
        Button btnSkin = Commands.Find("Canvas/StartObject/Menu/BtnSkin").GetComponent<Button>();
        Assert.Equal("skin4", background.sprite.name);

        // Switching to endless shows skin13 and sets currLevelSceneId to 13 whatever skin is
        // chosen, and the skin button is disabled; switching back brings skin 4 back.
        Run("click Canvas/StartObject/Menu/BtnMode OnBtnMode");
        Assert.Equal("skin13", background.sprite.name);
        Assert.Equal(13, DataCtrl.Instance.currLevelSceneId);
        Assert.False(btnSkin.interactable);

        Run("click Canvas/StartObject/Menu/BtnMode OnBtnMode");
        Assert.Equal("skin4", background.sprite.name);
        Assert.True(btnSkin.interactable);
    }

    [Fact]
    public void OverScreenGrantsSkinsReachedByBrokenBalls()
    {
        // 99 broken balls is one short of the 100 that skin 2 needs, so the round breaking any
        // ball unlocks Desert, while SceneState_5 is never written.
        Start(Prefs("BrokenBalls i 99\n"));
        string shown = Run("press 540 1500\nwait 30\nshow");
        Assert.Contains("Canvas/StartObject/OverPanel/Over/scoreText", shown);
        Assert.Contains("Canvas/dropText: You got\\nUnlocked: Desert", shown);
        Assert.Equal("1", Saved("SceneState_2"));
        Assert.Null(Saved("SceneState_5"));
    }

    [Fact]
    public void SigningInOnceADayGrantsTheAwardCountsAndSavesTheDay()
    {
        // Same yyyy-MM-dd form as the saved LastSignInTime value.
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        Start();
        // Read before signing in; on a fresh file coins start at 0, so after signing the coin
        // total equals this award.
        int coins = DataCtrl.Instance.GetSignInCoins();
        string shown = Run("click Canvas/DailyObject OnBtnDailys\nwait 0.5\nshow");
        Assert.Contains("Canvas/DailyObject/dayText: Day 1", shown);
        Assert.Contains("Canvas/DailyObject/awardText: X " + coins, shown);

        shown = Run("click Canvas/DailyObject OnBtnSignIn\nshow");
        Assert.Contains("Canvas/gameCoins: " + coins, shown);
        Assert.Contains("Canvas/DailyObject/dayText: Day 2", shown);
        Assert.Contains("Canvas/DailyObject/signText: Signed in today", shown);
        Assert.Equal("1", Saved("DailyReward"));
        Assert.Equal(today, Saved("LastSignInTime"));
        Assert.Equal(coins.ToString(), Saved("CoinsAmount"));

        // A second sign-in on the same day changes neither the count nor the coins.
        Run("click Canvas/DailyObject OnBtnSignIn");
        Assert.Equal(1, DataCtrl.Instance.dailyReward);
        Assert.Equal(coins, DataCtrl.Instance.coinsAmount);

        Run("press 500 500 Canvas/DailyObject\nrelease\nwait 0.5");
        Assert.False(Commands.Find("Canvas/DailyObject").activeSelf);
    }

    [Fact]
    public void SignInCountUnlocksVehiclesAndSkinsOfUnlockTypeOneOnlyWhenReached()
    {
        // A count of 2 with an old sign-in date lets one more sign-in happen today, raising the
        // count to 3; skin 1 and vehicles 1 and 5 unlock, while skins 4 and 2 and vehicle 8 stay
        // locked.
        Start(Prefs("DailyReward i 2\nLastSignInTime s 2000-01-01\n"));
        Run("click Canvas/DailyObject OnBtnDailys\nwait 0.5\nclick Canvas/DailyObject OnBtnSignIn");
        DataCtrl data = DataCtrl.Instance;
        Assert.Equal(1, data.GetSceneState(1));
        Assert.Equal(DataCtrl.CARSTATE.UNLOCK, data.GetCarState(1));
        Assert.Equal(DataCtrl.CARSTATE.UNLOCK, data.GetCarState(5));
        Assert.Equal(0, data.GetSceneState(4));
        Assert.Equal(DataCtrl.CARSTATE.LOCK, data.GetCarState(8));
        Assert.Equal(0, data.GetSceneState(2));
    }
}
