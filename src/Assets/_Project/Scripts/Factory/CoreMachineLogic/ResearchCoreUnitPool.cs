/*
 * Pools research core preview visuals as instantiated prefab copies under one parent, split
 * between an active set and an inactive list. GetNewInstance hands visuals out and prefers reusing
 * an inactive one. FreeInstanceFromPool, DestroyInstance and ClearAll move visuals back to the
 * inactive list. InitPrefabs grows the pool up to a requested total and never shrinks it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of research core unit visuals. Instances spawn as child objects of the given parent. 
/// </summary>
[System.Serializable]
public class ResearchCoreUnitPool
{
    public ResearchCoreVisuals poolPrefab;

    [SerializeField]
    public int initPoolSize;

    /// <summary>
    /// A set, so adding the same visual twice keeps a single entry.
    /// </summary>
    public HashSet<ResearchCoreVisuals> activeObjs = new HashSet<ResearchCoreVisuals>();
    public List<ResearchCoreVisuals> inactiveObjs = new List<ResearchCoreVisuals>();

    public Transform parent;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ResearchCoreVisuals GetUnitPrefab()
    {
        ResearchCoreVisuals result;
        // An empty pool creates a first copy and marks it active. Otherwise an arbitrary active
        // visual is returned, or the first inactive one when none is active, and nothing moves
        // between the collections.
        if (activeObjs.Count == 0 && inactiveObjs.Count == 0)
        {
            result = UnityEngine.Object.Instantiate(poolPrefab, parent) as ResearchCoreVisuals;
            activeObjs.Add(result);
            return result;
        }
        HashSet<ResearchCoreVisuals>.Enumerator checkActiveQuery = activeObjs.GetEnumerator();
        checkActiveQuery.MoveNext();
        result = activeObjs.Count > 0 ? checkActiveQuery.Current : inactiveObjs[0];
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Init(Transform parent)
    {
        this.parent = parent;
        InitPrefabs(initPoolSize);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void InitPrefabs(int count = 1)
    {
        // Counts active and inactive visuals together. With 2 active, 1 inactive and count 5, it
        // makes 5-2-1 = 2 new inactive copies; a count at or below the total does nothing.
        if (activeObjs.Count + inactiveObjs.Count < count)
        {
            int limitCount = count - activeObjs.Count - inactiveObjs.Count;
            for (int i = 0; i < limitCount; i++)
            {
                inactiveObjs.Add(Object.Instantiate(poolPrefab, parent) as ResearchCoreVisuals);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ResearchCoreVisuals GetNewInstance()
    {
        ResearchCoreVisuals result;
        // Source order: a new prefab copy for an empty pool, else the first inactive visual, else
        // a clone of an arbitrary active visual.
        if (activeObjs.Count == 0 && inactiveObjs.Count == 0)
        {
            result = Object.Instantiate(poolPrefab, parent) as ResearchCoreVisuals;
        }
        else if (inactiveObjs.Count > 0)
        {
            result = inactiveObjs[0];
            inactiveObjs.RemoveAt(0);
        }
        else
        {
            HashSet<ResearchCoreVisuals>.Enumerator checkActiveQuery = activeObjs.GetEnumerator();
            checkActiveQuery.MoveNext();
            result = Object.Instantiate(checkActiveQuery.Current, parent) as ResearchCoreVisuals;
        }

        // Every path ends with the visual in the active set and its GameObject enabled.
        activeObjs.Add(result);
        result.gameObject.SetActive(true);
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ClearAll()
    {
        // Each outer pass moves at most one active visual with a nonzero myModels to the inactive
        // list. It breaks out of the foreach right after the removal, so the set is never
        // enumerated after being modified. Visuals whose myModels is zero stay active.
        int count = activeObjs.Count;
        for (int i = 0; i < count; i++)
        {
            foreach (var obj in activeObjs)
            {
                if (obj.myModels != Vector2Int.zero)
                {
                    obj.SetBuilderDeactivated();
                    inactiveObjs.Add(obj);
                    activeObjs.Remove(obj);
                    break;
                }
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void FreeInstanceFromPool(ResearchCoreVisuals target)
    {
        // Visuals that are not in the active set are ignored, so freeing the same one twice does
        // nothing.
        if (activeObjs.Contains(target))
        {
            inactiveObjs.Add(target);
            activeObjs.Remove(target);
            target.gameObject.SetActive(false);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DestroyInstance(ResearchCoreVisuals target)
    {
        if (activeObjs.Contains(target))
        {
            // Unlike FreeInstanceFromPool, this also zeroes myModels through SetBuilderDestroy
            // before deactivating.
            target.SetBuilderDestroy();
            inactiveObjs.Add(target);
            activeObjs.Remove(target);
            target.gameObject.SetActive(false);
        }
    }
}
