/*
 * Samples a square grid of vertical raycasts around a point and returns the hit closest to that
 * point, limited to the given layer mask.
 */
using UnityEngine;

public static class MachineAlignmentUtils
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool GetClosestWater(Vector3 position, int searchRadius, float maxDistance, int layerMask, out RaycastHit closestHit)
    {
        closestHit = default;
        bool found = false;
        for (int x = -searchRadius; x <= searchRadius; x++)
        {
            for (int z = -searchRadius; z <= searchRadius; z++)
            {
                // Each ray starts maxDistance above the point at an integer x/z offset and runs
                // 2*maxDistance down, so it covers maxDistance above and below; a searchRadius of
                // 1 casts 9 rays.
                var origin = new Vector3(position.x + x, position.y + maxDistance, position.z + z);
                // The first hit is always taken because found is still false; later hits replace
                // it only when strictly nearer to position, so a tie keeps the earlier ray.
                if (Physics.Raycast(origin, Vector3.down, out var hit, maxDistance * 2f, layerMask) && (!found || Vector3.Distance(hit.point, position) < Vector3.Distance(closestHit.point, position)))
                {
                    closestHit = hit;
                    found = true;
                }
            }
        }
        return found;
    }
}
