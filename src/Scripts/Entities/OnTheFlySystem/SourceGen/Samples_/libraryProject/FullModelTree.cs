using UnityEngine;

public class FullModelTree
{
    public int GetValue(Vector3Int coord)
    {
        return VoxelManager.instance.GetVoxel(coord);
    }

    public ushort GetBits(Vector3Int coord)
    {
        return VoxelManager.instance.GetVoxel(coord);
    }

    public bool TryGetTopmostCoordFromBelow(Vector3Int coord, int minHeight, out Vector3Int topmost)
    {
        for (int y = coord.y; y >= minHeight; y--)
        {
            Vector3Int posn = new Vector3Int(coord.x, y, coord.z);
            if (VoxelManager.instance.HasAnyVoxelNominal(posn))
            {
                topmost = posn;
                return true;
            }
        }
        topmost = coord;
        return false;
    }

    public bool TryGetTopmostCoordAbove(Vector3Int coord, int maxHeight, out Vector3Int topmost)
    {
        for (int y = coord.y; y <= maxHeight; y++)
        {
            Vector3Int posn = new Vector3Int(coord.x, y, coord.z);
            if (!VoxelManager.instance.HasAnyVoxelNominal(posn))
            {
                topmost = posn;
                return true;
            }
        }
        topmost = coord;
        return false;
    }
}
