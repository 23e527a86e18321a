/*
 * Holds three integer quality settings, each with its own UnityEvent, and reaches them through a
 * singleton component that is created on demand. Setting a field does not raise any event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager _instance;

    public static SettingsManager Instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed component as null, so a new GameObject
            // is created after the old one has been destroyed.
            if (_instance == null)
            {
                _instance = new GameObject("SettingsManager").AddComponent<SettingsManager>();
            }
            return _instance;
        }
    }

    public UnityEvent OnTerrainTextureQualityChanged = new UnityEvent();
    public UnityEvent OnAnisotropicTextureSettingChanged = new UnityEvent();
    public UnityEvent OnVoxelMeshQualityChanged = new UnityEvent();
    public event Action PlayerNameChanged;

    public int terrainTextureQuality;
    public int anisotropicFilteringLevel;
    public int voxelMeshQuality;
}
