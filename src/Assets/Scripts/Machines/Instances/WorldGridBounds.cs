/*
 * Grid bounds given by a minimum corner; negating min gives the offset that maps it to array index
 * zero.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct WorldGridBounds
{
    public Vector3Int min;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3Int GetIntPosInGridArr()
    {
        return -min;
    }
}
