using System.Collections.Generic;
using UnityEngine;

public static class VoxelPool
{
    public static Dictionary<Vector3Int, byte> originalVoxels = new Dictionary<Vector3Int, byte>();
    public static Dictionary<Vector3Int, int> pooledVoxels = new Dictionary<Vector3Int, int>();

    public static void GetVoxelsAroundWorld(Vector3 position, float radius)
    {
        ReturnVoxelsAroundWorld(position, radius);
        int r = Mathf.CeilToInt(radius);
        Vector3Int center = Vector3Int.FloorToInt(position);
        for (int x = -r; x <= r; x++)
        {
            for (int y = -r; y <= r; y++)
            {
                for (int z = -r; z <= r; z++)
                {
                    Vector3Int coord = center + new Vector3Int(x, y, z);
                    originalVoxels[coord] = VoxelManager.instance.GetVoxel(coord);
                    pooledVoxels[coord] = originalVoxels[coord];
                }
            }
        }
    }

    public static void SetVoxel(Vector3 position, int value)
    {
        Vector3Int coord = Vector3Int.FloorToInt(position);
        if (!originalVoxels.ContainsKey(coord))
        {
            originalVoxels[coord] = VoxelManager.instance.GetVoxel(coord);
        }
        pooledVoxels[coord] = value;
    }

    public static void PutVoxelPool()
    {
        foreach (KeyValuePair<Vector3Int, int> voxel in pooledVoxels)
        {
            WriteVoxel(voxel.Key, voxel.Value < 0 ? (byte)0 : (byte)voxel.Value);
        }
        pooledVoxels.Clear();
    }

    public static void ReturnVoxelsAroundWorld(Vector3 position, float radius)
    {
        foreach (KeyValuePair<Vector3Int, byte> voxel in originalVoxels)
        {
            WriteVoxel(voxel.Key, voxel.Value);
        }
        originalVoxels.Clear();
        pooledVoxels.Clear();
    }

    public static void WriteVoxel(Vector3Int coord, byte value)
    {
        if (VoxelManager.instance.TryGetChunkAndIndex(coord, out int chunkIndex, out int index))
        {
            VoxelManager.instance.chunkData[chunkIndex].voxels[index] = value;
        }
    }
}
