/*
 * Harvests one plant slot of a planter into the planter's output inventory and then empties that
 * slot. The host runs this through HarvestPlantAction, and other clients through ProcessOnClient.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class HarvestPlantInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public HarvestPlantInfo() { }

    public uint machineID;

    public int plantIndex;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        Harvest();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Harvest()
    {
        if (!MachineManager.instance.GetRefFromId(machineID, out MachineInstanceRef<PlanterInstance> planter) || planter.typeIndex != MachineTypeEnum.Planter)
        {
            return false;
        }
        ref PlanterInstance inst = ref planter.Get();
        // Rejects negative or out-of-range indices and any slot that is not Harvestable; with 4
        // slots, index 4 fails.
        if (plantIndex < 0 || plantIndex >= inst.plantSlots.Length || inst.plantSlots[plantIndex].state != PlanterInstance.PlantState.Harvestable)
        {
            return false;
        }
        // The slot is emptied only after the output accepts the plant, so a full output leaves the
        // plant where it is.
        if (!inst.GetOutputInventory().AddResources(inst.plantSlots[plantIndex].plantId))
        {
            return false;
        }
        inst.plantSlots[plantIndex].MakeEmpty();
        // The refresh runs after emptying so that the planter's inventory state reflects the
        // cleared slot.
        inst.RefreshInventoryState();
        return true;
    }
}
