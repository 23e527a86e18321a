/*
 * Client replay of a core placement: it finds the first core's tree and replaces its cores with
 * the sent array, or does nothing if the tree is missing.
 */
using Mirror;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

[System.Serializable]
public class MemoryTreeCoreBuildInfo : NetworkActionInfo
{
	public MemoryTreeInstance.PendingCore[] cores;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		MemoryTree memoryTree = MemoryTree.Instance;
		if (memoryTree == null) return;

		ref MemoryTreeInstance tree = ref memoryTree.TryGetMemoryTree(cores[0].memoryTreeId, out bool found);
		if (!found) return;

		tree.ReplaceCores(cores);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return string.Format("{0} memory tree core - {1}", this.actionType, this.cores.FirstOrDefault().place);
	}
}
