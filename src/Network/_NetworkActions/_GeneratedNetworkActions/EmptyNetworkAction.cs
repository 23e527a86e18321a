/*
 * Action that carries no data: it hands out a fresh EmptyNetworkInfo, and the host accepts it
 * without doing anything.
 */
using Mirror;
using System.Runtime.CompilerServices;

public class EmptyNetworkAction : NetworkAction
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return new EmptyNetworkInfo();
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		return true;
	}
}
