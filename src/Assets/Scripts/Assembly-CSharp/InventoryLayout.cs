/*
 * Grows an inventory so it has at least one slot per layout entry, keeping existing stacks at
 * their indices; an inventory is never shrunk.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class InventoryLayout
{
	public InventoryLayout.LayoutSlot[] inventoryLayoutSlots;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EnforceLayout(ref Inventory inventory)
	{
		// Returns early without a layout or when the inventory is already large enough. For
		// example, 4 stacks against 6 layout slots grow to 6, with slots 4 and 5 left at default.
		if (inventoryLayoutSlots == null || (inventory.myStacks != null && inventory.myStacks.Length >= inventoryLayoutSlots.Length))
		{
			return;
		}
		ResourceStack[] stacks = new ResourceStack[inventoryLayoutSlots.Length];
		if (inventory.myStacks != null)
		{
			Array.Copy(inventory.myStacks, stacks, inventory.myStacks.Length);
		}
		inventory.myStacks = stacks;
		// numSlots is set to the new array length, whatever it held before.
		inventory.numSlots = stacks.Length;
	}

	[Serializable]
	public struct LayoutSlot
	{
		public bool isOutput;

		public int mySlotType;
	}
}
