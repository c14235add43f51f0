// Stand-in for Unity's environment classes: Time, Screen, Input, Application, PlayerPrefs (kept in
// a file), Debug and Resources (host-registered assets, files under the program's Resources folder,
// blank placeholders for art and sound).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
        public static float time => (float)World.s_Time;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        internal static Rect? s_SafeArea;
        public static Rect safeArea => s_SafeArea ?? new Rect(0, 0, width, height);
    }

    public enum KeyCode { None, Escape, Space, Return }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        /// <summary>Keys that went down in this frame.</summary>
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
    }

    public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional, French, German, Japanese, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Recorded and printed; no browser is opened.</summary>
        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Console.WriteLine("[OpenURL] " + url);
        }

        /// <summary>Recorded and printed; the program keeps running.</summary>
        public static void Quit()
        {
            Engine.QuitCount++;
            Console.WriteLine("[Quit]");
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        internal static string s_Path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(s_Path))
                    foreach (var line in File.ReadAllLines(s_Path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return s_Values;
            }
        }

        internal static void Reload() => s_Values = null;

        /// <summary>
        /// Rewrites the whole file on every change, so each SetString, SetInt, DeleteKey and
        /// DeleteAll reaches disk at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Save() => File.WriteAllLines(s_Path,
            Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
    }

    public static class Debug
    {
        /// <summary>
        /// Messages are only recorded in Engine.Logs and never printed, unlike Unity, which writes
        /// each one to the console and the log file.
        /// </summary>
        public static void Log(object message) => Engine.Logs.Add(message?.ToString());

        public static void LogException(Exception e)
        {
            Engine.Errors.Add(e);
            Console.WriteLine("[Exception] " + e);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        internal static string s_Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (s_Assets.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var file = Directory.Exists(s_Folder)
                    ? Directory.GetFiles(s_Folder, "*", SearchOption.AllDirectories).FirstOrDefault(f =>
                        Path.ChangeExtension(Path.GetRelativePath(s_Folder, f), null).Replace('\\', '/') == path)
                    : null;
                if (file != null) return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
            }
            // A sprite, clip or texture path that was not registered still gives a blank asset
            // named after the last path segment, where Unity gives null for a missing asset.
            string placeholder = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Sprite)) return new Sprite { name = placeholder };
            if (type == typeof(AudioClip)) return new AudioClip { name = placeholder, length = 1f };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = placeholder };
            return null;
        }

        /// <summary>
        /// The body is empty, so nothing is freed and no operation is returned, unlike Unity, which
        /// unloads unreferenced assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
