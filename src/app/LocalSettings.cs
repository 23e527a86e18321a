/*
 * Keeps player settings in PlayerPrefs. RefreshAllSettings loads the player id and the upload slot
 * counter, SaveSettingsToFile writes the id back and flushes, and GetNewHighestUploadSlot
 * increments the counter and stores it. The counter is static and shared by everything, while the
 * id fields live on the lazily created singleton.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class LocalSettings : MonoBehaviour
{
    public const string WORLD_ = "WORLD_";

    private static LocalSettings _instance;

    public static LocalSettings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(LocalSettings)).AddComponent<LocalSettings>();
            }
            return _instance;
        }
    }

    public static int highestUploadSlot;

    public string playerId = "";
    public string playerId_cached = "";
    public bool enableAnonymousMP;
    public LocalWorldInfo lastLoadedLocalWorld;

    [Serializable]
    public class LocalWorldInfo
    {
        public string worldName;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetNewHighestUploadSlot()
    {
        // The counter is incremented before it is stored, so starting from 0 the first call
        // returns 1. It is set under the key "highestUploadSlot" but not flushed with Save here.
        highestUploadSlot++;
        PlayerPrefs.SetInt(nameof(highestUploadSlot), highestUploadSlot);
        return highestUploadSlot;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SaveSettingsToFile()
    {
        // Because the method is static, it reads the singleton's id rather than any other
        // instance's.
        PlayerPrefs.SetString(nameof(playerId), instance.playerId);
        PlayerPrefs.Save();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshAllSettings()
    {
        // The current field values act as defaults, so a missing key leaves the field as it was.
        playerId = PlayerPrefs.GetString(nameof(playerId), playerId);
        playerId_cached = playerId;
        highestUploadSlot = PlayerPrefs.GetInt(nameof(highestUploadSlot), highestUploadSlot);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FormatLocalWorldInfos()
    {
        // A name is filled in only when a world is set and its name is null or empty; for example,
        // playerId "abc" gives "WORLD_abc".
        if (lastLoadedLocalWorld != null && string.IsNullOrEmpty(lastLoadedLocalWorld.worldName))
        {
            lastLoadedLocalWorld.worldName = WORLD_ + playerId;
        }
    }
}
