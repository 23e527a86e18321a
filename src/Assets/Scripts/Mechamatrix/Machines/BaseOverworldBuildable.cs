/*
 * Static set of overworld entries that currently have a beacon built.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class BaseOverworldBuildable {
    public static readonly HashSet<int> activeBeaconEntries = new HashSet<int>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnBeaconBuild(int overworldEntry) {
        // Set semantics apply: building twice keeps one entry, one deconstruct removes it, and
        // removing an absent entry does nothing.
        activeBeaconEntries.Add(overworldEntry);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnBeaconDeconstruct(int overworldEntry) {
        activeBeaconEntries.Remove(overworldEntry);
    }
}
