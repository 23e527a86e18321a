/*
 * Host half of the memory-tree placement check: the host accepts it without doing anything, and
 * the info carries the answer.
 */
using Mirror;
using System.Runtime.CompilerServices;

public class MemoryTreeCanBuildAction : NetworkAction
{
	public MemoryTreeCanBuildInfo info;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return this.info;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		return true;
	}
}
