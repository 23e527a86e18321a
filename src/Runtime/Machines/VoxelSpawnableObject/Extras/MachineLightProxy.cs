/*
 * Light values plus float offsets for packing them: color fills slots 0–3, range takes slot 4 and
 * intensity slot 5, six floats in total.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public struct MachineLightProxy
{
    public const int COLOR_OFFSET = 0;
    public const int RANGE_OFFSET = 4;
    public const int INTENSITY_OFFSET = 5;
    public const int NUM_FLOATS = 6;

    [ReadOnly]
    public Color color;
    [ReadOnly]
    public float range;
    [ReadOnly]
    public float intensity;
}
