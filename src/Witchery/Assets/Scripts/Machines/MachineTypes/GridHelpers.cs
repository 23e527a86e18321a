/*
 * Static helpers for mapping between world positions, grid cells and machine footprints. They read
 * machine definitions from MachineManager, occupied cells from WorldGrid and voxels from
 * VoxelManager. Rotations are turned into quarter turns with the same formula as BlockInfo.
 * GenerateGridCenteredOnPoint scans a box of cells and marks each one as free or blocked.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GridHelpers
{
    public static int EvaluateNumVoxelsInside(BoundsInt bounds)
    {
        // Absolute values let a bounds with a negative size count the same as its mirror image, so
        // size (2, -3, 1) gives 6.
        return Mathf.Abs(bounds.size.x) * Mathf.Abs(bounds.size.y) * Mathf.Abs(bounds.size.z);
    }

    public static BuilderInfo.SnapObjectType GetStructureGridLayer(MachineTypeEnum machineType)
    {
        var info = MachineManager.instance.GetDefinition(machineType);
        // Machine types with no definition fall back to SnapObjectType.None.
        return info != null ? info.objectType : BuilderInfo.SnapObjectType.None;
    }

    public static int GetMapLayers()
    {
        return Player.instance.builder.defaultMask;
    }

    public static Vector3Int RoundGridPositionInProperDirection(Vector3Int gridPos, Vector3 halfExtents, bool roundDown)
    {
        // Subtracts the half extents, then rounds each axis down or up. For gridPos (3,0,0) and
        // halfExtents (1.5,0,0) the result is 1.5 on x, so rounding down gives 1 and rounding up
        // gives 2.
        var shifted = (Vector3) gridPos - halfExtents;
        return roundDown ? Vector3Int.FloorToInt(shifted) : new Vector3Int(Mathf.CeilToInt(shifted.x), Mathf.CeilToInt(shifted.y), Mathf.CeilToInt(shifted.z));
    }

    public static void GenerateGridCenteredOnPoint(Vector3 center, Vector3 size, out Quaternion rotation, out Vector3 minCorner, out Dictionary<Vector3Int, int> free, Quaternion quat)
    {
        rotation = quat;
        // minCorner keeps the exact fractional corner, while min floors it to the cell that
        // contains it. The dimensions round each size up so partial cells are included; a size of
        // 2.5 scans 3 cells.
        minCorner = center - size * 0.5f;
        var min = Vector3Int.FloorToInt(minCorner);
        var dims = new Vector3Int(Mathf.CeilToInt(size.x), Mathf.CeilToInt(size.y), Mathf.CeilToInt(size.z));
        free = new Dictionary<Vector3Int, int>();
        for (int x = 0; x < dims.x; ++x)
        {
            for (int y = 0; y < dims.y; ++y)
            {
                for (int z = 0; z < dims.z; ++z)
                {
                    // Keys are offsets from min, not world cells, so (0,0,0) is the lowest corner
                    // cell.
                    var local = new Vector3Int(x, y, z);
                    var cell = min + local;
                    // 1 marks a free cell. 0 marks a cell that is already in WorldGrid's occupied
                    // cells or holds a voxel.
                    free[local] = WorldGrid.inst.occupiedCells.ContainsKey(cell) || VoxelManager.instance.HasAnyVoxelNominal(cell) ? 0 : 1;
                }
            }
        }
    }

    public static void GetOriginalRBALBoundsValues(int index, StreamedHologramData visuals, out Vector3 halfSize, out Vector3 center)
    {
        // The visual's scale is treated as its full size, so halving it gives the half size; the
        // center is the visual's position.
        halfSize = visuals.scale * 0.5f;
        center = visuals.position;
    }

    public static Vector3 GetGridPositionOffsetFromCenterRoundingInProperDirection(Vector3 halfSize)
    {
        // An axis gets a 0.5 offset when its full size, rounded to whole cells, is odd. So
        // halfSize (1.5, 1, 0.5) gives full sizes 3, 2 and 1, and the result is (0.5, 0, 0.5).
        return new Vector3(
            Mathf.RoundToInt(halfSize.x * 2f) % 2 == 1 ? GridConstants.halfPointOffset : 0f,
            Mathf.RoundToInt(halfSize.y * 2f) % 2 == 1 ? GridConstants.halfPointOffset : 0f,
            Mathf.RoundToInt(halfSize.z * 2f) % 2 == 1 ? GridConstants.halfPointOffset : 0f);
    }

    public static Vector3Int RotationQuaternionToSize(Quaternion rotation, in Vector3Int dimensions)
    {
        // Yaw snaps to the nearest quarter turn, and 359 degrees counts as 0. At 90 or 270 degrees
        // the x and z sizes swap, so (2,1,3) becomes (3,1,2).
        int yawIndex = (Mathf.RoundToInt(rotation.eulerAngles.y / 90f) % 4 + 4) % 4;
        return yawIndex % 2 == 1 ? new Vector3Int(dimensions.z, dimensions.y, dimensions.x) : dimensions;
    }

    public class GenericPrefabInfo
    {
        public GameObject objRef;
        public ProceduralRBALVisuals visualsMasks;
        public ProceduralRBALVisuals lightsPrefab;

        /// <summary>
        /// The reference is cleared even when the object was already destroyed, so a second call
        /// does nothing.
        /// </summary>
        public void Destroy()
        {
            if (objRef != null)
                Object.Destroy(objRef);
            objRef = null;
        }
    }

    public static bool GetGenericPrefabInfo(GenericMachineInstanceRef refInst, in ProceduralRBALVisuals structMesh, out GenericPrefabInfo genericInfo)
    {
        // The info is created with both visual fields set to the same mesh, and it is created even
        // when the method returns false.
        genericInfo = new GenericPrefabInfo { visualsMasks = structMesh, lightsPrefab = structMesh };
        return refInst.IsValid() && structMesh != null;
    }

    public static Vector3 RoundVector3ToIncrements(this Vector3 value, float increment)
    {
        // Snaps each axis to the nearest multiple of increment; 1.3 with an increment of 0.5 gives
        // 2.6, which rounds to 3, so the result is 1.5.
        return new Vector3(
            Mathf.Round(value.x / increment) * increment,
            Mathf.Round(value.y / increment) * increment,
            Mathf.Round(value.z / increment) * increment);
    }

    public static Vector3 SimpleGridToWorldPositionNoHalfPointOffset(this Vector3Int gridPos)
    {
        return WorldGrid.inst.WorldGridPosToUnityWorldPos(gridPos);
    }

    public static Vector3Int WorldToGridPositionNoHalfPointOffset(this Vector3 worldPos)
    {
        // Floors each axis, so -0.2 maps to cell -1, not 0.
        return Vector3Int.FloorToInt(worldPos);
    }
}
