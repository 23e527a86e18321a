/*
 * Gives UI code one grid view of an inventory. A valid machine reference selects that machine's
 * inventory by index; otherwise the local player's inventory is used. Width comes from the
 * wrapper's table width when that is positive, and height is the slot count over width, rounded
 * up. The shared LastActiveStorageUser static is set by the input controller and read by the tools
 * controller.
 */
using System;
using System.Runtime.CompilerServices;

public class StorageUser
{
	public static StorageUser terminalInventoryAccess = new StorageUser(default, 0);

	public static StorageUser LastActiveStorageUser;

	public GenericMachineInstanceRef machineRef;

	public int inventoryIndex;

	public Action onChangedCallback;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public StorageUser(GenericMachineInstanceRef machineRef, int inventoryIndex)
	{
		this.machineRef = machineRef;
		this.inventoryIndex = inventoryIndex;
	}

	public ref Inventory inventory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (machineRef.IsValid())
			{
				return ref machineRef.GetInventory(inventoryIndex);
			}
			return ref Player.instance.inventory.myInv;
		}
	}

	public int width
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			ref Inventory inv = ref inventory;
			if (inv.myWrapper != null && inv.myWrapper.tableDimensions.x > 0)
			{
				return inv.myWrapper.tableDimensions.x;
			}
			// Without a positive table width, the grid is one row holding every slot, at least one
			// column wide.
			return Math.Max(1, inv.numSlots);
		}
	}

	public int height
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			int w = width;
			// Ceiling division: 10 slots at width 4 give 3 rows, and zero slots still give 1.
			return Math.Max(1, (inventory.numSlots + w - 1) / w);
		}
	}

	public ResourceStack[,] items
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			ref Inventory inv = ref inventory;
			int w = width;
			ResourceStack[,] result = new ResourceStack[w, height];
			// Copies only slots that exist both in numSlots and in the array, so any other grid
			// cells stay default.
			int count = inv.myStacks == null ? 0 : Math.Min(inv.numSlots, inv.myStacks.Length);
			for (int i = 0; i < count; i++)
			{
				// Slot i goes to column i % w and row i / w, so with width 4, slot 6 lands at (2,
				// 1).
				result[i % w, i / w] = inv.myStacks[i];
			}
			return result;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshReservedItems()
	{
		ref Inventory inv = ref inventory;
		if (inv.myStacks == null)
		{
			return;
		}
		for (int i = 0; i < inv.myStacks.Length; i++)
		{
			// Clamps each reservation to its stack's count, so a stack of 3 reserving 5 ends up
			// reserving 3.
			if (inv.myStacks[i].reservedSize > inv.myStacks[i].count)
			{
				inv.myStacks[i].reservedSize = inv.myStacks[i].count;
			}
		}
	}
}
