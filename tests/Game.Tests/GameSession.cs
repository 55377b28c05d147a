using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts the game as play/ does, on a fresh PlayerPrefs file (or a given one, to test what lasts
/// between runs), and runs typed commands. Everything printed is kept in Log. The previous
/// session's prefs file is deleted when another one starts.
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
        Host.PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "arcade-test-" + Guid.NewGuid().ToString("N") + ".txt");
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

    public static string PrefsPath
    {
        get { return Host.PrefsPath; }
    }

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
