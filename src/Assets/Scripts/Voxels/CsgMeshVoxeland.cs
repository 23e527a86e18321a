/*
 * Settings for a voxel action driven by a mesh, run in edit mode as well as play mode: the action
 * type, the target biome, the fill, wall, ground and ceiling materials, and a flag to reverse the
 * mesh. It also keeps wall and edge tables keyed by long, plus a floor count that is not
 * serialized. The code shown only stores these values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteAlways]
public class CsgMeshVoxeland : VoxelActionComponent
{
    public VoxelActionType voxelAction;
    public BiomeDefinition targetBiome;

    [Tooltip("Type of voxel to fill with when set to Fill action")]
    public VoxelMaterial fillMat;
    [Tooltip("Type of voxel to use on voxels bordering the sides of the mesh in Fill or Dig operations when setBorders is active")]
    public VoxelMaterial wallMat;
    [Tooltip("Type of voxel to use on voxels below the mesh in Fill or Dig operations when setBorders is active")]
    public VoxelMaterial groundMat;
    [Tooltip("Type of voxel to use on voxels above the mesh in Fill or Dig operations when setBorders is active")]
    public VoxelMaterial ceilingMat;

    public bool reverseMesh;

    public readonly Dictionary<long, HashSet<int>> walls = new Dictionary<long, HashSet<int>>();
    public readonly Dictionary<long, Vector2Int> edges = new Dictionary<long, Vector2Int>();

    [NonSerialized]
    public int floorCount;
}
