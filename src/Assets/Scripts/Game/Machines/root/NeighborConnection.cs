/*
 * Per-instance pair of neighbor ids, one for the input side and one for the output side. The pairs
 * live in a growable array on MachineManager, indexed by instance id and handed out by reference,
 * so Set and ClearConnection change the stored entry directly.
 */
using System;
using System.Runtime.CompilerServices;

public struct NeighborConnection {
	public uint inputId;
	public uint outputId;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ref NeighborConnection Of(uint instanceId) {
		// Held by ref so that Array.Resize replaces the manager's own array field and not a local
		// copy.
		ref NeighborConnection[] lookup = ref MachineManager.instance.machineConnectionsLookup;
		if (instanceId >= lookup.Length) {
			// Grows to whichever is larger, id+1 or double the length; for example, length 8 and
			// id 20 gives 21.
			Array.Resize(ref lookup, Math.Max((int)instanceId + 1, lookup.Length * 2));
		}
		// The returned ref stays tied to the array that existed at the time of this call.
		return ref lookup[instanceId];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public uint Get(ConnectionType.Enum connection) {
		return connection == ConnectionType.Enum.Input ? inputId : outputId;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(ConnectionType.Enum connection, uint neighborId) {
		if (connection == ConnectionType.Enum.Input) {
			inputId = neighborId;
		} else {
			outputId = neighborId;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearConnection<T>(MachineInstanceRef<T> neighbor, ConnectionType.Enum connection) where T : struct, IMachineInstance<T> {
		// Writes 0 only if the slot still holds this neighbor's id, so a slot already reassigned
		// to another neighbor is left alone.
		if (Get(connection) == neighbor.instanceId) {
			Set(connection, 0);
		}
	}
}
