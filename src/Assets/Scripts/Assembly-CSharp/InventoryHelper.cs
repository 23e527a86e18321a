/*
 * Compacts an inventory's stacks in place: stacks with a positive count move to the front in their
 * original order, and the rest are cleared.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class InventoryHelper
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void RemoveAllEmptyStacksFrom(ref Inventory inventory)
	{
		if (inventory.myStacks == null)
		{
			return;
		}
		List<ResourceStack> stacks = new List<ResourceStack>();
		for (int i = 0; i < inventory.myStacks.Length; i++)
		{
			if (inventory.myStacks[i].count > 0)
			{
				stacks.Add(inventory.myStacks[i]);
			}
		}
		// Example: counts 0, 5, 0, 2 become 5, 2, empty, empty.
		for (int i = 0; i < inventory.myStacks.Length; i++)
		{
			inventory.myStacks[i] = (i < stacks.Count) ? stacks[i] : default(ResourceStack);
		}
	}
}
