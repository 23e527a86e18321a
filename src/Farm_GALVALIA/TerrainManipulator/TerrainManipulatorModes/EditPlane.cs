/*
 * Serializable half-space test accepting voxels whose centre, offset half a voxel per axis, lies
 * on or in front of the plane.
 */
using System;
using UnityEngine;

[Serializable]
public class EditPlane
{
    public Vector4 plane;

    public bool VoxelValid(Vector3Int coord, VoxelPlayEnvironment vp)
    {
        Vector3 normal = new Vector3(plane.x, plane.y, plane.z);
        // A zero normal disables the plane, so every voxel passes.
        if (normal == Vector3.zero)
            return true;
        return Vector3.Dot(normal, (Vector3)coord + Vector3.one * vp.VoxelHalfHeight) - plane.w >= 0f;
    }
}
