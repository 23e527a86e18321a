/*
 * Turns world positions, rotations and scales into integer voxel boxes and answers build and
 * occupancy questions about them. GetState sizes and centres a GridInfo box, and CheckCanBuild
 * hands that box to WorldGrid.inst.CheckCanBuild. The point, range and ray queries read
 * WorldGrid.inst.occupiedCells and resolve machine ids through MachineManager.instance. The
 * remaining helpers snap positions to whole cells, either globally or relative to this component's
 * transform and gridWidth.
 */
using Mirror;
using PropStreaming;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using static GridManager;

[AddComponentMenu("Managers/Grid Manager", 100)]
public class GridManager : MonoBehaviour
{
    public const int DEFAULT_WATER_CLEARANCE = 5;

    [NonSerialized]
    public int _startingChunk;
    [NonSerialized]
    public int _xNumChunks;
    [NonSerialized]
    public int _yNumChunks;
    [NonSerialized]
    public int _zNumChunks;
    public ChunkGridData[] chunkDatas;
    public Dictionary<GenericMachineInstanceRef, GridBuildData> objToCoords;
    public ZoneRange[] protectedRangeCoords;
    public int numProtectedRangeCoords;
    public PropInstanceVoxelLookup coordToFrill;
    public bool updatedPlayerVoxels;
    public HashSet<Vector3Int> playerVoxels;
    public readonly HashSet<Vector3Int> _cachedPlayerVoxelsChanges = new HashSet<Vector3Int>();
    public List<Vector3Int> _customFootprintCoords = new List<Vector3Int>();
    public const int PROTECTION_VOXEL_GROUP_THRESHOLD = 4;
    public const int BUILD_OVER_FRILL_HARDNESS_THRESHOLD = 1;
    public Transform gridBox;

    public struct ZoneRange
    {
        public int ax;
        public int ay;
        public int az;
        public int bx;
        public int by;
        public int bz;
    }

    public struct ChunkGridData
    {
        public Dictionary<ushort, int> coordClearanceCheck;
        public Dictionary<ushort, GenericMachineInstanceRef> coordToObj;
        public Dictionary<ushort, HashSet<MachineInstanceRef<InserterInstance>>> inserterConnections;
        public HashSet<ushort> protectedIndividualCoords;
        public HashSet<ushort> waterCoords;
        public Dictionary<ushort, int> coordToObstruction;
    }

    public struct GridBuildData
    {
        public int gridClearance;
        public Vector3Int minCoord;
        public Vector3Int maxCoord;
        public Vector3Int[] extraCoords;
        public bool usesModifyOperations;
        public ModifyOperationData[] modOperations;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetState(Vector3 position, Quaternion rotation, Vector3 scale)
    {
        // Rotating the scale vector swaps its axes under quarter turns. For example, scale (2,1,3)
        // turned 90° about Y becomes about (3,1,-2), and the abs, round and minimum-1 steps give
        // size (3,1,2).
        Vector3 extents = rotation * scale;
        Vector3Int size = new Vector3Int(Mathf.Max(1, Mathf.RoundToInt(Mathf.Abs(extents.x))), Mathf.Max(1, Mathf.RoundToInt(Mathf.Abs(extents.y))), Mathf.Max(1, Mathf.RoundToInt(Mathf.Abs(extents.z))));
        GridInfo gridInfo = new GridInfo();
        // Subtracting half the size makes position the box centre. The metal cost that follows is
        // the box volume, for example 3*1*2 = 6.
        gridInfo.InitWithSizeAndGridMin(size, position - (Vector3)size * 0.5f);
        gridInfo.InitMatricesFromCurrentCoords();
        gridInfo.curGridPlacement = gridBox;
        gridInfo.requiredResource.inventory.metalCost = size.x * size.y * size.z;
        return gridInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CheckCanBuild(Vector3 position, Vector3Int dimensions, Quaternion rotation, bool isInside)
    {
        GridInfo gridInfo = GetState(position, rotation, dimensions);
        return WorldGrid.inst.CheckCanBuild(ref gridInfo, true, isInside);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TestBoundsOverlap(ref GridInfo other, Vector3Int start, Vector3Int end)
    {
        // Every bound is inclusive, so two boxes that only share a face still count as
        // overlapping.
        return other.gridMin.x <= end.x && other.gridMax.x >= start.x && other.gridMin.y <= end.y && other.gridMax.y >= start.y && other.gridMin.z <= end.z && other.gridMax.z >= start.z;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TestPointIntersection(Func<GridInfo, bool> overlaps, Vector3Int from, Vector3Int to, Func<GridInfo, bool> shouldCheck)
    {
        // Taking the per-axis min and max means the order of from and to does not matter.
        Vector3Int min = Vector3Int.Min(from, to);
        Vector3Int max = Vector3Int.Max(from, to);
        foreach (var cell in WorldGrid.inst.occupiedCells)
        {
            Vector3Int p = cell.Key;
            if (p.x < min.x || p.x > max.x || p.y < min.y || p.y > max.y || p.z < min.z || p.z > max.z)
                continue;
            // Cells whose machine id does not resolve to a machine are skipped and never block.
            if (!MachineManager.instance.GetGenericRefFromId(cell.Value.machineId, out GenericMachineInstanceRef machineRef))
                continue;
            GridInfo other = machineRef.GetGridInfo();
            // shouldCheck is evaluated first, so overlaps only runs on machines that pass the
            // filter. The first hit returns false, so true means nothing in range overlapped.
            if (shouldCheck(other) && overlaps(other))
                return false;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Ray ValidateState(Ray ray, int mask)
    {
        // Only the origin is snapped to the nearest whole coordinate; the direction passes through
        // unchanged.
        return new Ray(Vector3Int.RoundToInt(ray.origin), ray.direction);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TestRayIntersect(int mask, Ray ray, float length)
    {
        // Samples points at i = 0 through ceil(length) inclusive, so a length of 2.3 tests 4
        // points. The spacing between points equals the magnitude of direction.
        for (int i = 0; i <= Mathf.CeilToInt(length); i++)
        {
            if (WorldGrid.inst.occupiedCells.ContainsKey(Vector3Int.RoundToInt(ray.origin + ray.direction * i)))
                return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 FloatToGrid(Vector3 position)
    {
        // Mathf.Round sends exact halves to the even integer, so 2.5 becomes 2 and 3.5 becomes 4.
        return new Vector3(Mathf.Round(position.x), Mathf.Round(position.y), Mathf.Round(position.z));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3Int WorldToVoxelPosition(Vector3 position)
    {
        // Flooring differs from FloatToGrid on negative values: -0.5 gives voxel -1 here but 0
        // there.
        return Vector3Int.FloorToInt(position);
    }

    public float gridWidth = 1f;
    public Vector3 palletDimension;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CalculateGridPositions(bool hasGridAlignment)
    {
        // Floors the transform onto the lower corner of its current cell; without alignment the
        // position is left as is.
        if (hasGridAlignment)
            transform.position = Vector3Int.FloorToInt(transform.position);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3Int NearestPositionClamped(Vector3 localPos, bool hasGridAlignment)
    {
        Vector3 cells = localPos / gridWidth;
        Vector3Int nearest = hasGridAlignment ? Vector3Int.FloorToInt(cells) : Vector3Int.RoundToInt(cells);
        // A zero palletDimension turns clamping off entirely. Any axis below 1 still clamps that
        // axis to 0 through Max. For example, a pallet x of 2.5 allows x from 0 to 2.
        if (palletDimension != Vector3.zero)
        {
            nearest.x = Mathf.Clamp(nearest.x, 0, Mathf.Max(0, Mathf.CeilToInt(palletDimension.x) - 1));
            nearest.y = Mathf.Clamp(nearest.y, 0, Mathf.Max(0, Mathf.CeilToInt(palletDimension.y) - 1));
            nearest.z = Mathf.Clamp(nearest.z, 0, Mathf.Max(0, Mathf.CeilToInt(palletDimension.z) - 1));
        }
        return nearest;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3Int ToGridPosition(Vector3 worldPos)
    {
        // Cell indices are relative to this transform and floored, so any point inside a cell maps
        // to that cell's lower corner.
        return Vector3Int.FloorToInt((worldPos - transform.position) / gridWidth);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsInBounds(Vector3 pos, Vector3 origin, Vector3 box)
    {
        Vector3 delta = pos - origin;
        // Compares each axis against half of box, inclusive, so a point exactly on a face counts
        // as inside.
        return Mathf.Abs(delta.x) <= box.x / 2f && Mathf.Abs(delta.y) <= box.y / 2f && Mathf.Abs(delta.z) <= box.z / 2f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetAtPosition(Vector3Int position, MachineTypeEnum type, out int index)
    {
        // A machine found at the position only counts if its list type matches. Otherwise index is
        // reset to -1 even when the lookup itself succeeded.
        if (MachineManager.instance.TryGetIndexAtLocation(position, out IMachineList list, out index) && list.myType == type)
        {
            return true;
        }
        index = -1;
        return false;
    }
}
