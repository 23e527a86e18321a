/*
 * Lazily created singleton that maps a voxel coordinate to its buildable region, which is the
 * voxel chunk index.
 */
using UnityEngine;

public class RegionManager
{
    public static RegionManager _main;

    public static RegionManager main
    {
        get
        {
            if (_main == null)
            {
                _main = new RegionManager();
            }
            return _main;
        }
    }

    public int GetBuildableRegionIndex(Vector3Int coord)
    {
        // Returns -1 when VoxelManager cannot resolve the coordinate to a chunk.
        return VoxelManager.instance.TryGetChunkAndIndex(coord, out int chunkIndex, out _) ? chunkIndex : -1;
    }
}
