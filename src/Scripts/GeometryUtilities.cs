/*
 * Tests whether a point lies inside bounds on X and Z only, with the edges counted as inside.
 * Height is not checked.
 */
using UnityEngine;

public static class GeometryUtilities
{
    public static bool ContainsPoint(Bounds bounds, Vector3 point)
    {
        return point.x >= bounds.min.x && point.x <= bounds.max.x
            && point.z >= bounds.min.z && point.z <= bounds.max.z;
    }
}
