using Mirror;

// Token: 0x0200067C RID: 1660
public class EnqueuedNetworkAction
{
	// Token: 0x04002242 RID: 8770
	public NetworkConnectionToClient sender;

	// Token: 0x04002243 RID: 8771
	public NetworkAction action;
}
