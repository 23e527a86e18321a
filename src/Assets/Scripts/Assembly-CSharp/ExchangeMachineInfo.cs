using System;
using System.Runtime.CompilerServices;

[Serializable]
public class ExchangeMachineInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExchangeMachineInfo() { }

    public uint machineID;

    public bool addingToMachine;

    public int quantity;

    public int resID;

    public int sourceInventorySlot;

    public int destInventorySlot;

    public int inventoryIndex;
}
