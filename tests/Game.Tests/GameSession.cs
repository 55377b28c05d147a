using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Starts the game as play/ does, on a fresh PlayerPrefs file (or a given one, to test what lasts
/// between runs), and runs typed commands. Everything printed is kept in Log. The previous
/// session's prefs file is deleted when another one starts. Also reads what the game shows and saved.
/// </summary>
public static class GameSession
{
    public static StringWriter Log;
    static string lastPrefsPath;

    public static void Start(string prefsPath = null)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        Log = new StringWriter();
        Host.PrefsPath = prefsPath ?? Prefs("");
        if (lastPrefsPath != null && lastPrefsPath != Host.PrefsPath)
        {
            File.Delete(lastPrefsPath);
        }
        lastPrefsPath = Host.PrefsPath;
        Host.Reset();
        ResetStatics();
        Host.Seed(1);
        Host.SceneBuilder = Scene.Build;
        Capture(() =>
        {
            Host.LoadScene();
            Host.Step();
        });
    }

    /// <summary>
    /// A new PlayerPrefs file of the lines "Key type value" (spaces become tabs); returns its path.
    /// </summary>
    public static string Prefs(string lines)
    {
        string path = Path.Combine(Path.GetTempPath(), "arcade-test-" + Guid.NewGuid().ToString("N") + ".txt");
        File.WriteAllText(path, lines.Replace(" ", "\t"));
        return path;
    }

    /// <summary>
    /// The value saved for key in the session's prefs file, or null.
    /// </summary>
    public static string Saved(string key)
    {
        string line = File.ReadAllLines(Host.PrefsPath).FirstOrDefault(l => l.StartsWith(key + "\t"));
        return line == null ? null : line.Split('\t')[2];
    }

    /// <summary>
    /// Starts 100 s after the last run (more if the start itself took over a second) and returns the
    /// offline coins offered: 1 a second at level 0.
    /// </summary>
    public static int StartAwayAndReadOfflineCoins()
    {
        DateTime before = DateTime.Now;
        Start(Prefs("LastOfflineTime s " + before.AddSeconds(-100).ToString("o")));
        int away = 100 + (int)(DateTime.Now - before).TotalSeconds;
        string shown = Text("Canvas/OfflinePanel/offlineCoin");
        Assert.StartsWith("X ", shown);
        int coins = int.Parse(shown.Substring(2));
        Assert.InRange(coins, 100, away);
        return coins;
    }

    public static string Text(string path) { return Commands.Find(path).GetComponent<Text>().text; }
    public static bool On(string path) { return Commands.Find(path)?.activeInHierarchy == true; }
    public static GameStatus Status { get { return GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetStatus(); } }

    /// <summary>
    /// Runs the command lines and returns what they printed (Debug.Log lines included).
    /// </summary>
    public static string Run(string commands)
    {
        return Capture(() =>
        {
            foreach (string line in commands.Split('\n'))
            {
                Commands.Execute(line, Console.Out);
            }
        });
    }

    static string Capture(Action action)
    {
        TextWriter previous = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(previous);
        }
        Log.Write(output.ToString());
        return output.ToString();
    }

    /// <summary>
    /// Process-wide state of the game and the services outlives a scene: the data store, lazy
    /// singletons, pending ads, the store's test answers, tweens and the rewarded-ad flags start over.
    /// </summary>
    static void ResetStatics()
    {
        foreach (Assembly a in new[] { typeof(MyGame).Assembly, typeof(ELVOFENGameManager).Assembly })
        {
            foreach (Type t in a.GetTypes())
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsInitOnly && !f.IsLiteral && f.FieldType == t)
                    {
                        f.SetValue(null, null);
                    }
                    else if (!f.IsInitOnly && !f.IsLiteral && f.GetValue(null) is System.Collections.IList list)
                    {
                        list.Clear();
                    }
                }
            }
        }
        DG.Tweening.DOTween.Clear();
        Sdkbox.IAP.answerPaid = false;
        SdkCtrl.isRewarAdClosed = false;
        SdkCtrl.isRewardAdGiven = 0;
    }
}
