/*
 * Applies an upgrade level to a repairable elevator by id, without the resource check that
 * CompleteRepairElevatorInfo makes first.
 */
using Mirror;
using System.Runtime.CompilerServices;

public class CheatUpgradeInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CheatUpgradeInfo() { }

    public uint machineId;

    public int unlockLevel;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        ApplyUpgrade();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ApplyUpgrade()
    {
        // Fails if the id is unknown or resolves to a machine that is not a repairable elevator.
        if (!MachineManager.instance.GetRefFromId(machineId, out MachineInstanceRef<RepairableElevatorInstance> elevator) || elevator.typeIndex != MachineTypeEnum.RepairableElevator)
        {
            return false;
        }
        // Passes false as the second argument, which the repair path leaves at its default.
        elevator.Get().ProcessUpgrade(unlockLevel, false);
        return true;
    }
}
