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
	}
}
