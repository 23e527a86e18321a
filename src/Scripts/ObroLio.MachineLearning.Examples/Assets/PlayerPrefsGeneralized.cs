/*
 * PlayerPrefs wrapper that prefixes every key with a context, "global" by default, so the same key
 * can hold separate values per context.
 */
using UnityEngine;

public static class PlayerPrefsGeneralized
{
    public const string DEFAULT_CONTEXT = "global";

    public static string ContextKey(string key, string context)
    {
        // For example, key "volume" in context "player" is stored as "player.volume".
        return context + "." + key;
    }

    public static bool HasKey(string key, string context = DEFAULT_CONTEXT)
    {
        return PlayerPrefs.HasKey(ContextKey(key, context));
    }

    public static string GetString(string key, string defaultValue = "", string context = DEFAULT_CONTEXT)
    {
        // Returns defaultValue when the prefixed key is missing.
        return PlayerPrefs.GetString(ContextKey(key, context), defaultValue);
    }

    public static void SetString(string key, string value, string context = DEFAULT_CONTEXT)
    {
        // Nothing here calls PlayerPrefs.Save. Unity writes the prefs on quit or on an explicit
        // Save.
        PlayerPrefs.SetString(ContextKey(key, context), value);
    }

    public static int GetInt(string key, int defaultValue = 0, string context = DEFAULT_CONTEXT)
    {
        return PlayerPrefs.GetInt(ContextKey(key, context), defaultValue);
    }

    public static void SetInt(string key, int value, string context = DEFAULT_CONTEXT)
    {
        PlayerPrefs.SetInt(ContextKey(key, context), value);
    }
}
