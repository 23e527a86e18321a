/*
 * Ties a biome definition and its compressed voxel data to a Voxeland terrain found on a child
 * object. When enabled it registers itself with the level data preloaded by VoxelSurveyor. In the
 * editor it draws its volume as a wire box. It orders biomes so the one named "StoneBiome" comes
 * last, and it pushes the definition's material and texture arrays onto the Voxeland.
 */
using System;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;
using Voxeland5;

public class Biome : MonoBehaviour, IComparable<Biome>
{
    public int terrainSize;

    public int terrainHeight;

    public int cachedSortOrder;

    public bool isNonCsgLevel;

    public bool showInterior;
    public bool showExterior;
    public bool showOverlap;

    public BiomeDefinition biome;
    public CompressedVoxelData voxData;

    /// <summary>
    /// Backing field for voxeland. It is public, so code can set it directly; otherwise the getter
    /// fills it on first use.
    /// </summary>
    public Voxeland5.Voxeland _voxeland;
    public Voxeland5.Voxeland voxeland
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Lazy lookup of a direct child named "Voxeland". If that child or its component is
            // missing, the field stays null and the search runs again on every access.
            if (_voxeland == null)
            {
                UnityEngine.Transform d = transform.Find("Voxeland");
                if (d != null)
                    _voxeland = d.gameObject.GetComponent<Voxeland5.Voxeland>();
            }
            return _voxeland;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _voxeland = value;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Needs VoxelSurveyor.instance and its preloadedLevelData to exist before this component
        // is enabled, and registers again on each enable.
        VoxelSurveyor.instance.preloadedLevelData.AddBiome(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrawGizmosSelected()
    {

        // Casting to int truncates toward zero, and terrainSize / 2 is integer division. With size
        // 65 at x = 0, the box is centred at 32 but is 65 wide.
        int x = (int)(transform.position.x);
        int y = (int)(transform.position.y);
        int z = (int)(transform.position.z);
        Gizmos.color = new Color(1, .6f, 0, 0.5f);
        Gizmos.DrawWireCube(new Vector3(x + terrainSize / 2, terrainHeight / 2 + y, z + terrainSize / 2), new Vector3(terrainSize, terrainHeight, terrainSize));
    }


    /// <summary>
    /// Equal names give 0. "StoneBiome" always sorts after any other name. Other names sort in
    /// reverse of string.CompareTo, so "Ice" comes before "Desert". A null other, or a null biome
    /// on either side, throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int CompareTo(Biome other)
    {
        if (other.biome.name == biome.name)
            return 0;
        if (other.biome.name == "StoneBiome")
            return -1;
        else if (biome.name == "StoneBiome")
            return 1;
        return other.biome.name.CompareTo(biome.name);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    [ContextMenu("Apply Materials To Voxeland")]
    public void ApplyMaterialsToVoxeland()
    {
        // The Voxeland material is replaced first, and the texture arrays are then set on the
        // material it returns. A null array is skipped, so that slot keeps whatever the material
        // already had.
        voxeland.material = biome.matForVoxeland;
        if (biome.bumpTexArr != null)
            voxeland.material.SetTexture("_BumpTexArr", biome.bumpTexArr);
        if (biome.mainTexArray != null)
            voxeland.material.SetTexture("_MainTexArr", biome.mainTexArray);
        if (biome.emissionTexArr != null)
            voxeland.material.SetTexture("_EmissionTex", biome.emissionTexArr);


    }
}
