/*
 * Plain struct carrying one integer voxel coordinate named point_floor.
 */
using UnityEngine;

public struct MoleCastPoint
{
    public Vector3Int point_floor;
}
