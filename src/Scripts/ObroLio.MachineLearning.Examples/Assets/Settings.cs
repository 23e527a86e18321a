using System;
using System.Collections.Generic;
using UnityEngine;

public class Settings
{
    private static Settings _instance;
    public static Settings instance => _instance ??= new Settings();

    public Color gridClear = new Color(1f, 1f, 1f, 0.15f);
    public Color gridBuildHighlighted = new Color(1f, 1f, 1f, 0.5f);

    public Dictionary<string, object> values = new Dictionary<string, object>();

    public T GetValue<T>(string key)
    {
        return values.TryGetValue(key, out object value) ? (T)Convert.ChangeType(value, typeof(T)) : default;
    }
}
