/*
 * Holds a passive-client mode flag and reports the research cap as the tech tree's free cores.
 */
using System.Runtime.CompilerServices;

public static class NetworkMapSharedPassiveClient
{
	public static bool passiveClientMode;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetResearchCap()
	{
		return TechTreeState.instance.freeCores;
	}
}
