/*
 * Records unregistered props in two static sets, either as chunk, node and prop id triples or as
 * streaming instance lookups.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class PropGridPainter
{
    public static readonly HashSet<(Vector3Int chunk, Vector3Int node, byte prop)> unregisteredProps = new HashSet<(Vector3Int chunk, Vector3Int node, byte prop)>();
    public static readonly HashSet<PropStreaming.InstanceLookup> unregisteredLookups = new HashSet<PropStreaming.InstanceLookup>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UnregisterPropInDefaultPrefab(Vector3Int chunk, Vector3Int node, byte prop, bool isNetworked)
    {
        // Because this is a set, repeated calls with the same triple keep one entry. The
        // isNetworked flag does not change what is recorded.
        unregisteredProps.Add((chunk, node, prop));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UnregisterPropInDefaultPrefab(PropStreaming.InstanceLookup lookup, bool isNetworked)
    {
        unregisteredLookups.Add(lookup);
    }
}
