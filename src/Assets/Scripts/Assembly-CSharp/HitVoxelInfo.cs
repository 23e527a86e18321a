/*
 * Digs a single voxel at coord with the given power and mining tier. The host runs this through
 * HitVoxelAction, and other clients through ProcessOnClient.
 */
using System;
using Mirror;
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

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        // Non-host clients dig into a throwaway result; only HitVoxelAction passes its result on.
        PlayerDigger.DigResultInfo digResultInfo = default;
        HitVoxel(ref digResultInfo);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HitVoxel(ref PlayerDigger.DigResultInfo digResultInfo)
    {
        // Fails without digging if no digger exists or digPower is below minBreakStrength, for
        // example power 3 against strength 5.
        if (PlayerDigger.instance == null || digPower < minBreakStrength)
        {
            return false;
        }
        // Start and end are both coord, so the range covers exactly one cell.
        return PlayerDigger.instance.DigRange(coord, coord, digPower, miningTier, false, true, ref digResultInfo);
    }
}
