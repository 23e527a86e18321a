/*
 * Workspace holding a voxel manager and an actions panel, with two inclusive box tests on integer
 * min and max corners.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class LevelWorkspace
{
    public VoxelManager voxelManager;
    public VoxelActionsPanel actionsPanel = new VoxelActionsPanel();
    public bool imported;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Intersects(in Vector3Int aMin, in Vector3Int aMax, in Vector3Int bMin, in Vector3Int bMax)
    {
        // Touching boxes count as intersecting: a.max.x 3 and b.min.x 3 overlap on x.
        return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Contains(in Vector3Int aMin, in Vector3Int aMax, in Vector3Int bMin, in Vector3Int bMax)
    {
        // True only when box b lies wholly inside box a; shared faces still count as inside.
        return aMin.x <= bMin.x && aMax.x >= bMax.x && aMin.y <= bMin.y && aMax.y >= bMax.y && aMin.z <= bMin.z && aMax.z >= bMax.z;
    }
}
