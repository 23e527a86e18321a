using System.Runtime.CompilerServices;

public static class InventoryUIController {

    public static GenericMachineInstanceRef openMachine;
    public static int openInventoryIndex;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnClick(int slotNum, SlotTransferMode mode) {
        if (!openMachine.IsValid() || !MachineManager.instance.GetRefFromId(openMachine.instanceId, out IMachineInstanceRef machine)) {
            return;
        }
        Inventory.TransferResourcesWithPlayer(machine, true, openInventoryIndex, slotNum, mode, in Player.instance.inventory.myInv.myStacks[slotNum]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnClick(GenericMachineInstanceRef machineRef, int inventoryIndex, int slotNum, SlotTransferMode mode) {
        openMachine = machineRef;
        openInventoryIndex = inventoryIndex;
        if (!MachineManager.instance.GetRefFromId(machineRef.instanceId, out IMachineInstanceRef machine)) {
            return;
        }
        Inventory.TransferResourcesWithPlayer(machine, false, inventoryIndex, slotNum, mode, in machine.GetInventory(inventoryIndex).myStacks[slotNum]);
    }
}
