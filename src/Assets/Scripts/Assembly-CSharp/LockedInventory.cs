/*
 * Keeps per-resource slot reservations in two stages. QueueAddLock puts resource ids into
 * queuedLocks and predicts each one's slot number, and TryResolveMyLocks appends them in order to
 * lockedSlots. UpdateLockedRequest and AutoLockResources resolve pending locks themselves, and the
 * counting methods read both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class LockedInventory
{
	public InventoryLayout inputLayout;

	public InventoryLayout outputLayout;

	/// <summary>
	/// LockedSlot is a class, so editing an element of this list changes the stored slot in place.
	/// </summary>
	public List<LockedInventory.LockedSlot> lockedSlots = new List<LockedInventory.LockedSlot>();

	public List<int> queuedLocks = new List<int>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool QueueAddLock(int resId, bool shouldPurgeBeforeAdding, out int slotNum)
	{
		if (shouldPurgeBeforeAdding)
		{
			queuedLocks.Clear();
		}
		queuedLocks.Add(resId);
		slotNum = lockedSlots.Count + queuedLocks.Count - 1;
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool QueueAddLock(ResourceStack stack, bool shouldPurgeBeforeAdding, out int slotNum)
	{
		return QueueAddLock(stack.id, shouldPurgeBeforeAdding, out slotNum);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryResolveMyLocks()
	{
		for (int i = 0; i < queuedLocks.Count; i++)
		{
			lockedSlots.Add(new LockedInventory.LockedSlot
			{
				myResource = queuedLocks[i]
			});
		}
		bool result = queuedLocks.Count > 0;
		queuedLocks.Clear();
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int UpdateLockedRequest(int slotNum, int count)
	{
		TryResolveMyLocks();
		if (slotNum < 0 || slotNum >= lockedSlots.Count)
		{
			return 1;
		}
		lockedSlots[slotNum].requested = count;
		int resId = lockedSlots[slotNum].myResource;
		return Mathf.Max(1, lockedSlots.Count((LockedInventory.LockedSlot x) => x.myResource == resId));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetCurReservedFor(int resId)
	{
		int total = 0;
		for (int i = 0; i < lockedSlots.Count; i++)
		{
			if (lockedSlots[i].myResource == resId)
			{
				total += lockedSlots[i].reserved;
			}
		}
		return total;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int numFreeSlotsIfAllLocksWereResolved(int[] allowedTypes)
	{
		int numSlots = (outputLayout != null && outputLayout.inventoryLayoutSlots != null) ? outputLayout.inventoryLayoutSlots.Length : lockedSlots.Count + queuedLocks.Count;
		int numLocked = lockedSlots.Count((LockedInventory.LockedSlot x) => !allowedTypes.Contains(x.myResource)) + queuedLocks.Count((int x) => !allowedTypes.Contains(x));
		return Mathf.Max(0, numSlots - numLocked);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetLock(LockedInventory.LockedSlot srcSlot, LockedInventory srcInventory, LockedInventory.LockedSlot destSlot, LockedInventory destInventory, int slotNum, int amount, int resId)
	{
		destSlot.myResource = resId;
		destSlot.reserved = (amount >= 0) ? amount : srcSlot.reserved;
		destSlot.requested = srcSlot.requested;
		while (destInventory.lockedSlots.Count <= slotNum)
		{
			destInventory.lockedSlots.Add(new LockedInventory.LockedSlot());
		}
		LockedInventory.LockedSlot storedSlot = destInventory.lockedSlots[slotNum];
		storedSlot.myResource = resId;
		storedSlot.reserved = destSlot.reserved;
		storedSlot.requested = destSlot.requested;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Inventory AutoLockResources(Inventory inventory, out int numLocked)
	{
		numLocked = 0;
		if (inventory.myStacks != null)
		{
			for (int i = 0; i < inventory.myStacks.Length; i++)
			{
				if (inventory.myStacks[i].id > 0 && !lockedSlots.Any((LockedInventory.LockedSlot x) => x.myResource == inventory.myStacks[i].id) && !queuedLocks.Contains(inventory.myStacks[i].id))
				{
					QueueAddLock(inventory.myStacks[i].id, false, out var _);
					numLocked++;
				}
			}
		}
		TryResolveMyLocks();
		return inventory;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetFromTotalDictionary(Dictionary<int, int> totals)
	{
		lockedSlots.Clear();
		queuedLocks.Clear();
		if (totals == null)
		{
			return;
		}
		foreach (KeyValuePair<int, int> total in totals)
		{
			lockedSlots.Add(new LockedInventory.LockedSlot
			{
				myResource = total.Key,
				reserved = total.Value
			});
		}
	}

	[Serializable]
	public class LockedSlot
	{
		public int myResource;

		public int requested;

		public int reserved;
	}
}
