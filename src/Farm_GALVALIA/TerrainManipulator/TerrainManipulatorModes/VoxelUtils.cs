/*
 * Static helpers for voxel coordinates: rounding, cell indices, the bounding box of a voxel list,
 * flattening a 3D position to an array index, and taking the XZ pair.
 */
using System.Collections.Generic;
using UnityEngine;

public static class VoxelUtils
{
    public const int MAX_VOXELS_IN_CHUNK_XZ = 16;
    public const int MAX_VOXELS_IN_CHUNK_Y = 16;

    public static Vector3 RoundPos(Vector3 pos)
    {
        return new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
    }

    public static Vector3Int GetVoxelIndicesFromVector(Vector3 pos, VoxelPlayEnvironment.GridType gridType, float voxelHalfHeight)
    {
        // Adds half a voxel to y before flooring, so y 0.6 with half-height 0.5 becomes 1, while x
        // and z floor directly.
        return Vector3Int.FloorToInt(new Vector3(pos.x, pos.y + voxelHalfHeight, pos.z));
    }

    public static Bounds? UniteBounds(List<Vector3Int> voxels, VoxelPlayEnvironment.GridType gridType, float voxelSize)
    {
        // A null or empty list gives null rather than a zero-size box.
        if (voxels == null || voxels.Count == 0)
            return null;

        // Starting at the first voxel with zero size keeps the origin out of the box unless a
        // voxel sits there; the box spans the scaled voxel coordinates, not their full cell
        // extents.
        Bounds bounds = new Bounds((Vector3)voxels[0] * voxelSize, Vector3.zero);
        for (int i = 1; i < voxels.Count; i++)
        {
            bounds.Encapsulate((Vector3)voxels[i] * voxelSize);
        }
        return bounds;
    }

    public static int VectorToInt(Vector3 pos, Vector3Int dimensions)
    {
        Vector3Int p = Vector3Int.FloorToInt(pos);
        // Flattens with x fastest: in dimensions (16,16,16), (1,2,3) maps to 1 + 16 * (2 + 16 * 3)
        // = 801.
        return p.x + dimensions.x * (p.y + dimensions.y * p.z);
    }

    public static Unity.Mathematics.float2 XZ(this Vector3 pos)
    {
        return new Unity.Mathematics.float2(pos.x, pos.z);
    }
}
