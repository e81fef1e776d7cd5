// Stand-in for the Unity engine's Application, PlayerPrefs and Debug: Unity can't run here.
// persistentDataPath (the phone's storage) is the folder named by the setting GAME_DEVICE_DATA, by default
// device-data under the working directory; PlayerPrefs persist in PlayerPrefs.json inside it.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DEVICE_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "device-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer, where Unity reports the platform the player runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string bundleIdentifier
        {
            get { return "com.company.game"; }
        }
    }

    public static class PlayerPrefs
    {
        class Prefs
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Prefs prefs;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Prefs Current
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Prefs>(File.ReadAllText(loadedFrom)) : new Prefs();
                }
                return prefs;
            }
        }

        static void Write()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Current, Formatting.Indented));
        }

        public static bool HasKey(string key)
        {
            return Current.ints.ContainsKey(key) || Current.strings.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Current.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Current.ints[key] = value;
            // Every change is written to the file at once, where Unity keeps it in memory until
            // Save or quitting.
            Write();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Current.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Current.strings[key] = value;
            Write();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR " + message);
        }
    }
}
