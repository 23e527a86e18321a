/*
 * A lazily created terrain component that indexes its voxel materials into a static dictionary,
 * keyed by each material's hash code. Awake rebuilds that dictionary.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class VoxelTerrain : MonoBehaviour
{
    private static VoxelTerrain _instance;

    public static VoxelTerrain instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(VoxelTerrain)).AddComponent<VoxelTerrain>();
            }
            return _instance;
        }
    }

    public static Dictionary<int, ResourceInfo> voxelMaterialDictionary = new Dictionary<int, ResourceInfo>();

    public VoxelMaterial[] voxelMaterials = new VoxelMaterial[0];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // Registers this scene instance, so the lazy getter does not create a second one.
        _instance = this;
        RefreshRTL();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshRTL()
    {
        // The dictionary is static and cleared first, so the latest instance's materials replace
        // any earlier set. If two materials share a hash code, the later one wins because the
        // indexer overwrites.
        voxelMaterialDictionary.Clear();
        for (int i = 0; i < voxelMaterials.Length; i++)
        {
            voxelMaterialDictionary[voxelMaterials[i].GetHashCode()] = voxelMaterials[i];
        }
    }
}
