/*
 * Marks the grid chunks around a box as modified once editing ends.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class BiomeSampler
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void EditingChunk(Vector3 min, Vector3 max, bool isEditing)
    {
        if (!isEditing)
            MachineManager.instance.modifiedGridChunks.UnionWith(FactorySimManager.GetChunksInRange((min + max) * 0.5f, Vector3.Distance(min, max) * 0.5f));
    }
}
