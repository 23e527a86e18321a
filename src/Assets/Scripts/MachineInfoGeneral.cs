/*
 * Counts empty voxel cells below a coordinate, stopping at terrain or at y 0; y 5 over terrain at
 * y 2 gives 2.
 */
using UnityEngine;

public static class MachineInfoGeneral
{
    public static int CalculateDepthToTerrain(Vector3Int coord)
    {
        int depth = 0;
        while (coord.y - depth > 0 && !VoxelManager.instance.HasAnyVoxelNominal(coord + Vector3Int.down * (depth + 1)))
        {
            depth++;
        }
        return depth;
    }
}
