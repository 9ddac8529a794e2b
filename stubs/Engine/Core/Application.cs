// Stand-in for Application, Debug, PlayerPrefs, SystemInfo and the settings of this machine
// (VRPLAYER_SERVER, VRPLAYER_DATA; see README).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Settings reads two environment variables again on every access, and DataFolder creates its
    /// folder each time it is read. Application and SystemInfo report fixed values, as for an
    /// Android player.
    /// </summary>
    public static class Settings
    {
        public const string DefaultServer = "http://127.0.0.1:8080";

        /// <summary>Base address that every HTTP request goes to instead of the host in its URL.</summary>
        public static string Server
        {
            get
            {
                string s = Environment.GetEnvironmentVariable("VRPLAYER_SERVER");
                return string.IsNullOrEmpty(s) ? DefaultServer : s.TrimEnd('/');
            }
        }

        /// <summary>Folder for persistentDataPath, the cache, PlayerPrefs, the log and the phone's state.</summary>
        public static string DataFolder
        {
            get
            {
                string s = Environment.GetEnvironmentVariable("VRPLAYER_DATA");
                if (string.IsNullOrEmpty(s)) s = Path.Combine(Environment.CurrentDirectory, "vrplayer-data");
                Directory.CreateDirectory(s);
                return s;
            }
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    /// <summary>The program runs as on the phone: an Android player, not the editor.</summary>
    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Settings.DataFolder; }
        }

        public static string temporaryCachePath
        {
            get
            {
                string p = Path.Combine(Settings.DataFolder, "cache");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string version
        {
            // Always "1.0", where Unity returns the version set in the player settings.
            get { return "1.0"; }
        }

        public static NetworkReachability internetReachability
        {
            // Always a local network, where Unity reports the device's current state, including
            // NotReachable.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void LoadLevel(string name)
        {
            SceneManager.LoadScene(name);
        }

        public static void Quit()
        {
            EngineLoop.Quit();
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            // Built from the machine name, where Unity derives the value from device hardware
            // identifiers.
            get { return Environment.MachineName.ToLowerInvariant() + "-vrplayer"; }
        }
    }

    /// <summary>Log lines go to Player.log in the data folder, as the Unity player writes its log; errors also to stderr.</summary>
    public static class Debug
    {
        static readonly object gate = new object();
        public static int ErrorCount { get; private set; }

        static void Write(string level, object message)
        {
            string line = DateTime.Now.ToString("HH:mm:ss.fff") + " " + level + " " + message;
            lock (gate)
            {
                File.AppendAllText(Path.Combine(Settings.DataFolder, "Player.log"), line + Environment.NewLine);
                if (level != "Log") Console.Error.WriteLine(line);
            }
        }

        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            ErrorCount++;
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            ErrorCount++;
            Write("Exception", exception);
        }

        /// <summary>
        /// Draws nothing, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }

    /// <summary>Kept in PlayerPrefs.json in the data folder; written on every change so a restart sees it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Settings.DataFolder, "PlayerPrefs.json");
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Writes the file on every change, where Unity keeps changes in memory until Save or
            // application quit.
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(loadedFrom ?? Path.Combine(Settings.DataFolder, "PlayerPrefs.json"), JsonConvert.SerializeObject(Values));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && !(v is string) ? Convert.ToInt32(v) : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && !(v is string) ? Convert.ToSingle(v) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
    }
}
