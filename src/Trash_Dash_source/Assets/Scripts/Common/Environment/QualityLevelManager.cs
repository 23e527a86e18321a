/*
 * Lazily created singleton that exposes an LOD dithering setting and an event for changes to it.
 * Assigning the field does not raise the event by itself.
 */
using System;
using UnityEngine;

public class QualityLevelManager : MonoBehaviour
{
    public static QualityLevelManager _instance;

    public static QualityLevelManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("QualityLevelManager").AddComponent<QualityLevelManager>();
            }
            return _instance;
        }
    }

    public event Action LODDitheringSettingChanged;

    public int LODDitheringSetting;
}
