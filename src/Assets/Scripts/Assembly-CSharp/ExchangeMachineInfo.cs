/*
 * Moves resources between a machine and a slot of a player inventory, in the direction that
 * addingToMachine sets. The host reaches Exchange through ExchangeMachineAction, and other clients
 * through ProcessOnClient.
 */
using System;
using Mirror;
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

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        // A quantity of 1 maps to Single, and any other quantity, including 0, maps to All.
        Exchange(quantity == 1 ? SlotTransferMode.Single : SlotTransferMode.All);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Exchange(SlotTransferMode mode)
    {
        if (!MachineManager.instance.GetRefFromId(machineID, out IMachineInstanceRef machine))
        {
            return false;
        }
        ResourceStack stack = ResourceStack.CreateSimpleStack(resID, quantity);
        // Builds a stack from resID and quantity to describe what moves, and succeeds only when
        // the transfer returns a positive value.
        return Inventory.TransferResourcesWithPlayer(machine, addingToMachine, inventoryIndex, sourceInventorySlot, mode, in stack, destInventorySlot) > 0;
    }
}
