/*
 * Tests the store, restore and leaderboards through the Sdkbox.IAP test hooks: a purchase fails
 * unless answerPaid is set, and restore grants the products listed in IAP.owned. Start clears
 * answerPaid for each test, so a test wanting paid purchases sets it after starting. Over-screen
 * tests play with a held pointer until the wanted panel shows.
 */
using Xunit;
using static GameSession;

public class StoreTests
{
    const string NoAds = "Canvas/NoAdsObject";
    const string Over = "Canvas/StartObject/OverPanel/";

    /// <summary>
    /// Holds the pointer on the game area until the panel under OverPanel shows (at most 60 s),
    /// skipping a chest offer on the way.
    /// </summary>
    static void PlayUntil(string panel)
    {
        // At most 120 steps of half a second each, 60 s in all; a step either skips a chest offer
        // or keeps the pointer held half a second longer.
        for (int i = 0; i < 120 && !On(Over + panel); i++)
        {
            Run(On(Over + "Chest") ? "click " + Over + "Chest BtnSkip" : "press 540 1500\nwait 0.5");
        }
        // Ends the held press so the next commands do not start with the pointer still down.
        Run("release");
        Assert.True(On(Over + panel));
    }

    [Fact]
    public void StoreStartsInitializedAndShowsTheFourPrices()
    {
        Start();
        string shown = Run("click " + NoAds + " OnBtnNoAds\nclick Canvas/CarObject BtnCars\nshow");

        Assert.True(IAPManager.Instance.isInitialized);
        Assert.Contains(NoAds + "/buyObj/priceGift: $3.99", shown);
        Assert.Contains("Car10/BtnBuy/price: $0.99", shown);
        Assert.Contains("Car11/BtnBuy/price: $1.99", shown);
        Assert.Contains("Car12/BtnBuy/price: $4.99", shown);
    }

    [Fact]
    public void PurchasesAreRefusedFromTheStartAndGrantNothing()
    {
        Start();
        // With answerPaid false every purchase reports failure: nothing is saved, coins stay 0 and
        // the buy button is still shown.
        string output = Run("click " + NoAds + " OnBtnNoAds\nclick " + NoAds + " Buy gift_package\nclick Canvas/CarObject Buy Car1");

        Assert.Contains("IAP====>onFailure", output);
        Assert.Null(Saved("NoAds"));
        Assert.Null(Saved("CarState_10"));
        Assert.Equal(0, DataCtrl.Instance.coinsAmount);
        Assert.True(Commands.Find(NoAds + "/buyObj").activeSelf);
    }

    [Fact]
    public void PaidNoAdsGivesCoinsAndVehicleTenAndAPaidVehicleIsUnlockedInTheList()
    {
        Start();
        // Set after Start, since Start's reset puts it back to false.
        Sdkbox.IAP.answerPaid = true;
        Run("click " + NoAds + " OnBtnNoAds\nclick " + NoAds + " Buy gift_package");

        Assert.Equal("1", Saved("NoAds"));
        Assert.True(DataCtrl.Instance.coinsAmount >= 5000);
        Assert.Equal(DataCtrl.Instance.coinsAmount.ToString(), Saved("CoinsAmount"));
        Assert.Equal(DataCtrl.CARSTATE.UNLOCK, DataCtrl.Instance.GetCarState(10));
        Assert.False(Commands.Find(NoAds + "/buyObj").activeSelf);

        // Product CarN unlocks vehicle N plus 9: Car3 here gives vehicle 12, Car2 in the restore
        // test gives 11, and the failed Car1 leaves CarState_10 unset.
        Run("click Canvas/CarObject BtnCars\nwait 0.5\nclick Canvas/CarObject Buy Car3");
        Assert.Equal(DataCtrl.CARSTATE.UNLOCK, DataCtrl.Instance.GetCarState(12));
        Assert.False(Commands.Find("Canvas/CarObject/Car12/Lock").activeSelf);
        Assert.True(Commands.Find("Canvas/CarObject/Car11/Lock").activeSelf);
        Assert.False(Commands.Find("Canvas/CarObject/Car12/BtnBuy").activeSelf);
        Assert.True(Commands.Find("Canvas/CarObject/Car11/BtnBuy").activeSelf);
    }

    [Fact]
    public void RestoreGrantsOwnedProductsOnceAndNothingWhenNoneOwned()
    {
        Start();
        Run("click " + NoAds + " OnBtnNoAds\nclick " + NoAds + " Restore");
        // With nothing owned, restored, noAds and coins all stay 0, so their sum is 0, and the
        // restored panel still shows.
        Assert.Equal(0, DataCtrl.Instance.restored + DataCtrl.Instance.noAds + DataCtrl.Instance.coinsAmount);
        Assert.True(Commands.Find(NoAds + "/restoredObj").activeSelf);

        Sdkbox.IAP.owned.AddRange(new[] { "gift_package", "Car2" });
        Run("click " + NoAds + " Restore");
        int coins = DataCtrl.Instance.coinsAmount;
        Assert.True(coins >= 5000);
        Assert.Equal(1, DataCtrl.Instance.noAds);
        Assert.Equal("1", Saved("Restored"));
        Assert.Equal(DataCtrl.CARSTATE.UNLOCK, DataCtrl.Instance.GetCarState(10));
        Assert.Equal(DataCtrl.CARSTATE.UNLOCK, DataCtrl.Instance.GetCarState(11));
        Assert.False(Commands.Find(NoAds + "/restoredObj").activeSelf);

        // CloseDrop hides the drop text; a second restore grants nothing, so coins stay the same
        // and the drop text does not return.
        Run("click ScriptsMgr CloseDrop\nclick " + NoAds + " Restore");
        Assert.Equal(coins, DataCtrl.Instance.coinsAmount);
        Assert.False(Commands.Find("Canvas/dropText").activeSelf);
    }

    [Fact]
    public void ClassicPostsTheClearedStageAndTheScoreAtGameOverAndRankShowsThem()
    {
        Start();
        // The list entry is copied, changed and stored back, so the change reaches the list even
        // if StageList is a value type.
        StageList first = DataCtrl.Instance.stageLists[0];
        first.parm1 = 1;
        DataCtrl.Instance.stageLists[0] = first;
        PlayUntil("Revive");
        // Reviving clears stage 0, so currentStage becomes 1 and the level board gets 0 posted.
        Run("click " + Over + "Revive Reveie\nwait 4");
        Assert.Equal(1, DataCtrl.Instance.currentStage);
        Assert.Contains("Leaderboard level: posted 0", Log.ToString());

        PlayUntil("Over");
        string score = Text("Canvas/gameScore");
        Assert.Contains("Leaderboard classic: posted " + score + " ", Log.ToString());
        // Restart returns to the menu, and the rank button prints both boards with the values
        // posted during play.
        string boards = Run("click " + Over + "Over Restart\nwait 0.5\nclick Canvas/StartObject/Menu/BtnRank onBntRank");
        Assert.Contains("Leaderboard classic: " + score + "\n", boards);
        Assert.Contains("Leaderboard level: 0\n", boards);
    }
}
