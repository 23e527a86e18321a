/*
 * Carries whether a memory tree may be built and passes that answer to GameApplication's placement
 * handler on any client that has an application instance.
 */
using Mirror;
using System;
using System.Runtime.CompilerServices;

[System.Serializable]
public class MemoryTreeCanBuildInfo : NetworkActionInfo
{
	public uint memoryTreeId;
	public bool canBuild;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		if (GameApplication.instance != null) {
			GameApplication.instance.MemoryTreePlacingHandleResponse(this.canBuild);
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return string.Format("{0} memory tree - {1}", this.actionType, this.memoryTreeId);
	}
}
