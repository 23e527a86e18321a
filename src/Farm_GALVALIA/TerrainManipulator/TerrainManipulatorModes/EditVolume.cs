/*
 * Serializable box check for build positions; the default box is so large almost any position
 * passes.
 */
using System;
using UnityEngine;

[Serializable]
public class EditVolume
{
    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one * float.MaxValue);

    public bool IsPositionBuildable(Vector3 position)
    {
        return bounds.Contains(position);
    }
}
