/*
 * Describes one inventory of a machine by its access type and slot count. SafeGetSubInventory
 * returns a reference into the instance's inventories array at the index equal to the access type,
 * so Input reads element 0 and Rejects reads element 3.
 */
using System;

[Serializable]
public class InventoryDef
{
    public AccessType accessType;
    public int numSlots;
    public InventoryLayout myLayout;

    public ref Inventory SafeGetSubInventory<T, V>(T inst, V def) where T : struct, IMachineInstance<T>
    {
        return ref inst.GetCommonInfoRef(ref inst).inventories[(int)accessType];
    }

    public enum AccessType
    {
        Input,
        Output,
        Direct,
        Rejects,
        AccessTypeCount
    }
}
