/*
 * Builds text commands for voxel fill and dig actions; cell (1,2,3) with material 7 gives
 * "FILL:1,2,3,7", and dig gives "DIG:1,2,3".
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class LockNetworkActionCore
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string BuildFillActionString(Vector3Int coord, int voxMatId)
    {
        return "FILL:" + coord.x + "," + coord.y + "," + coord.z + "," + voxMatId;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string BuildDigActionString(Vector3Int coord)
    {
        return "DIG:" + coord.x + "," + coord.y + "," + coord.z;
    }
}
