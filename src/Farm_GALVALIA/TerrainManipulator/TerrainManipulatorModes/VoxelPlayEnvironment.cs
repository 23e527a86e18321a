/*
 * Voxel grid anchored at this component's transform with unit voxel size, converting world
 * positions to grid cells, cell corners and floor heights.
 */
using UnityEngine;

public class VoxelPlayEnvironment : MonoBehaviour
{
    public enum GridType
    {
        WhiteReal
    }

    public const float VOXEL_SIZE = 1f;
    public const float GRID_SIZE = 1f;

    public float VoxelHalfHeight
    {
        get { return VOXEL_SIZE * 0.5f; }
    }

    public float VoxelHalfWidth
    {
        get { return VOXEL_SIZE * 0.5f; }
    }

    public float VoxelStep
    {
        get { return VOXEL_SIZE; }
    }

    public float GridSpacingWorldUnits
    {
        get { return GRID_SIZE; }
    }

    public Vector3Int SnapToGrid(Vector3 position, GridType gridType)
    {
        // Floors the offset from the transform, so with the transform at origin (1.7, -0.2, 3)
        // becomes (1, -1, 3); gridType does not change the result.
        return Vector3Int.FloorToInt((position - transform.position) / VOXEL_SIZE);
    }

    public Vector3 GetVoxelPosition(Vector3 position)
    {
        // Returns the world position of the cell's minimum corner, not its centre.
        return transform.position + (Vector3)SnapToGrid(position, GridType.WhiteReal) * VOXEL_SIZE;
    }

    public Vector3 SnapToFloor(Vector3 position)
    {
        // Only y snaps, down to the grid level below; x and z pass through unchanged.
        return new Vector3(position.x, transform.position.y + Mathf.Floor((position.y - transform.position.y) / VOXEL_SIZE) * VOXEL_SIZE, position.z);
    }
}
