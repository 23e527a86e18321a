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
        int count = owner.GetResourceCount(resId);
        int slot = owner.myInv.GetFirstSlotWithResource(resId, out _);
        resourceInventoryStacks[resId] = new ResourceStack(resId, count);
        network[resId] = new NetworkInventorySlot(resId, count, 0, slot, 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear(bool refresh)
    {
        if (owner.myInv.myStacks != null)
        {
            for (int i = 0; i < owner.myInv.myStacks.Length; i++)
            {
                owner.myInv.myStacks[i] = ResourceStack.CreateEmptyStack();
            }
        }
        resourceInventoryStacks.Clear();
        network.Clear();
        if (refresh)
        {
            owner.RefreshUI();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddResources(int slotIndex, ResourceStack stack)
    {
        owner.myInv.AddResourcesToSlot(stack.id, slotIndex, out _, stack.count);
        Sync(stack.id);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSlot(NetworkInventorySlot slot)
    {
        if (owner.myInv.myStacks != null && slot.slotIndex >= 0 && slot.slotIndex < owner.myInv.myStacks.Length)
        {
            owner.myInv.myStacks[slot.slotIndex] = new ResourceStack(slot.resID, slot.quantity);
        }
        Sync(slot.resID);
    }
}
