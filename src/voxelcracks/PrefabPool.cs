/*
 * Pools GPU instancer instance data, with one free stack for each pool type and prefab pair.
 * Getting pops a reused entry or makes a new one, and returning pushes the entry back onto its
 * pair's stack.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GPUInstancer;
using UnityEngine;

public class PrefabPool
{
    public Dictionary<(PrefabPoolType, GameObject), Stack<GPUInstancerPrefabManager.PrefabInstanceData>> freeGpuFriendlyInstances = new Dictionary<(PrefabPoolType, GameObject), Stack<GPUInstancerPrefabManager.PrefabInstanceData>>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GPUInstancerPrefabManager.PrefabInstanceData GetGpuFriendlyPool(PrefabPoolType type, GameObject prefab)
    {
        // Whether the key is missing or the stack is empty, a new instance is returned, so getting
        // never comes back empty-handed.
        if (freeGpuFriendlyInstances.TryGetValue((type, prefab), out var free) && free.Count > 0)
        {
            return free.Pop();
        }
        return new GPUInstancerPrefabManager.PrefabInstanceData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReturnAndReleaseGpuFriendlyPool(PrefabPoolType type, GameObject prefab, GPUInstancerPrefabManager.PrefabInstanceData instanceData)
    {
        // A pair's stack is created the first time data is returned for it. The most recently
        // returned entry is the first one reused.
        if (!freeGpuFriendlyInstances.TryGetValue((type, prefab), out var free))
        {
            free = new Stack<GPUInstancerPrefabManager.PrefabInstanceData>();
            freeGpuFriendlyInstances[(type, prefab)] = free;
        }
        free.Push(instanceData);
    }
}
