using System;
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public struct MachineLightProxy
{
    [ReadOnly]
    public Color color;
    [ReadOnly]
    public float range;
    [ReadOnly]
    public float intensity;
}
