using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    const string Settings = "Canvas/StartObject/Menu/Settings";
    const string Cars = "Canvas/CarObject";

    static string Prefs(string lines)
    {
        string path = Path.Combine(Path.GetTempPath(), "arcade-h39-" + Guid.NewGuid().ToString("N") + ".txt");
        File.WriteAllText(path, lines.Replace(" ", "\t"));
        return path;
    }

    static bool Music()
    {
        return GameObject.Find("AudioCtrl").GetComponents<AudioSource>()[(int)AudioType.BGMNORMAL].isPlaying;
    }

    [Fact]
    public void ModeSwitchMovesLabelAndBestScoreAndLastsToTheNextRun()
    {
        string prefs = Prefs("CurrentStage i 19\nBestScore i 12\nBestScoreEndless i 34\n");
        GameSession.Start(prefs);
        string switched = GameSession.Run("click Canvas/StartObject/Menu/BtnMode OnBtnMode\nshow");
        GameSession.Start(prefs);
        string next = GameSession.Run("show");

        foreach (string shown in new[] { switched, next })
        {
            Assert.Contains("Canvas/StartObject/Menu/BtnMode/modeText: Level Mode", shown);
            Assert.Contains("Canvas/StartObject/Menu/gameBestScore: Best:34", shown);
        }
        Assert.DoesNotContain("endlessOpenText", next);
    }

    [Fact]
    public void ModeButtonIsRefusedBeforeStageTwenty()
    {
        GameSession.Start(Prefs("CurrentStage i 18\n"));
        GameSession.Run("click Canvas/StartObject/Menu/BtnMode OnBtnMode");

        Assert.False(GameObject.Find("Canvas").GetComponent<UICtrl>().btnEndless.interactable);
        Assert.Equal(0, DataCtrl.Instance.currentMode);
    }

    [Fact]
    public void SettingsToggleOnlyWhileOpenAreSavedAndSoundOffStopsTheMusic()
    {
        GameSession.Start();
        Assert.True(Music());
        GameSession.Run("wait 0.5\nclick " + Settings + " BtnVibrate\nclick " + Settings + " BtnSound");
        Assert.Equal(0, DataCtrl.Instance.vibrate + DataCtrl.Instance.sountOff);

        GameSession.Run("click " + Settings + " BtnSettings\nwait 0.5\nclick " + Settings + " BtnVibrate\nclick " + Settings + " BtnSound");
        string saved = File.ReadAllText(GameSession.PrefsPath);
        Assert.Contains("Vibrate\ti\t1", saved);
        Assert.Contains("SoundOff\ti\t1", saved);
        Assert.False(Music());

        GameSession.Run("click " + Settings + " BtnSettings\nwait 0.5\nclick " + Settings + " BtnSound");
        Assert.Equal(1, DataCtrl.Instance.sountOff);
    }

    [Fact]
    public void VehicleListOpensPicksUnlockedShowsLockedConditionAndClosesOnOneTap()
    {
        GameSession.Start(Prefs("CarState_2 i 1\n"));
        string shown = GameSession.Run("click " + Cars + " BtnCars\nwait 0.5\nclick " + Cars + " OnBtnCar 2\nclick " + Cars + " OnBtnCar 3\nshow");

        Assert.True(Commands.Find(Cars + "/selected").activeSelf);
        Assert.Contains(Cars + "/unlockDesc: Revive 3 times", shown);
        Assert.Contains(Cars + "/Car3/Lock/Text: 0/3", shown);
        Assert.DoesNotContain("Car2/Lock", shown);
        Assert.Contains("SelectedTank\ti\t2", File.ReadAllText(GameSession.PrefsPath));
        Assert.True(Commands.Find("Character/Tank2").activeSelf);
        Assert.False(Commands.Find("Character/Tank0").activeSelf);

        GameSession.Run("click " + Cars + " BtnCars\nwait 0.5");
        Assert.False(Commands.Find(Cars).activeSelf);
        Assert.Equal(2, DataCtrl.Instance.selectedTank);
    }

    [Fact]
    public void PauseFreezesTimeAndMusicAndResumeRestoresBoth()
    {
        GameSession.Start();
        GameSession.Run("press 540 1500\nwait 1\nrelease\nclick Canvas/PausePanel OnBtnPause");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Music());

        GameSession.Run("click Canvas/PausePanel OnBtnResume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Music());
    }

    [Fact]
    public void FeedbackPanelOpensByItsButtonAndClosesByCloseOrByATouchOnIt()
    {
        GameSession.Start();
        GameObject panel = Commands.Find("Canvas/FeedbackObject");
        GameSession.Run("click Canvas/FeedbackObject SetActive true");
        Assert.True(panel.activeSelf);
        GameSession.Run("click Canvas/FeedbackObject Close");
        Assert.False(panel.activeSelf);

        GameSession.Run("click Canvas/FeedbackObject SetActive true\npress 540 960 Canvas/FeedbackObject\nrelease");
        Assert.False(panel.activeSelf);
        Assert.Equal(GameStatus.READY, GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetStatus());
    }
}
