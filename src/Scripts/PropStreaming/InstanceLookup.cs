namespace PropStreaming
{
	public struct InstanceLookup
	{
		public UnityEngine.MonoBehaviour backingStore;
		public int index;
	}
}
