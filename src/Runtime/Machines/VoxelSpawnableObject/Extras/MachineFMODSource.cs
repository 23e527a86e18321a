using System;
using UnityEngine;

[Serializable]
public struct MachineFMODSource
{
    public FMODAudioSource fmod;
    public bool isOneShot;
    public bool enabledInEditor;
    public bool timedRepeatSound;
    public DelayRange repeatDelay;

    [Serializable]
    public struct DelayRange
    {
        public float min;
        public float max;

        public float RandomInRange()
        {
            return UnityEngine.Random.Range(min, max);
        }
    }
}
