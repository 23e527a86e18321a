/*
 * Lazily created singleton component that exposes a dirt type byte constant and a flag, on by
 * default, for requiring a voxel material.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class VoxelClearer : MonoBehaviour
{
    public const byte dirtType = 1;

    public static VoxelClearer _instance;

    public static VoxelClearer instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("VoxelClearer").AddComponent<VoxelClearer>();
            }
            return _instance;
        }
    }

    public bool needsVoxelMaterial = true;
}
