using System.Runtime.CompilerServices;
using MessagePack;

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
		public SpawnData spawnData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AssertCanAccess(in InstanceLookup lookup)
		{
			UnityEngine.Debug.Assert(lookup.backingStore != null, "Prop instance has no backing store");
		}
	}
}
