/*
 * Wraps an inventory on the server and mirrors each slot into a Mirror SyncDictionary keyed by
 * slot index. Every add or remove rewrites all slots before the base notification runs. Sorting
 * the wrapped inventory also resyncs. A machine's inventory is sorted through the machine manager
 * and refreshed by the machine, not the dictionary.
 */
using System.Runtime.CompilerServices;
using Mirror;

public class ServerInventory : InventoryWrapper
{
    public SyncDictionary<int, NetworkInventorySlot> networkedInventory;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ServerInventory(SyncDictionary<int, NetworkInventorySlot> networkedInventory)
    {
        this.networkedInventory = networkedInventory;
        // The back-link is set before default init, so init runs with myInv already pointing to
        // this wrapper.
        myInv.myWrapper = this;
        InitWithDefaultSettings();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnAddedResource(int resId)
    {
        SyncSlots();
        base.OnAddedResource(resId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnRemovedResource(int resId)
    {
        SyncSlots();
        base.OnRemovedResource(resId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SyncSlots()
    {
        for (int i = 0; i < myInv.myStacks.Length; i++)
        {
            ResourceStack stack = myInv.myStacks[i];
            // Each slot is rewritten under its index with id and count, whether or not it changed.
            networkedInventory[i] = new NetworkInventorySlot(stack.id, stack.count, 0, i, 0);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SaveState.InventorySaveInfo GetInventory()
    {
        return myInv.WriteToSave();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddToBank(int itemType, int itemState, int count, int slotIndex)
    {
        AddResources(itemType, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ServerSortInventory(uint machineID, int inventoryIndex)
    {
        // Id 0 targets this wrapped inventory; an unknown machine id returns false with nothing
        // changed.
        if (machineID == 0)
        {
            SortAndConsolidate();
            SyncSlots();
            return true;
        }
        if (!MachineManager.instance.GetRefFromId(machineID, out IMachineInstanceRef machine))
        {
            return false;
        }
        machine.GetInventory(inventoryIndex).SortAndConsolidate();
        machine.RefreshInventoryState();
        return true;
    }
}
