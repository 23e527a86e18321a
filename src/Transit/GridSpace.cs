/*
 * Wraps an integer grid coordinate.
 */
using UnityEngine;

public class GridSpace {
    public Vector3Int coord;

    public GridSpace(Vector3Int coord) {
        this.coord = coord;
    }

    public GridSpace Add(Vector3 offset) {
        // The offset is rounded on each axis to the nearest integer before it is added, so (0.6,
        // -0.4, 2.2) becomes (1, 0, 2).
        return new GridSpace(coord + Vector3Int.RoundToInt(offset));
    }

    public Matrix4x4 GetToWorldMatrix() {
        // A translation-only matrix at the coordinate's world position, with no rotation and unit
        // scale.
        return Matrix4x4.TRS(WorldGrid.inst.WorldGridPosToUnityWorldPos(coord), Quaternion.identity, Vector3.one);
    }
}
