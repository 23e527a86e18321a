/*
 * Serializable pairing of a voxel action with materials and a voxel list that starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VoxelMeshMaterial
{
    public VoxelActionType action;
    public Material material;
    public bool isTunnel;
    public Material tunnelMaterials;
    public List<VoxelMaterial> voxels = new List<VoxelMaterial>();
}
