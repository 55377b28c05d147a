using System.IO;
using UnityEngine;
using Xunit;

public class StoreTests
{
    const string NoAds = "Canvas/NoAdsObject";
    const string Over = "Canvas/StartObject/OverPanel/";

    static string Saved()
    {
        return File.ReadAllText(GameSession.PrefsPath);
    }

    /// <summary>
    /// Holds the pointer on the game area until the panel under OverPanel shows (at most 60 s),
    /// skipping a chest offer on the way.
    /// </summary>
    static void PlayUntil(string panel)
    {
        for (int i = 0; i < 120 && !Commands.Find(Over + panel).activeInHierarchy; i++)
        {
            GameSession.Run(Commands.Find(Over + "Chest").activeInHierarchy ? "click " + Over + "Chest BtnSkip" : "press 540 1500\nwait 0.5");
        }
        GameSession.Run("release");
        Assert.True(Commands.Find(Over + panel).activeInHierarchy);
    }

    static string Score()
    {
        return GameObject.Find("Canvas").GetComponent<UICtrl>().gameScore.text;
    }

    [Fact]
    public void StoreStartsInitializedAndShowsTheFourPrices()
    {
        GameSession.Start();
        string shown = GameSession.Run("click " + NoAds + " OnBtnNoAds\nclick Canvas/CarObject BtnCars\nshow");

        Assert.True(IAPManager.Instance.isInitialized);
        Assert.Contains(NoAds + "/buyObj/priceGift: $3.99", shown);
        Assert.Contains("Car10/BtnBuy/price: $0.99", shown);
        Assert.Contains("Car11/BtnBuy/price: $1.99", shown);
        Assert.Contains("Car12/BtnBuy/price: $4.99", shown);
    }

    [Fact]
    public void PurchasesAreRefusedFromTheStartAndGrantNothing()
    {
        GameSession.Start();
        string output = GameSession.Run("click " + NoAds + " OnBtnNoAds\nclick " + NoAds + " Buy gift_package\nclick Canvas/CarObject Buy Car1");

        Assert.Contains("IAP====>onFailure", output);
        Assert.DoesNotContain("NoAds", Saved());
        Assert.DoesNotContain("CarState_10", Saved());
        Assert.Equal(0, DataCtrl.Instance.coinsAmount);
        Assert.True(Commands.Find(NoAds + "/buyObj").activeSelf);
    }

    [Fact]
    public void PaidNoAdsGivesCoinsAndVehicleTenAndAPaidVehicleIsUnlockedInTheList()
    {
        GameSession.Start();
        Sdkbox.IAP.answerPaid = true;
        GameSession.Run("click " + NoAds + " OnBtnNoAds\nclick " + NoAds + " Buy gift_package");

        Assert.Contains("NoAds\ti\t1", Saved());
        Assert.True(DataCtrl.Instance.coinsAmount >= 5000);
        Assert.Contains("CoinsAmount\ti\t" + DataCtrl.Instance.coinsAmount, Saved());
        Assert.Equal(DataCtrl.CARSTATE.UNLOCK, DataCtrl.Instance.GetCarState(10));
        Assert.False(Commands.Find(NoAds + "/buyObj").activeSelf);

        GameSession.Run("click Canvas/CarObject BtnCars\nwait 0.5\nclick Canvas/CarObject Buy Car3");
        Assert.Equal(DataCtrl.CARSTATE.UNLOCK, DataCtrl.Instance.GetCarState(12));
        Assert.False(Commands.Find("Canvas/CarObject/Car12/Lock").activeSelf);
        Assert.True(Commands.Find("Canvas/CarObject/Car11/Lock").activeSelf);
    }

    [Fact]
    public void RestoreGrantsOwnedProductsOnceAndNothingWhenNoneOwned()
    {
        GameSession.Start();
        GameSession.Run("click " + NoAds + " OnBtnNoAds\nclick " + NoAds + " Restore");
        Assert.Equal(0, DataCtrl.Instance.restored + DataCtrl.Instance.noAds + DataCtrl.Instance.coinsAmount);
        Assert.True(Commands.Find(NoAds + "/restoredObj").activeSelf);

        Sdkbox.IAP.owned.AddRange(new[] { "gift_package", "Car2" });
        GameSession.Run("click " + NoAds + " Restore");
        int coins = DataCtrl.Instance.coinsAmount;
        Assert.True(coins >= 5000);
        Assert.Equal(1, DataCtrl.Instance.noAds);
        Assert.Contains("Restored\ti\t1", Saved());
        Assert.Equal(DataCtrl.CARSTATE.UNLOCK, DataCtrl.Instance.GetCarState(10));
        Assert.Equal(DataCtrl.CARSTATE.UNLOCK, DataCtrl.Instance.GetCarState(11));
        Assert.False(Commands.Find(NoAds + "/restoredObj").activeSelf);

        GameSession.Run("click ScriptsMgr CloseDrop\nclick " + NoAds + " Restore");
        Assert.Equal(coins, DataCtrl.Instance.coinsAmount);
        Assert.False(Commands.Find("Canvas/dropText").activeSelf);
    }

    [Fact]
    public void ClassicPostsTheClearedStageAndTheScoreAtGameOverAndRankShowsThem()
    {
        GameSession.Start();
        StageList first = DataCtrl.Instance.stageLists[0];
        first.parm1 = 1;
        DataCtrl.Instance.stageLists[0] = first;
        PlayUntil("Revive");
        GameSession.Run("click " + Over + "Revive Reveie\nwait 4");
        Assert.Equal(1, DataCtrl.Instance.currentStage);
        Assert.Contains("Leaderboard level: posted 0", GameSession.Log.ToString());

        PlayUntil("Over");
        string score = Score();
        Assert.Contains("Leaderboard classic: posted " + score + " ", GameSession.Log.ToString());
        string boards = GameSession.Run("click " + Over + "Over Restart\nwait 0.5\nclick Canvas/StartObject/Menu/BtnRank onBntRank");
        Assert.Contains("Leaderboard classic: " + score + "\n", boards);
        Assert.Contains("Leaderboard level: 0\n", boards);
    }
}
