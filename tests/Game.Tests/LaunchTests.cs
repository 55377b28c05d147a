/*
 * Starts the game on a fresh prefs file, prints the screen and checks the menu's coin, best-score,
 * mode and endless-lock texts against the English strings in the bundled en.json.
 */
using System.IO;
using LitJson;
using Xunit;
using static GameSession;

public class LaunchTests
{
    [Fact]
    public void MenuShowsCoinsBestScoreModeAndEndlessLock()
    {
        Start();
        string shown = Run("show");
        JsonData en = JsonMapper.ToObject(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "language", "en.json")));

        Assert.Contains("Canvas/gameCoins: 0", shown);
        Assert.Contains("Canvas/StartObject/Menu/gameBestScore: " + (string)en["highestScore"] + ":0", shown);
        Assert.Contains("Canvas/StartObject/Menu/BtnMode/modeText: " + (string)en["modeEndless"], shown);
        // The endlessOpen string holds a {0} placeholder, which the menu fills with 1 on a fresh
        // start.
        Assert.Contains("Canvas/StartObject/Menu/BtnMode/endlessOpenText: " + ((string)en["endlessOpen"]).Replace("{0}", "1"), shown);
    }
}
