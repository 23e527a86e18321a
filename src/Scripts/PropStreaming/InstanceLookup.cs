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
		public ULongData.RenderingCondition renderingCondition;
		public ULongData emissiveCondition;
		public Matrix4x4 packedTransform;
		public int prefabId;
		public int stripping;
		public StreamID streamID;
		public int simID;
		public double lastHitInSeconds;
		public int cachedAsset;
		public int repId;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Free()
		{
			backingStore = null;
			renderingCondition = null;
			emissiveCondition = null;
		}
		[IgnoreMember]
		public SpawnData spawnData;
		public int size;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsInstanceDiscovered(HashSet<InstanceLookup> discoveredInstances)
		{
			return discoveredInstances.Contains(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AssertCanAccess(in InstanceLookup lookup)
		{
			UnityEngine.Debug.Assert(lookup.backingStore != null, "Prop instance has no backing store");
		}
		[IgnoreMember]
		public Container containerType;
		[IgnoreMember]
		public int instanceData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AfterBlast()
		{
			PropGridPainter.UnregisterPropInDefaultPrefab(this, false);
		}
	}
}
