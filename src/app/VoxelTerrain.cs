using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class VoxelTerrain : MonoBehaviour
{
    public static VoxelTerrain instance;

    public static Dictionary<int, ResourceInfo> voxelMaterialDictionary = new Dictionary<int, ResourceInfo>();

    public VoxelMaterial[] voxelMaterials = new VoxelMaterial[0];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
        RefreshRTL();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshRTL()
    {
        voxelMaterialDictionary.Clear();
        for (int i = 0; i < voxelMaterials.Length; i++)
        {
            voxelMaterialDictionary[voxelMaterials[i].GetHashCode()] = voxelMaterials[i];
        }
    }
}
