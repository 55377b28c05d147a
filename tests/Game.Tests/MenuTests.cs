/*
 * Exercises the menu's mode switch, settings toggles, vehicle list, pause and feedback panel
 * through typed commands, checking printed text, DataCtrl fields, audio state and the prefs file.
 * The mode test starts twice on one prefs file to see what survives a restart.
 */
using UnityEngine;
using Xunit;
using static GameSession;

public class MenuTests
{
    const string Settings = "Canvas/StartObject/Menu/Settings";
    const string Cars = "Canvas/CarObject";

    /// <summary>
    /// Picks the AudioSource whose position on AudioCtrl equals the BGMNORMAL value of AudioType.
    /// </summary>
    static bool Music()
    {
        return GameObject.Find("AudioCtrl").GetComponents<AudioSource>()[(int)AudioType.BGMNORMAL].isPlaying;
    }

    [Fact]
    public void ModeSwitchMovesLabelAndBestScoreAndLastsToTheNextRun()
    {
        // Both Start calls get the same path, so the file is not deleted between them and the
        // second run loads what the first saved.
        string prefs = Prefs("CurrentStage i 19\nBestScore i 12\nBestScoreEndless i 34\n");
        Start(prefs);
        string switched = Run("click Canvas/StartObject/Menu/BtnMode OnBtnMode\nshow");
        Start(prefs);
        string next = Run("show");

        foreach (string shown in new[] { switched, next })
        {
            Assert.Contains("Canvas/StartObject/Menu/BtnMode/modeText: Level Mode", shown);
            // After the switch the best score reads the endless value 34, not the classic 12, in
            // this run and in the next.
            Assert.Contains("Canvas/StartObject/Menu/gameBestScore: Best:34", shown);
        }
        Assert.DoesNotContain("endlessOpenText", next);
    }

    [Fact]
    public void ModeButtonIsRefusedBeforeStageTwenty()
    {
        // At stage 18 the mode button is disabled and currentMode stays 0.
        Start(Prefs("CurrentStage i 18\n"));
        Run("click Canvas/StartObject/Menu/BtnMode OnBtnMode");

        Assert.False(GameObject.Find("Canvas").GetComponent<UICtrl>().btnEndless.interactable);
        Assert.Equal(0, DataCtrl.Instance.currentMode);
    }

    [Fact]
    public void SettingsToggleOnlyWhileOpenAreSavedAndSoundOffStopsTheMusic()
    {
        Start();
        Assert.True(Music());
        Run("wait 0.5\nclick " + Settings + " BtnVibrate\nclick " + Settings + " BtnSound");
        // Before Settings is opened the toggles do nothing, so both values are still 0.
        Assert.Equal(0, DataCtrl.Instance.vibrate + DataCtrl.Instance.sountOff);

        // BtnSettings opens the panel; only then do the toggles save 1 and does sound off stop the
        // music.
        Run("click " + Settings + " BtnSettings\nwait 0.5\nclick " + Settings + " BtnVibrate\nclick " + Settings + " BtnSound");
        Assert.Equal("1", Saved("Vibrate"));
        Assert.Equal("1", Saved("SoundOff"));
        Assert.False(Music());

        // The second BtnSettings click closes the panel, so the following sound click is ignored
        // and sountOff stays 1.
        Run("click " + Settings + " BtnSettings\nwait 0.5\nclick " + Settings + " BtnSound");
        Assert.Equal(1, DataCtrl.Instance.sountOff);
    }

    [Fact]
    public void VehicleListOpensPicksUnlockedShowsLockedConditionAndClosesOnOneTap()
    {
        // CarState_2 at 1 unlocks vehicle 2, so picking it selects Tank2, while picking locked
        // vehicle 3 only shows its condition and 0/3 progress.
        Start(Prefs("CarState_2 i 1\n"));
        string shown = Run("click " + Cars + " BtnCars\nwait 0.5\nclick " + Cars + " OnBtnCar 2\nclick " + Cars + " OnBtnCar 3\nshow");

        Assert.True(Commands.Find(Cars + "/selected").activeSelf);
        Assert.Contains(Cars + "/unlockDesc: Revive 3 times", shown);
        Assert.Contains(Cars + "/Car3/Lock/Text: 0/3", shown);
        Assert.DoesNotContain("Car2/Lock", shown);
        Assert.Equal("2", Saved("SelectedTank"));
        Assert.True(Commands.Find("Character/Tank2").activeSelf);
        Assert.False(Commands.Find("Character/Tank0").activeSelf);

        // Clicking BtnCars again closes the list and keeps vehicle 2 selected.
        Run("click " + Cars + " BtnCars\nwait 0.5");
        Assert.False(Commands.Find(Cars).activeSelf);
        Assert.Equal(2, DataCtrl.Instance.selectedTank);
    }

    [Fact]
    public void PauseFreezesTimeAndMusicAndResumeRestoresBoth()
    {
        Start();
        // Pause needs a running round, so one is started first; pausing sets timeScale to 0 and
        // stops the music.
        Run("press 540 1500\nwait 1\nrelease\nclick Canvas/PausePanel OnBtnPause");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Music());

        Run("click Canvas/PausePanel OnBtnResume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Music());

        string shown = Run("press 540 1500\nwait 3\nrelease\nclick Canvas/PausePanel OnBtnPause\nshow");
        string score = Text("Canvas/gameScore");
        Assert.NotEqual("0", score);
        // The trailing line break makes the match exact, so a longer number beginning with the
        // same digits would fail.
        Assert.Contains("Canvas/PausePanel/score: " + score + "\n", shown);
    }

    [Fact]
    public void FeedbackPanelOpensByItsButtonAndClosesByCloseOrByATouchOnIt()
    {
        Start();
        GameObject panel = Commands.Find("Canvas/FeedbackObject");
        Run("click Canvas/FeedbackObject SetActive true");
        Assert.True(panel.activeSelf);
        Run("click Canvas/FeedbackObject Close");
        Assert.False(panel.activeSelf);

        // A touch on the open panel closes it, and the status stays READY, so the touch does not
        // start a round.
        Run("click Canvas/FeedbackObject SetActive true\npress 540 960 Canvas/FeedbackObject\nrelease");
        Assert.False(panel.activeSelf);
        Assert.Equal(GameStatus.READY, Status);
    }
}
