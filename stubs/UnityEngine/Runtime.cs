// Stand-in for Unity's engine: runtime services (Time, Input, Screen, Application, Debug, PlayerPrefs,
// Resources, TextAsset, Handheld).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Each frame advances a fixed 1/60 s in this stub, whatever the real time passed, while
        /// Unity measures each frame's real duration.
        /// </summary>
        internal const float FrameSeconds = 1f / 60f;
        internal static double scaledTime;

        public static float time { get { return (float)scaledTime; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameSeconds;
            deltaTime = FrameSeconds * timeScale;
            scaledTime += deltaTime;
        }

        internal static void Reset()
        {
            scaledTime = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.mousePos; } }
        /// <summary>
        /// Only button 0 is ever reported in this stub, while Unity also reports the other mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Host.mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !Host.mouseDown && Host.mousePrevDown; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 here, while Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum SystemLanguage
    {
        ChineseSimplified,
        ChineseTraditional,
        English,
        Japanese,
        Korean
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        // From the process's UI culture (Host keeps CurrentCulture invariant for number parsing).
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                string n = c.Name.ToLowerInvariant();
                // Only these five languages are told apart; any other culture gives English, where
                // Unity has values for many more languages.
                switch (c.TwoLetterISOLanguageName)
                {
                    case "zh":
                        return n.Contains("hant") || n.EndsWith("-tw") || n.EndsWith("-hk") || n.EndsWith("-mo")
                            ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "ko":
                        return SystemLanguage.Korean;
                    case "ja":
                        return SystemLanguage.Japanese;
                    default:
                        return SystemLanguage.English;
                }
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.Out.WriteLine("Handheld.Vibrate"); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        // The file under Host.ResourcesPath with that relative name and any extension (first match).
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(Host.ResourcesPath, Path.GetDirectoryName(path));
            string file = Path.GetFileName(path);
            // A missing folder makes GetFiles throw here, where Unity's Resources.Load returns
            // null; also, only TextAsset is built, so any other T comes back null.
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase))
                {
                    return new TextAsset(File.ReadAllText(f)) { name = file } as T;
                }
            }
            return null;
        }
    }

    public static class PlayerPrefs
    {
        // key -> (type 'i' or 's', value); loaded lazily from Host.PrefsPath, written by Save only.
        static Dictionary<string, KeyValuePair<char, string>> data;

        static Dictionary<string, KeyValuePair<char, string>> Data
        {
            get { return data ?? Load(); }
        }

        internal static void Drop() { data = null; }

        static Dictionary<string, KeyValuePair<char, string>> Load()
        {
            data = new Dictionary<string, KeyValuePair<char, string>>();
            if (!File.Exists(Host.PrefsPath))
            {
                return data;
            }
            foreach (string line in File.ReadAllLines(Host.PrefsPath))
            {
                string[] parts = line.Split('\t');
                data[parts[0]] = new KeyValuePair<char, string>(parts[1][0], parts[2]);
            }
            return data;
        }

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(Host.PrefsPath));
            Directory.CreateDirectory(dir);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> kv in Data)
            {
                sb.Append(kv.Key).Append('\t').Append(kv.Value.Key).Append('\t').Append(kv.Value.Value).Append('\n');
            }
            File.WriteAllText(Host.PrefsPath, sb.ToString());
        }

        static void Set(string key, char type, string value) { Data[key] = new KeyValuePair<char, string>(type, value); }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

        public static int GetInt(string key, int defaultValue)
        {
            return Data.TryGetValue(key, out KeyValuePair<char, string> v) && v.Key == 'i'
                ? int.Parse(v.Value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, 's', value); }

        public static string GetString(string key, string defaultValue)
        {
            return Data.TryGetValue(key, out KeyValuePair<char, string> v) && v.Key == 's' ? v.Value : defaultValue;
        }
    }
}
