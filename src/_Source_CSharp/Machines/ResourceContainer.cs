/*
 * Static wrappers that forward resource adds and checks to Inventory. The player-inventory
 * overload passes its inner inventory by reference, so the changes land in the player's own
 * inventory.
 */
using System.Runtime.CompilerServices;

public static class ResourceContainer
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool AddResourcesToInventory(ref Inventory inv, int resId, out int remainder, int count = 1)
	{
		return inv.AddResources(resId, out remainder, count);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool AddResourcesToInventory(ref PlayerInventory inv, int resId, out int remainder, int count = 1)
	{
		return AddResourcesToInventory(ref inv.myInv, resId, out remainder, count);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ValidateAddResources(ref Inventory inv, int resId, out int slotNum, AddResourceValidationType validationType)
	{
		// The slot number is the first slot already holding the resource. It is looked up
		// separately from the add check that decides the result.
		slotNum = inv.GetFirstSlotWithResource(resId, out _);
		return inv.CanAddResources(resId);
	}
}
