/*
 * Keeps at most one spawned GameObject per properties string in a shared static dictionary.
 * Spawning first destroys and forgets any object already stored under the same string. It then
 * creates an empty object named after the string and places it under the given parent.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class QuestSpawnManager
{
    public static readonly Dictionary<string, GameObject> spawnedObjects = new Dictionary<string, GameObject>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static GameObject SpawnObjectFromProperties(string properties, Transform parent)
    {
        DestroyObjectFromProperties(properties);

        var spawned = new GameObject(properties);
        // With worldPositionStays false, the new object keeps its zero local position and so sits
        // exactly at the parent's origin.
        spawned.transform.SetParent(parent, false);
        spawnedObjects[properties] = spawned;
        return spawned;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DestroyObjectFromProperties(string properties)
    {
        if (spawnedObjects.TryGetValue(properties, out var spawned))
        {
            // The entry is removed at once, while Unity's Destroy only takes effect at the end of
            // the frame.
            spawnedObjects.Remove(properties);
            Object.Destroy(spawned);
        }
    }
}
