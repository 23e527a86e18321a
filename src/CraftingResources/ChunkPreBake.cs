/*
 * Per-chunk record of an id and the inclusive min, max and center voxel coordinates.
 */
using UnityEngine;

public struct ChunkPreBake
{
    public int id;
    public Vector3Int min;
    public Vector3Int max;
    public Vector3Int centerPt;
}
