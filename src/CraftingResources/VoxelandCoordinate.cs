/*
 * A serializable voxel position whose Equals and GetHashCode use only x, y and z, not type.
 */
using System;
using UnityEngine;

[Serializable]
public class VoxelandCoordinate
{
    public int x, y, z;

    public byte type = VoxelClearer.dirtType;

    public override bool Equals(object obj)
    {
        if (!(obj is VoxelandCoordinate other))
            return false;
        return other.x == this.x && other.y == this.y && other.z == this.z;
    }

    public override int GetHashCode()
    {
        // XOR makes permutations such as (1,2,3) and (3,2,1) share a hash, and Equals still tells
        // them apart.
        return x ^ y ^ z;
    }
}
