/*
 * Reads and edits terrain voxels through VoxelManager chunk data, treating each voxel as either
 * empty (0) or filled. GetCellAtCoord reports a cell as fully filled when a voxel is present
 * there. LocalPushVoxelsUp fills the empty voxels of the given cells with dirt, and EditVoxels
 * fills or clears a whole box. Coordinates outside the chunks are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TerrainData
{
    public const byte FullFillAmount = 255;

    public static void GetCellAtCoord(Vector3Int coord, out TerrainCell cell)
    {
        // cell stays null when the coordinate resolves to no chunk, so callers must check it.
        cell = null;
        if (!VoxelManager.instance.TryGetChunkAndIndex(coord, out _, out _))
        {
            return;
        }
        cell = new TerrainCell
        {
            coord = coord,
            fillAmount = VoxelManager.instance.HasAnyVoxelNominal(coord) ? FullFillAmount : (byte)0
        };
    }

    public static void LocalPushVoxelsUp(List<TerrainCell> cells)
    {
        foreach (TerrainCell cell in cells)
        {
            if (VoxelManager.instance.TryGetChunkAndIndex(cell.coord, out int chunkIndex, out int index))
            {
                // Non-empty voxels keep their type; only empty ones become dirt.
                if (VoxelManager.instance.chunkData[chunkIndex].voxels[index] == 0)
                {
                    VoxelManager.instance.chunkData[chunkIndex].voxels[index] = VoxelClearer.dirtType;
                }
                cell.fillAmount = FullFillAmount;
            }
        }
    }

    public static void EditVoxels(Vector3Int min, Vector3Int max, int fillAmount)
    {
        // Bounds are inclusive, so min (0,0,0) to max (1,1,1) visits 8 voxels. Any fillAmount
        // above zero fills and zero or below clears; partial amounts are not stored.
        for (int x = min.x; x <= max.x; x++)
        {
            for (int y = min.y; y <= max.y; y++)
            {
                for (int z = min.z; z <= max.z; z++)
                {
                    if (VoxelManager.instance.TryGetChunkAndIndex(new Vector3Int(x, y, z), out int chunkIndex, out int index))
                    {
                        byte current = VoxelManager.instance.chunkData[chunkIndex].voxels[index];
                        VoxelManager.instance.chunkData[chunkIndex].voxels[index] = fillAmount > 0 ? (current != 0 ? current : VoxelClearer.dirtType) : (byte)0;
                    }
                }
            }
        }
    }
}
