/*
 * A biome asset that holds the voxel material palette, the Voxeland material, texture arrays and a
 * fog profile. It maps each VoxelMaterial to its position in the palette, appending materials it
 * has not seen, and maps a byte back to a material.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "BiomeDefinition_", menuName = "Voxel Terrain/Biome Definition")]
public class BiomeDefinition : ScriptableObject
{
    public string biomeName;
    public Sprite mapSpritePlanet;
    [Space(10)]
    [ReorderableList]
    public List<VoxelMaterial> materials;

    public VoxelMaterial unbreakableBorderMaterial;

    public Material matForVoxeland;

    /// <summary>
    /// These runtime arrays are separate from the serialized *Sheet arrays.
    /// Biome.ApplyMaterialsToVoxeland reads only these and skips any that are null.
    /// </summary>
    [NonSerialized]
    public Texture2DArray mainTexArray;
    [NonSerialized]
    public Texture2DArray bumpTexArr;
    [NonSerialized]
    public Texture2DArray emissionTexArr;

    public Texture2DArray mainTexArraySheet;
    public Texture2DArray bumpTexArrSheet;
    public Texture2DArray emissionTexArrSheet;

    [Header("Fog Settings")]
    public FogProfile fogProfile;

    /// <summary>
    /// Not serialized, so the lookup is rebuilt on first use after the asset loads.
    /// </summary>
    [NonSerialized]
    public bool _didInitDictionary;
    [NonSerialized]
    public Dictionary<int, int> _voxelMaterialsIndices;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetIndexForMaterial(VoxelMaterial vMat)
    {
        if (!_didInitDictionary)
        {
            // Keyed by Unity instance ID. Dictionary.Add throws if the same material appears twice
            // in materials.
            _voxelMaterialsIndices = new Dictionary<int, int>();

            //init
            for (int i = 0; i < materials.Count; i++)
            {
                _voxelMaterialsIndices.Add(materials[i].GetInstanceID(), i);
            }

            _didInitDictionary = true;
        }

        int id = vMat.GetInstanceID();

        if (_voxelMaterialsIndices.ContainsKey(id))
        {
            return _voxelMaterialsIndices[id];
        }
        else
        {
            // A material not in the list is appended to the asset's materials at runtime and given
            // the old count as its index.
            int newIndex = materials.Count;
            materials.Add(vMat);
            _voxelMaterialsIndices[id] = newIndex;
            return newIndex;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte GetByteForMaterial(VoxelMaterial vMat)
    {
        // The int is cast to byte without a check, so index 300 becomes 44.
        return (byte)GetIndexForMaterial(vMat);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte GetByteForMaterial(int vMatId)
    {
        // Treats the argument as a palette index directly; no lookup happens.
        return (byte)vMatId;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public VoxelMaterial GetMaterialForByte(byte val)
    {
        // Throws when val is not below materials.Count.
        return materials[val];
    }
}
