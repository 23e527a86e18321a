/*
 * Lazily created settings store. It holds grid colours, a loose key-value table, and one bool,
 * int, float and string setting for each SettingsOptions value, each keyed for PlayerPrefs. A
 * Setting writes itself according to its value's runtime type and reads itself back according to
 * T. PersistToPrefs writes all four tables and then saves, and ResetDefaults swaps in fresh tables
 * taken from a new Settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Settings
{
    private static Settings _instance;
    /// <summary>
    /// Created on first access.
    /// </summary>
    public static Settings instance => _instance ??= new Settings();

    public Color gridClear = new Color(1f, 1f, 1f, 0.15f);
    public Color gridBuildHighlighted = new Color(1f, 1f, 1f, 0.5f);

    public Dictionary<string, object> values = new Dictionary<string, object>();

    public Dictionary<SettingsOptions, Setting<bool>> boolSettings = Setting<bool>.ForAll("bool");
    public Dictionary<SettingsOptions, Setting<int>> intSettings = Setting<int>.ForAll("int");
    public Dictionary<SettingsOptions, Setting<float>> floatSettings = Setting<float>.ForAll("float");
    public Dictionary<SettingsOptions, Setting<string>> stringSettings = Setting<string>.ForAll("string");
    public int language;
    public int textureQuality;

    public class Setting<T>
    {
        public string key;
        public T value;

        public static Dictionary<SettingsOptions, Setting<T>> ForAll(string type)
        {
            var settings = new Dictionary<SettingsOptions, Setting<T>>();
            foreach (SettingsOptions option in Enum.GetValues(typeof(SettingsOptions)))
                settings[option] = new Setting<T> { key = option + "_" + type };
            return settings;
        }

        public void PersistPrefs()
        {
            // Matches on the value's runtime type. A null string, or any type other than these
            // four, writes nothing.
            switch (value)
            {
                case bool b: PlayerPrefs.SetInt(key, b ? 1 : 0); break;
                case int i: PlayerPrefs.SetInt(key, i); break;
                case float f: PlayerPrefs.SetFloat(key, f); break;
                case string s: PlayerPrefs.SetString(key, s); break;
            }
        }

        public void LoadAndInit()
        {
            // A missing key leaves value as it is, which is default(T) on a fresh setting.
            if (!PlayerPrefs.HasKey(key))
                return;
            // Any T other than bool, int or float is read as a string.
            if (typeof(T) == typeof(bool)) value = (T)(object)(PlayerPrefs.GetInt(key) != 0);
            else if (typeof(T) == typeof(int)) value = (T)(object)PlayerPrefs.GetInt(key);
            else if (typeof(T) == typeof(float)) value = (T)(object)PlayerPrefs.GetFloat(key);
            else value = (T)(object)PlayerPrefs.GetString(key);
        }
    }

    public static void ResetDefaults()
    {
        // A whole new Settings is built only for its fresh tables. The values dictionary,
        // language, texture quality and colours on instance stay unchanged.
        var settings = new Settings();
        instance.boolSettings = settings.boolSettings;
        instance.intSettings = settings.intSettings;
        instance.floatSettings = settings.floatSettings;
        instance.stringSettings = settings.stringSettings;
    }

    public void PersistToPrefs()
    {
        foreach (var setting in boolSettings.Values) setting.PersistPrefs();
        foreach (var setting in intSettings.Values) setting.PersistPrefs();
        foreach (var setting in floatSettings.Values) setting.PersistPrefs();
        foreach (var setting in stringSettings.Values) setting.PersistPrefs();
        // Flushes all the writes above to storage in one call.
        PlayerPrefs.Save();
    }

    public T GetValue<T>(string key)
    {
        // A missing key gives default(T). A found value is converted with Convert.ChangeType, so a
        // stored int 3 read as float gives 3.0.
        return values.TryGetValue(key, out object value) ? (T)Convert.ChangeType(value, typeof(T)) : default;
    }
}
