/// <summary>
/// Wraps a uint as a network instance identifier.
/// </summary>
public struct NetworkInstanceId
{
	public uint Value;

	public NetworkInstanceId(uint value)
	{
		Value = value;
	}
}
