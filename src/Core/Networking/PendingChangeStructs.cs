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
    }

    public void Remove(MachineInventoryChange other)
    {
        foreach (var key in other.Keys)
        {
            if (ContainsKey(key))
            {
                foreach (NetworkInventorySlot slot in other[key])
                {
                    NetworkInventorySlot copySlot = slot;
                    copySlot.quantity *= -1;
                    this[key].Add(copySlot);
                }
            }
        }
    }

    public bool IsEmpty()
    {
        return Keys.Count == 0;
    }
}

public class MouseBufferChange
{
    public int resID;
    public int deltaQuantity;

    public void Add(MouseBufferChange other)
    {
        resID = other.resID;
        deltaQuantity += other.deltaQuantity;
    }

    public void Remove(MouseBufferChange other)
    {
        resID = other.resID;
        deltaQuantity -= other.deltaQuantity;
    }
}
