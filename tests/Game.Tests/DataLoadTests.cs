/*
 * Checks that DataCtrl loads every CSV table, Common.json, the language file and the saved prefs
 * by reading the same resources from the test output folder and comparing. The first test writes
 * prefs to a new temp file before Start. The theory clears the singleton and loads again under a
 * chosen culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;
using static GameSession;

public class DataLoadTests
{
    static string Resource(string name)
    {
        // Resources are read from a Resources folder under the test binaries' directory.
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", name));
    }

    static int Rows(string name)
    {
        // Blank lines are skipped and one header line is subtracted: a header, three data lines
        // and a trailing newline give 3.
        return Resource(name + ".csv").Split('\n').Count(l => l.Trim().Length > 0) - 1;
    }

    [Fact]
    public void InitDataFillsEveryTableMapsTheJsonAndReadsSavedValues()
    {
        // A fresh file name per run keeps prefs from other runs out of this one.
        Host.PrefsPath = Path.Combine(Path.GetTempPath(), "arcade-data-" + Guid.NewGuid().ToString("N") + ".txt");
        Host.Reset();
        PlayerPrefs.SetInt(DataObject.COINSAMOUNT, 1234);
        PlayerPrefs.SetInt(DataObject.CURRENTSTAGE, 7);
        PlayerPrefs.SetString(DataObject.LASTSIGNINTIME, "2026-01-02");
        // The prefs must be saved to the file before Start, which loads them.
        PlayerPrefs.Save();
        Start(Host.PrefsPath);
        DataCtrl data = DataCtrl.Instance;

        // Each table has a row for each data line of its file.
        Assert.Equal(Rows("FireSpeed"), data.fireSpeeds.Count);
        Assert.Equal(Rows("FirePower"), data.firePowers.Count);
        Assert.Equal(Rows("CoinsUpgrade"), data.coinsUpgrades.Count);
        Assert.Equal(Rows("OfflineCoins"), data.offlineCoins.Count);
        Assert.Equal(Rows("SignAward"), data.signAwards.Count);
        Assert.Equal(Rows("SceneList"), data.sceneLists.Count);
        Assert.Equal(Rows("CarList"), data.carLists.Count);
        Assert.Equal(Rows("StageList"), data.stageLists.Count);
        Assert.Equal(Rows("BossConfig"), data.bossConfigs.Count);
        Assert.Equal(Rows("BonusBalls"), data.bonusBalls.Count);
        Assert.Equal(Rows("BossSkill"), data.bossSkills.Count);
        Assert.Equal(Rows("EndlessStage"), data.endlessStages.Count);
        Assert.Equal(Rows("EndlessProp"), data.endlessProps.Count);
        Assert.Equal(Rows("BounceBall"), data.bounceBalls.Count);
        Assert.Equal(Rows("ChestReward"), data.chestRewards.Count);
        // Row 12 of the car list has id 12.
        Assert.Equal(12, data.carLists[12].id);

        JsonData common = JsonMapper.ToObject(Resource("Common.json"));
        Assert.Equal((string)common["bulletSpeed"], data.commonData.bulletSpeed);
        Assert.Equal((int)common["maxEnemyActive"], data.commonData.maxEnemyActive);
        Assert.Equal(common["enemyRate"].Count, data.commonData.enemyRate.Length);
        JsonData en = JsonMapper.ToObject(Resource("language/en.json"));
        Assert.Equal((string)en["highestScore"], data.localizationData.highestScore);

        Assert.Equal(1234, data.coinsAmount);
        Assert.Equal(7, data.currentStage);
        Assert.Equal("2026-01-02", data.lastSignInTime);
        // Nothing was saved for the selected vehicle, so it stays 0.
        Assert.Equal(0, data.selectedTank);
    }

    // One row for each of DataCtrl's language choices: Simplified and Traditional Chinese, Korean,
    // Japanese, and English for any other system language. The device's number format (German
    // writes 1,2) leaves the tables' decimals as they are written.
    [Theory]
    [InlineData("zh-CN", "scn")]
    [InlineData("zh-TW", "tcn")]
    [InlineData("ko-KR", "kr")]
    [InlineData("ja-JP", "jp")]
    [InlineData("de-DE", "en")]
    public void DataCtrlLoadsTheLanguageFileOfTheSystemLanguage(string culture, string file)
    {
        Start();
        // The private static instance is cleared by reflection so that Instance builds a new
        // DataCtrl under the culture set next.
        typeof(DataCtrl).GetField("dataInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
        DataCtrl.Instance.InitData();
        // Both cultures go back to invariant before the asserts run, so a failure leaves no German
        // culture behind.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;

        JsonData text = JsonMapper.ToObject(Resource("language/" + file + ".json"));
        Assert.Equal((string)text["highestScore"], DataCtrl.Instance.localizationData.highestScore);
        Assert.Equal((string)text["warning"], DataCtrl.Instance.localizationData.warning);
        // The table value is read as 1.2 even though de-DE writes it as 1,2.
        Assert.Equal(1.2f, DataCtrl.Instance.firePowers[1].power);
    }
}
