/*
 * Places items evenly on a horizontal circle of radius 1.5 around a position, at angle 2πi/n for
 * item i. For example, four items land at +x, +z, -x and -z. An empty list runs no iterations, so
 * there is no division by zero.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class ItemInjection {
    public const float SPREAD_RADIUS = 1.5f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SpreadItemsNearDeconstructedMachine(List<GameObject> items, Vector3 position) {
        for (int i = 0; i < items.Count; ++i) {
            float angle = 2f * Mathf.PI * i / items.Count;
            // Only X and Z are offset; each item takes the centre's Y.
            items[i].transform.position = position + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * SPREAD_RADIUS;
        }
    }
}
