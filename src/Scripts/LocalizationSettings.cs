/*
 * ScriptableObject singleton created in memory on first access. It holds the base FTU text speed,
 * which is zero on a fresh instance.
 */
using UnityEngine;

public class LocalizationSettings : ScriptableObject
{
    public static LocalizationSettings _instance;

    public static LocalizationSettings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateInstance<LocalizationSettings>();
            }
            return _instance;
        }
    }

    public float baseFTUTextSpeed;
}
