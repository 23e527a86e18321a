namespace PropStreaming
{
	public struct InstanceLookup
	{
	}
}
