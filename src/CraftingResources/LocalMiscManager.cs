/*
 * Per-terrain helper that queues save regions and says whether a voxel may be changed, by looking
 * up its material byte in a 256-entry cannot-fill table.
 */
using System.Collections.Generic;
using UnityEngine;
using Voxeland5;

public class LocalMiscManager
{
    public Voxeland voxeland;
    public bool[] cannotFill = new bool[256];
    public List<BoundsInt> requestedSaves = new List<BoundsInt>();

    public LocalMiscManager(Voxeland voxeland)
    {
        this.voxeland = voxeland;
    }

    public void RequestSave(int minX, int minZ, int maxX, int maxZ)
    {
        // Turns inclusive x/z bounds into a full-height box; for example, minX 0 and maxX 31 give
        // a width of 32.
        requestedSaves.Add(new BoundsInt(minX, 0, minZ, maxX - minX + 1, voxeland.sizeY, maxZ - minZ + 1));
    }

    public bool CanModifyVoxAtPoint(int x, int y, int z, VoxelMaterial material)
    {
        var mat = voxeland.mat;
        // Missing material data or coordinates outside it return false.
        if (mat == null || mat.Data == null || x < 0 || y < 0 || z < 0 || x >= mat.xSize || y >= mat.ySize || z >= mat.zSize)
        {
            return false;
        }
        return !cannotFill[mat.Data[x, y, z]];
    }
}
