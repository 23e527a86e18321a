/*
 * Lazily created settings singleton. It holds a field of view, float settings keyed by enum and
 * loosely typed values keyed by string, plus change events for bloom and ambient occlusion.
 */
using System;
using System.Collections.Generic;

public class GameSettings
{
    public static GameSettings _instance;

    public static GameSettings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameSettings();
            }
            return _instance;
        }
    }

    public float fov = 60f;
    public Dictionary<FloatSettingsEnum, float> floatSettings = new Dictionary<FloatSettingsEnum, float>();
    public Dictionary<string, object> values = new Dictionary<string, object>();

    public event Action OnBloomChanged;
    public event Action OnAmbientOcclusionChanged;

    public static float GetSettingFloat(FloatSettingsEnum setting)
    {
        // A setting that was never stored reads as 1, not 0.
        return instance.floatSettings.TryGetValue(setting, out float value) ? value : 1f;
    }

    public T GetValue<T>(string key)
    {
        // A missing key gives default(T); a stored value of another type makes the cast throw
        // InvalidCastException.
        return values.TryGetValue(key, out object value) ? (T)value : default(T);
    }
}
