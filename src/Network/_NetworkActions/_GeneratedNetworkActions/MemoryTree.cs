/*
 * Lazily created singleton that looks up memory tree instances by id and returns them by
 * reference.
 */
using System.Runtime.CompilerServices;

public class MemoryTree
{
	public static MemoryTree _instance;

	public static MemoryTreeInstance noTree;

	public static MemoryTree Instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new MemoryTree();
			}
			return _instance;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref MemoryTreeInstance TryGetMemoryTree(uint memoryTreeId, out bool found)
	{
		found = false;
		// All three must hold: a manager exists, the id resolves, and its type is MemoryTree.
		if (MachineManager.instance != null && MachineManager.instance.GetRefFromId(memoryTreeId, out MachineInstanceRef<MemoryTreeInstance> treeRef) && treeRef.typeIndex == MachineTypeEnum.MemoryTree)
		{
			found = true;
			return ref treeRef.Get();
		}
		// On failure the ref points at the shared static noTree, so callers must check found
		// before writing through it.
		return ref noTree;
	}
}
