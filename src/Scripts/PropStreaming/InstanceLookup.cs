/*
 * MessagePack-serialized handle to a streamed prop. Only index is written, as key 0; every other
 * field is runtime state that the serializer ignores. The handle can drop its object references,
 * test whether it is in a set of discovered instances, assert that it has a backing store, and
 * unregister itself from PropGridPainter.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MessagePack;

using System.Runtime.CompilerServices;
using UnityEngine;

namespace PropStreaming
{
	[MessagePackObject]
	public struct InstanceLookup
	{
		[IgnoreMember]
		public UnityEngine.MonoBehaviour backingStore;
		[Key(0)]
		public int index;
		[IgnoreMember]
		public ULongData.RenderingCondition renderingCondition;
		[IgnoreMember]
		public ULongData emissiveCondition;
		[IgnoreMember]
		public Matrix4x4 packedTransform;
		[IgnoreMember]
		public int prefabId;
		[IgnoreMember]
		public int stripping;
		[IgnoreMember]
		public StreamID streamID;
		[IgnoreMember]
		public int simID;
		[IgnoreMember]
		public double lastHitInSeconds;
		[IgnoreMember]
		public int cachedAsset;
		[IgnoreMember]
		public int repId;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Free()
		{
			// Only the three reference fields are cleared; index and the other values remain.
			backingStore = null;
			renderingCondition = null;
			emissiveCondition = null;
		}
		[IgnoreMember]
		public SpawnData spawnData;
		[IgnoreMember]
		public int size;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsInstanceDiscovered(HashSet<InstanceLookup> discoveredInstances)
		{
			// The struct defines no Equals, so a match needs every field to be equal, not just
			// index.
			return discoveredInstances.Contains(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AssertCanAccess(in InstanceLookup lookup)
		{
			// Debug.Assert logs a failure when assertions are enabled and does not stop execution.
			UnityEngine.Debug.Assert(lookup.backingStore != null, "Prop instance has no backing store");
		}
		[IgnoreMember]
		public Container containerType;
		[IgnoreMember]
		public int instanceData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AfterBlast()
		{
			// Unregisters this lookup from the default prefab on PropGridPainter.
			PropGridPainter.UnregisterPropInDefaultPrefab(this, false);
		}
	}
}
