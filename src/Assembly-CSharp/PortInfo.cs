/*
 * Holds a machine port's cell in the machine's unrotated local grid and converts it for the
 * machine's four quarter-turn rotations. GetOffset maps the cell into rotated local coordinates
 * within the footprint, GetHVCAttachPos picks a cell one step outside one face, and GetRotation
 * infers a facing from the side the cell lies beyond.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using System;

[Serializable]
public class PortInfo
{
    public Vector3Int pos;
    public PortType type;

    /// <summary>
    /// Example with dims (3, 1, 2) and pos (0, 0, 1): rotation 1 gives (1, 0, 2), rotation 2 gives
    /// (2, 0, 0) and rotation 3 gives (0, 0, 0). Any rotation outside 0 to 3 logs an error and
    /// returns zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3Int GetOffset(int rotation, in Vector3Int dims)
    {
        switch (rotation)
        {
            case 0:
                return pos;
            case 1:
                return new Vector3Int(pos.z, pos.y, dims.x - pos.x - 1);
            case 2:
                return new Vector3Int(dims.x - pos.x - 1, pos.y, dims.z - pos.z - 1);
            case 3:
                return new Vector3Int(dims.z - pos.z - 1, pos.y, pos.x);
            default:
                Debug.LogError("Unknown building rotation detected: " + rotation);
                return Vector3Int.zero;
        }
    }

    /// <summary>
    /// Rotation alone picks the face. Rotation 0 sets z to -1, 1 sets x to -1, 2 sets z to dims.z
    /// and 3 sets x to dims.x; the other coordinates come from pos without rotating it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3Int GetHVCAttachPos(int rotation, in Vector3Int dims)
    {
        switch (rotation)
        {
            case 0:
                return new Vector3Int(pos.x, pos.y, -1);
            case 1:
                return new Vector3Int(-1, pos.y, pos.z);
            case 2:
                return new Vector3Int(pos.x, pos.y, dims.z);
            case 3:
                return new Vector3Int(dims.x, pos.y, pos.z);
            default:
                Debug.LogError("Unknown building rotation detected: " + rotation);
                return Vector3Int.zero;
        }
    }

    public int _cachedRotation;

    /// <summary>
    /// Checks x == -1 first, then x == dims.x, then z == dims.z. Anything else, including z == -1
    /// or an inside cell, yields 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetRotation(in Vector3Int dims)
    {
        if (pos.x == -1)
            return 1;
        if (pos.x == dims.x)
            return 3;
        if (pos.z == dims.z)
            return 2;
        return 0;
    }
}
