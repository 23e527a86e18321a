/*
 * Two voxel coordinate arrays linked to a destructible, both shown read-only in the inspector.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

[Serializable]
public struct VoxelAssociations
{
    [Tooltip("The voxels upon whose destruction would trigger the destructible's destruction")]
    [ReadOnly]
    public Vector3Int[] surfaceVoxels;

    [Tooltip("The voxels upon when built upon, would trigger the destructible's destruction")]
    [ReadOnly]
    public Vector3Int[] buildVoxels;
}
