/*
 * Stages voxel edits in a pool before committing them to a shared voxel map. GetVoxelsAroundWorld
 * clears the pool and fills each cell of a box around a point with 0. SetVoxel overwrites single
 * cells, and PutVoxelPool writes the pool into the map, removing cells whose value is 0, then
 * empties the pool. SetVoxel before GetVoxelsAroundWorld loses its edit, since that call clears
 * the pool.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class VoxelPool
{
    public static Dictionary<Vector3Int, int> voxels = new Dictionary<Vector3Int, int>();
    public static Dictionary<Vector3Int, int> pool = new Dictionary<Vector3Int, int>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void GetVoxelsAroundWorld(Vector3 position, float radius)
    {
        pool.Clear();
        // Bounds are floored per axis. Position (0.5, 0, 0) with radius 1 spans -1 to 1 on each
        // axis, 27 cells.
        Vector3Int min = (position - Vector3.one * radius).RoundVector3IntFloor();
        Vector3Int max = (position + Vector3.one * radius).RoundVector3IntFloor();
        for (int x = min.x; x <= max.x; x++)
        {
            for (int y = min.y; y <= max.y; y++)
            {
                for (int z = min.z; z <= max.z; z++)
                {
                    pool[new Vector3Int(x, y, z)] = 0;
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetVoxel(Vector3 position, int value)
    {
        pool[position.RoundVector3IntFloor()] = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void PutVoxelPool()
    {
        foreach (var pair in pool)
        {
            if (pair.Value == 0)
            {
                voxels.Remove(pair.Key);
            }
            else
            {
                voxels[pair.Key] = pair.Value;
            }
        }
        pool.Clear();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ReturnVoxelsAroundWorld(Vector3 position, float radius)
    {
        GetVoxelsAroundWorld(position, radius);
        // Staging zeros and then committing removes every voxel in the box from the map.
        PutVoxelPool();
    }
}
