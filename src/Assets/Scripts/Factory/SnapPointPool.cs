/*
 * Keeps a list of inactive "SnapPoint" GameObjects parented under one transform, which
 * InitializePool fills up to 32.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SnapPointPool
{
    public const int POOL_SIZE = 32;
    public Transform parent;
    public readonly List<GameObject> pool = new List<GameObject>();

    public SnapPointPool(Transform parent)
    {
        this.parent = parent;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitializePool()
    {
        // The loop starts at the current count, so calling it again only tops the pool up to
        // POOL_SIZE and never adds duplicates.
        for (int i = pool.Count; i < POOL_SIZE; ++i)
        {
            var snapPoint = new GameObject("SnapPoint");
            snapPoint.transform.SetParent(parent);
            snapPoint.SetActive(false);
            pool.Add(snapPoint);
        }
    }
}
