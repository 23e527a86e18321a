using Mirror;

/// <summary>
/// Mirror network message that wraps one network action response info.
/// </summary>
public struct NetworkActionResponseMessage : NetworkMessage
{
	public NetworkActionResponseInfo info;

	public NetworkActionResponseMessage(NetworkActionResponseInfo info)
	{
		this.info = info;
	}
}
