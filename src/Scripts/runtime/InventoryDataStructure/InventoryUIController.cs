/*
 * Routes inventory slot clicks between the player and the last opened machine. A click on a
 * machine slot remembers that machine and inventory index, then transfers with the player; a later
 * click on a player slot transfers with the remembered machine if it still resolves, otherwise
 * sends a mouse-buffer pick-up or drop request to the server.
 */
using System.Runtime.CompilerServices;

public static class InventoryUIController {

    public static GenericMachineInstanceRef openMachine;
    public static int openInventoryIndex;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnClick(int slotNum, SlotTransferMode mode) {
        if (!openMachine.IsValid() || !MachineManager.instance.GetRefFromId(openMachine.instanceId, out IMachineInstanceRef machine)) {
            OnClickWithMouseBuffer(slotNum, mode);
            return;
        }
        Inventory.TransferResourcesWithPlayer(machine, true, openInventoryIndex, slotNum, mode, in Player.instance.inventory.myInv.myStacks[slotNum]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnClickWithMouseBuffer(int slotNum, SlotTransferMode mode) {
        NetworkInventorySlot held = Player.instance.networkedPlayer.mouseBuffer;
        ResourceStack stack = Player.instance.inventory.myInv.myStacks[slotNum];
        // An empty mouse buffer means this click picks up from the slot; otherwise it drops what
        // is held.
        bool isPickup = held.quantity == 0;
        if (isPickup ? stack.isEmpty : Player.instance.inventory.myInv.AvailableSpaceForAdd(held.resID, slotNum) <= 0) {
            return;
        }
        int count = isPickup ? stack.count : held.quantity;
        // Single sends 1, Half rounds up (5 becomes 3, 1 stays 1), and any other mode sends the
        // whole count.
        GeneralSimManager.instance.SendMessageToServerFromClient(new ModifyMouseBufferAction {
            actionType = NetworkAction.NetworkActionType.MouseBuffer,
            info = new EmptyNetworkInfo(),
            isPickup = isPickup,
            mode = mode,
            inventorySlot = slotNum,
            resID = isPickup ? stack.id : held.resID,
            quantity = mode == SlotTransferMode.Single ? 1 : mode == SlotTransferMode.Half ? (count + 1) / 2 : count
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnClick(GenericMachineInstanceRef machineRef, int inventoryIndex, int slotNum, SlotTransferMode mode) {
        // Stored before the lookup, so even an unresolved machine replaces the remembered one.
        openMachine = machineRef;
        openInventoryIndex = inventoryIndex;
        if (!MachineManager.instance.GetRefFromId(machineRef.instanceId, out IMachineInstanceRef machine)) {
            return;
        }
        Inventory.TransferResourcesWithPlayer(machine, false, inventoryIndex, slotNum, mode, in machine.GetInventory(inventoryIndex).myStacks[slotNum]);
    }
}
