/*
 * Quest condition tied to a gated door. Evaluate looks up the active gate machine for doorConfig,
 * caches it in machineRef and reads its interaction state as the repair count. A pass sets the
 * machine's previouslyCompletedCondition flag, so later calls return true early. GetCurrentCount
 * and Progress read machineRef, so they depend on Evaluate having set it first.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnGateReachedRepairLevel : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnGateReachedRepairLevel";
        }
    }

    [SerializeField]
    public GatedDoorConfiguration doorConfig;

    [Tooltip("Number of times repaired, 0 is for inspecting the machine")]
    [SerializeField]
    public int repairLevel = 0;

    [System.NonSerialized]
    public GenericMachineInstanceRef machineRef;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted) return true;

        if(TryGetActiveGate(doorConfig, out GenericMachineInstanceRef machine))
        {
            // A gate flagged by an earlier pass stays passed without re-reading its state.
            if(machine.previouslyCompletedCondition) return true;

            machineRef = machine;
            if(!machineRef.Verify())
                return false;
    
            int curr = GetCurrentCount();
            // Level 0 means inspection, where any interaction state above 0 passes; otherwise the
            // state must exceed repairLevel, e.g. repairLevel 2 passes at state 3 but not at state
            // 2.
            if(curr > 0 && repairLevel <= 0) //inspected
            {
                machineRef.previouslyCompletedCondition = true;
                return true;
            }
            else if(curr > repairLevel) //repaired
            {
                machineRef.previouslyCompletedCondition = true;
                return true;
            }
        }

        return false;
    }

    public int GetCurrentCount()
    {
        // Only these three machine types carry an interaction state; any other type counts as 0,
        // which fails for any repairLevel of 0 or more.
        switch(machineRef.typeIndex)
        {
            case MachineTypeEnum.ProductionTerminal: return machineRef.Cast<ProductionTerminalInstance>().Get().interactionState;
            case MachineTypeEnum.RepairableElevator: return machineRef.Cast<RepairableElevatorInstance>().Get().interactionState;
            case MachineTypeEnum.ResourceGate: return machineRef.Cast<ResourceGateInstance>().Get().interactionState;
            default: return 0;
        }
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return GetCurrentCount();
    }
}
