/*
 * Static server and client tables of removed or found props, plus helpers to remove a cached prop
 * and convert lookups and stream IDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class StreamableRemovalServerInfo
{
    public static readonly HashSet<int> serverRemovedPropIndices = new HashSet<int>();
    public static readonly Dictionary<int, PropStreaming.InstanceLookup> remoteClientRemovedProps = new Dictionary<int, PropStreaming.InstanceLookup>();
    public static readonly Dictionary<int, PropStreaming.InstanceLookup> clientFoundFrobbableProps = new Dictionary<int, PropStreaming.InstanceLookup>();
    public static readonly Dictionary<int, StreamableInstance> localClientFrobedProps = new Dictionary<int, StreamableInstance>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator RunRemoveLocalCachedProp(PropStreaming.InstanceLookup lookup, Action callback, Action onLocalRemove)
    {
        // The prop is marked destroyed and onLocalRemove runs at once, while callback runs only
        // after waiting one frame.
        SaveState.instance.MarkPropDestroyed(lookup);
        onLocalRemove();
        yield return null;
        callback();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static HitDestructibleInfo CreatePackMessage(this PropStreaming.InstanceLookup lookup)
    {
        // The info always wraps exactly one lookup.
        return new HitDestructibleInfo { propLookups = new[] { lookup } };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IMachineInstanceRef ToInstanceID(this StreamID streamID)
    {
        // An unknown ID yields MachineManager.INVALID_REFERENCE instead of null.
        return MachineManager.instance.GetRefFromId(streamID.id, out IMachineInstanceRef ret) ? ret : MachineManager.INVALID_REFERENCE;
    }
}
