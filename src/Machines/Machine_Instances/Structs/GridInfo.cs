/*
 * Serializable per-machine grid placement record: integer min and max corners, size, quarter-turn
 * rotation, and a derived world centre and bounding box, plus connection, axle and discovery
 * fields. gridMax is recomputed as gridMin + size - 1 by the constructor and the Init and Rotate
 * methods, so callers change gridMin or size and then call one of these to keep both corners
 * consistent. InitMatricesFromCurrentCoords derives worldGridPosition and unityMachineAABB, which
 * the edge and anchor helpers read. Being a struct, methods change the copy they are called on,
 * while ModifyGridPositionWithSceneConversion returns a moved copy instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]public partial struct GridInfo
{
    public Vector3Int gridMin;
    public Vector3Int gridMax;
    public Vector3Int size;
    public int rotationIndex;
    public Vector3 worldGridPosition;
    public Bounds unityMachineAABB;
    public int baseInstanceNum;
    public uint id;
    public int xOff;
    public int zOff;
    public RequiredResource requiredResource;
    public Transform curGridPlacement;
    public RaycastHit hit;
    public bool snapped;
    public List<AxlePortConnection> axlePortConnections;
    public int axleCount;
    public bool isUnbuilt;

    public int xMin {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => gridMin.x;
    }
    public int yMin {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => gridMin.y;
    }
    public int zMin {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => gridMin.z;
    }
    public int xMax {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => gridMax.x;
    }
    public int yMax {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => gridMax.y;
    }
    public int zMax {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => gridMax.z;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static GridInfo NullGridInfo() {
        // baseInstanceNum -1 marks the empty record; every other field is zero.
        return new GridInfo() { baseInstanceNum = -1 };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitWithSizeAndGridMin(Vector3Int newSize, Vector3 newGridMin) {
        size = newSize;
        // Rounds the float corner to the nearest cell; size (2,1,3) at (4,0,5) gives gridMax
        // (5,0,7).
        gridMin = Vector3Int.RoundToInt(newGridMin);
        gridMax = gridMin + size - Vector3Int.one;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RotateCoordinatesDiscreteCW() {
        // Each quarter turn swaps the x and z sizes around a fixed gridMin, so a 2x1x3 footprint
        // becomes 3x1x2; the centre and bounds are not refreshed here.
        rotationIndex = (rotationIndex + 1) % 4;
        size = new Vector3Int(size.z, size.y, size.x);
        gridMax = gridMin + size - Vector3Int.one;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitMatricesFromCurrentCoords() {
        gridMax = gridMin + size - Vector3Int.one;
        // Centre of the cell range: gridMin (4,0,5) with size (2,1,3) gives (5, 0.5, 6.5).
        worldGridPosition = (Vector3)gridMin + (Vector3)size * 0.5f;
        unityMachineAABB = new Bounds(worldGridPosition, size);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitGridInfoWithCoords(bool initMatrices, bool ignoreVoxels, bool canBlockDefinition = false) {
        gridMax = gridMin + size - Vector3Int.one;
        if (initMatrices) {
            InitMatricesFromCurrentCoords();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo(Vector3Int pos) : this() {
        gridMin = pos;
        gridMax = pos;
        size = Vector3Int.one;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3Int ThisMatrixTimesOffset(Vector3Int offset) {
        // Each quarter turn maps (x, y, z) to (z, y, -x); with rotationIndex 1, offset (1,0,0)
        // becomes (0,0,-1) before gridMin is added.
        Vector3Int rotated = offset;
        for (int i = 0; i < rotationIndex; i++) {
            rotated = new Vector3Int(rotated.z, rotated.y, -rotated.x);
        }
        return gridMin + rotated;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsAdjacent(Vector3Int pos, GridInfo other) {
        // Per-axis gap from pos to the other box, zero inside that axis range; adjacency needs a
        // total gap of exactly one, so inside and diagonal cells return false.
        int dx = Mathf.Max(0, Mathf.Max(other.gridMin.x - pos.x, pos.x - other.gridMax.x));
        int dy = Mathf.Max(0, Mathf.Max(other.gridMin.y - pos.y, pos.y - other.gridMax.y));
        int dz = Mathf.Max(0, Mathf.Max(other.gridMin.z - pos.z, pos.z - other.gridMax.z));
        return dx + dy + dz == 1;
    }

    public bool ShouldCheckBoundIntersect(Vector3Int up) {
        // True when up is nonzero on some axis where size is also nonzero.
        return size.x * up.x != 0 || size.y * up.y != 0 || size.z * up.z != 0;
    }

    /// <summary>
    /// Half the larger horizontal size; y is ignored.
    /// </summary>
    public float outerRadius {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => Mathf.Max(size.x, size.z) * 0.5f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetPosAtEdgeOfGrid(int dimX, int dimY, Vector3 direction) {
        Vector3 dir = direction.normalized;
        // dimX pads both x and z and dimY pads y; size (2,1,2), dimX 1, direction right gives the
        // centre plus (1.5, 0, 0).
        return worldGridPosition + new Vector3(dir.x * (size.x + dimX), dir.y * (size.y + dimY), dir.z * (size.z + dimX)) * 0.5f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetCrankGeneratorNextPosition(Vector3 direction) {
        // Steps axleCount + 1 units from the centre along the normalized direction.
        return worldGridPosition + direction.normalized * (axleCount + 1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetOuterRadialGeoRelativeAnchor(Vector3 relativeAnchor, Vector2Int dims, float radius) {
        // Pushes the anchor outward horizontally by radius plus half the larger dim; an anchor
        // with zero x and z gets no outward push, since normalizing zero gives zero.
        Vector3 outward = new Vector3(relativeAnchor.x, 0f, relativeAnchor.z).normalized;
        return worldGridPosition + relativeAnchor + outward * (radius + Mathf.Max(dims.x, dims.y) * 0.5f);
    }

    public bool isDiscovered;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkAsDiscovered() {
        isDiscovered = true;
    }

    /// <summary>
    /// Quarter turns to degrees about y: rotationIndex 3 gives 270.
    /// </summary>
    public int yawRotation {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => rotationIndex * 90;
    }

    public Quaternion orientation {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => Quaternion.Euler(0f, yawRotation, 0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo ModifyGridPositionWithSceneConversion(Vector3 scenePosition) {
        // Works on a copy, so the receiver is unchanged; size is kept and the new corner is
        // rounded from scenePosition.
        GridInfo moved = this;
        moved.InitWithSizeAndGridMin(size, scenePosition);
        moved.InitMatricesFromCurrentCoords();
        return moved;
    }
}
