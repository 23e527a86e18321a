/*
 * Serializable snap point with an integer world offset and a flags enum.
 */
using System;
using UnityEngine;

[Serializable]
public struct SnapPointData
{
    public Vector3Int worldOffset;

    [Flags]
    public enum SnapLayers
    {
        None = 0
    }
}
