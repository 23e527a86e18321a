// Stand-in for UnityEngine.PlayerPrefs: values kept in a file (PlayerPrefs.json) under Application.persistentDataPath,
// written on each set and on Save, and read back at the player's start (EngineLoop.Reset).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Values
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Values s_Values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Values values
        {
            get
            {
                if (s_Values == null) Load();
                return s_Values;
            }
        }

        /// <summary>Not a Unity API: reads the file back, as the player does when it starts.</summary>
        internal static void Load()
        {
            s_Values = File.Exists(FilePath) ? Newtonsoft.Json.JsonConvert.DeserializeObject<Values>(File.ReadAllText(FilePath)) ?? new Values() : new Values();
        }

        /// <summary>
        /// Each set writes the whole file at once here, while Unity keeps changes in memory until
        /// Save or quit; DeleteKey alone writes nothing.
        /// </summary>
        static void Set<T>(Dictionary<string, T> dict, string key, T value)
        {
            DeleteKey(key);
            dict[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(values.ints, key, value);
        public static void SetFloat(string key, float value) => Set(values.floats, key, value);
        public static void SetString(string key, string value) => Set(values.strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => values.ints.TryGetValue(key, out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.floats.TryGetValue(key, out var f) ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.strings.TryGetValue(key, out var s) ? s : defaultValue;
        public static bool HasKey(string key) => values.ints.ContainsKey(key) || values.floats.ContainsKey(key) || values.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            values.ints.Remove(key);
            values.floats.Remove(key);
            values.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            s_Values = new Values();
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(values));
    }
}
