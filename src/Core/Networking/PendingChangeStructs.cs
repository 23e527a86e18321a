/*
 * Accumulates pending changes before they are confirmed. MachineInventoryChange maps an inventory
 * index to a list of slot deltas and also keeps a flat list of stacks. Add merges another change
 * in. Remove appends negated entries so that summing the entries cancels the earlier ones.
 * MouseBufferChange tracks the latest resource ID and a running quantity delta.
 */
using System.Collections.Generic;

public class MachineInventoryChange : Dictionary<int,List<NetworkInventorySlot>>
{
    public InventoryData previousInventory;
    public InventoryData newInventory;

    public void Add(MachineInventoryChange other)
    {
        foreach(var key in other.Keys)
        {
            if (!ContainsKey(key))
            {
                Add(key, new List<NetworkInventorySlot>());
            }
            this[key].AddRange(other[key]);
        }
        // Only Add appends to itemStacks; Remove leaves it unchanged.
        itemStacks.AddRange(other.itemStacks);
    }

    public void Remove(MachineInventoryChange other)
    {
        foreach (var key in other.Keys)
        {
            // Keys that are absent here are ignored by Remove.
            if (ContainsKey(key))
            {
                foreach (NetworkInventorySlot slot in other[key])
                {
                    NetworkInventorySlot copySlot = slot;
                    // The negated entry cancels the earlier one when summed, for example +5
                    // followed by -5 nets to 0.
                    copySlot.quantity *= -1;
                    this[key].Add(copySlot);
                }
            }
        }
    }

    public bool IsEmpty()
    {
        // Only keyed entries count, so a change with stacks only in itemStacks still reports
        // empty.
        return Keys.Count == 0;
    }

    public List<NetworkInventorySlot> itemStacks = new List<NetworkInventorySlot>();

    public List<NetworkInventorySlot> addingItemStacks
    {
        // Builds a new list of positive-quantity stacks on every access.
        get { return itemStacks.FindAll(slot => slot.quantity > 0); }
    }

    public static MachineInventoryChange CreateSummedChangeForSlot(int inventoryIndex, int resID, int quantity, int slotIndex)
    {
        MachineInventoryChange change = new MachineInventoryChange();
        NetworkInventorySlot slot = new NetworkInventorySlot(resID, quantity, 0, slotIndex, 0);
        change.Add(inventoryIndex, new List<NetworkInventorySlot> { slot });
        change.itemStacks.Add(slot);
        return change;
    }
}

public class MouseBufferChange
{
    public int resID;
    public int deltaQuantity;

    public void Add(MouseBufferChange other)
    {
        // The resource ID is replaced by the latest change, while quantities accumulate: +3 then
        // +2 gives 5.
        resID = other.resID;
        deltaQuantity += other.deltaQuantity;
    }

    public void Remove(MouseBufferChange other)
    {
        resID = other.resID;
        deltaQuantity -= other.deltaQuantity;
    }
}
