using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class HitVoxelInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public HitVoxelInfo() { }

    public int digPower;

    public int minBreakStrength;

    public int miningTier;

    public Vector3Int coord;
}
