// Stand-in for the Unity engine's device and platform services: Application, Debug (standard
// error), Time, Screen (720x1280), Input, PlayerPrefs (a JSON file), TouchScreenKeyboard, WWW and
// WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        /// <summary>
        /// Online always reads as ReachableViaLocalAreaNetwork here, unlike Unity on a phone, which
        /// can also report ReachableViaCarrierDataNetwork.
        /// </summary>
        public static NetworkReachability internetReachability => EngineHost.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineHost.PersistentDataPath);
                return EngineHost.PersistentDataPath;
            }
        }

        public static string streamingAssetsPath => EngineHost.StreamingAssetsPath;

        /// <summary>
        /// Only writes a line to standard error, whereas Unity hands the URL to the system, which
        /// opens it in a browser or another app.
        /// </summary>
        public static void OpenURL(string url) => Console.Error.WriteLine("open url: " + url);

        /// <summary>
        /// Only sets a flag for the host to read, whereas Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
    }

    public static class Time
    {
        public static float deltaTime => EngineHost.FrameTime;

        /// <summary>
        /// Read-only and always equal to the frame time here, whereas Unity's fixedDeltaTime is a
        /// settable fixed-step interval kept apart from deltaTime.
        /// </summary>
        public static float fixedDeltaTime => EngineHost.FrameTime;

        public static float time => (float)EngineHost.Now;

        public static int frameCount => EngineHost.s_Frame;
    }

    public static class Screen
    {
        public static int width => 720;

        public static int height => 1280;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
    }

    public static class Input
    {
        // True during the frame after EngineHost.PressKey.
        public static bool GetKeyDown(KeyCode key) => EngineHost.s_Pressed.Contains(key);
    }

    public static class TouchScreenKeyboard
    {
        /// <summary>
        /// Always an empty rect, as if no keyboard were shown, whereas in Unity it is the screen
        /// area covered by the visible on-screen keyboard.
        /// </summary>
        public static Rect area => Rect.zero;
    }

    // Kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };
        static Store s_Store;
        static string s_File;

        static Store Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Store == null || s_File != file)
                {
                    s_File = file;
                    s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), s_Json) : new Store();
                }
                return s_Store;
            }
        }

        internal static void ClearCache() => s_Store = null;

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Prefs.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return Prefs.floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Prefs.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Prefs.ints[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Prefs.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Prefs.strings[key] = value ?? "";
            Save();
        }

        public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            s_Store = new Store();
            Save();
        }

        public static void Save()
        {
            Store store = Prefs;
            File.WriteAllText(s_File, JsonSerializer.Serialize(store, s_Json));
        }

        static void Remove(string key)
        {
            Prefs.ints.Remove(key);
            Prefs.floats.Remove(key);
            Prefs.strings.Remove(key);
        }
    }

    public sealed class WWW : CustomYieldInstruction
    {
        WWW()
        {
        }

        // No download is ever in progress: WWW here only offers the URL helpers.
        public override bool keepWaiting => false;

        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");

        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
    }

    // The form's data is "k=v&k=v" in insertion order, keys and values URL-escaped, UTF-8.
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> pair in m_Fields)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append('&');
                    }
                    sb.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
