/*
 * Mirrors an owner's slot inventory into two maps keyed by resource id: one to a total stack and
 * one to a network slot. Each write path (AddResources, SetSlot and AddItemIgnoreBlackList)
 * changes the owner's inventory first and then calls Sync for that resource, so both maps hold the
 * owner's counts after each change. Clear empties the owner's slots and both maps together.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class ResourceInventory
{
    public InventoryWrapper owner;
    public Dictionary<int, ResourceStack> resourceInventoryStacks = new Dictionary<int, ResourceStack>();
    public Dictionary<int, NetworkInventorySlot> network = new Dictionary<int, NetworkInventorySlot>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceInventory(InventoryWrapper owner)
    {
        this.owner = owner;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Sync(int resId)
    {
        // Reads the owner's total count and the slot index it reports for the resource, then
        // writes both map entries. For example, a total of 40 records ResourceStack(id, 40) and
        // NetworkInventorySlot(id, 40, 0, slot, 0).
        int count = owner.GetResourceCount(resId);
        int slot = owner.myInv.GetFirstSlotWithResource(resId, out _);
        // Indexer assignment adds or replaces an entry, so syncing one id again never duplicates
        // it.
        resourceInventoryStacks[resId] = new ResourceStack(resId, count);
        network[resId] = new NetworkInventorySlot(resId, count, 0, slot, 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear(bool refresh)
    {
        // A null stack array is tolerated; in that case only the maps are cleared.
        if (owner.myInv.myStacks != null)
        {
            for (int i = 0; i < owner.myInv.myStacks.Length; i++)
            {
                // Each slot gets a fresh empty stack rather than being removed, so the array keeps
                // its length.
                owner.myInv.myStacks[i] = ResourceStack.CreateEmptyStack();
            }
        }
        resourceInventoryStacks.Clear();
        network.Clear();
        // The owner's UI is refreshed only when refresh is true.
        if (refresh)
        {
            owner.RefreshUI();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddResources(int slotIndex, ResourceStack stack)
    {
        // The owner adds the stack's count to the given slot before the maps are resynced.
        owner.myInv.AddResourcesToSlot(stack.id, slotIndex, out _, stack.count);
        Sync(stack.id);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSlot(NetworkInventorySlot slot)
    {
        // A negative or out-of-range slot index skips the write, but Sync still runs for the
        // resource.
        if (owner.myInv.myStacks != null && slot.slotIndex >= 0 && slot.slotIndex < owner.myInv.myStacks.Length)
        {
            owner.myInv.myStacks[slot.slotIndex] = new ResourceStack(slot.resID, slot.quantity);
        }
        Sync(slot.resID);
    }

    public bool hideHotbarInventory;
    public List<ResourceStack> resources = new List<ResourceStack>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceInventory GetHotbarInventory()
    {
        // Returns this same object, not a separate hotbar inventory.
        return this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveFlagFromAllHelperSteel()
    {
        // The loop condition rechecks for a null array, so a null array means no iterations.
        // lockedSize is set to 0 in place on each slot.
        for (int i = 0; owner.myInv.myStacks != null && i < owner.myInv.myStacks.Length; i++)
        {
            owner.myInv.myStacks[i].lockedSize = 0;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int AddItemIgnoreBlackList(int resId, int count)
    {
        // Returns the amount actually gained by comparing totals before and after. For example, 10
        // before, a request to add 5, and 13 after gives 3.
        int before = owner.GetResourceCount(resId);
        owner.AddResources(resId, count);
        Sync(resId);
        return owner.GetResourceCount(resId) - before;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public InventoryData GetInventoryData()
    {
        // Copies the current slot stacks into a new list; a null array gives an empty list.
        return new InventoryData { items = new List<ResourceStack>(owner.myInv.myStacks ?? new ResourceStack[0]) };
    }
}
