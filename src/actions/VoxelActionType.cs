/*
 * Extension methods that sort VoxelActionType values into capability flags. Add, Join and
 * Overwrite replace empty voxels, use a fill value and have a border, while Remove, Destruction
 * and Overwrite replace filled voxels. Every type outside the six named answers false in all five
 * methods.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public static class __VoxelActionTypeExtensions
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ReplacesEmpty(this VoxelActionType me)
    {
        return me switch
        {
            VoxelActionType.Add => true,
            VoxelActionType.Overwrite => true,
            VoxelActionType.Join => true,
            _ => false,
        };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ReplacesFilled(this VoxelActionType me)
    {
        return me switch
        {
            VoxelActionType.Remove => true,
            VoxelActionType.Destruction => true,
            VoxelActionType.Overwrite => true,
            _ => false,
        };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool UsesFillValue(this VoxelActionType me)
    {
        return me switch
        {
            VoxelActionType.Add => true,
            VoxelActionType.Remove => false,
            VoxelActionType.Join => true,
            VoxelActionType.Detach => false,
            VoxelActionType.Destruction => false,
            VoxelActionType.Overwrite => true,
            _ => false,
        };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CanReplace(this VoxelActionType me, byte prevValue)
    {
        // For each of the six named types the upper test is always true for a byte, so the result
        // is simply prevValue != 0. An empty voxel (0) can never be replaced; any value from 1 to
        // 255 can.
        return me switch
        {
            VoxelActionType.Add => (0 < prevValue) && (prevValue <= byte.MaxValue),
            VoxelActionType.Remove => (0 < prevValue) && (prevValue <= byte.MaxValue),
            VoxelActionType.Join => (0 < prevValue) && (prevValue <= byte.MaxValue),
            VoxelActionType.Detach => (0 < prevValue) && (prevValue <= byte.MaxValue),
            VoxelActionType.Destruction => (0 < prevValue) && (prevValue <= byte.MaxValue),
            VoxelActionType.Overwrite => (0 < prevValue) && (prevValue <= byte.MaxValue),
            _ => false,
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public static bool HasBorder(this VoxelActionType me)
    {
        return me == VoxelActionType.Add || me == VoxelActionType.Join || me == VoxelActionType.Overwrite;
    }
}
