/*
 * Finishes an elevator repair by id: it resolves the machine, checks its required resources, then
 * upgrades it to unlockLevel. The host runs this through CompleteRepairElevatorAction, and other
 * clients through ProcessOnClient.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class CompleteRepairElevatorInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CompleteRepairElevatorInfo() { }

    public uint machineId;

    public int unlockLevel;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        CompleteRepair();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CompleteRepair()
    {
        if (!MachineManager.instance.GetRefFromId(machineId, out MachineInstanceRef<RepairableElevatorInstance> elevator) || elevator.typeIndex != MachineTypeEnum.RepairableElevator)
        {
            return false;
        }
        // Binding by ref makes the check and the upgrade act on the storage Get returns, not on a
        // local copy.
        ref RepairableElevatorInstance inst = ref elevator.Get();
        // If the resources are insufficient, nothing changes and the action fails.
        if (!inst.CheckForRequiredResources())
        {
            return false;
        }
        inst.ProcessUpgrade(unlockLevel);
        return true;
    }
}
