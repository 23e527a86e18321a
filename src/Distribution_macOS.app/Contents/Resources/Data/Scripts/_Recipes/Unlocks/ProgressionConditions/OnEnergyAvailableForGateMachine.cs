/*
 * Quest condition on the energy held by a gated door's machine. Evaluate finds the active gate for
 * doorConfig, caches it in machineRef, and passes when its current energy exceeds targetCount. A
 * pass flags the machine so later calls return early. targetCount is not serialized and starts at
 * 0, so by default any positive energy passes.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnEnergyAvailableForGateMachine : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnEnergyStockAvailableForGateMachine";
        }
    }

    [SerializeField]
    public GatedDoorConfiguration doorConfig;
    [System.NonSerialized]
    public float targetCount = 0;

    [System.NonSerialized]
    public GenericMachineInstanceRef machineRef;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted) return true;
        if(TryGetActiveGate(doorConfig, out GenericMachineInstanceRef machine))
        {
            if(machine.previouslyCompletedCondition) return true;

            machineRef = machine;
            // An unverified machine ref fails without reading energy.
            if(!machineRef.Verify())
                return false;

            float curr = GetCurrentCount();
            if (curr > targetCount)
            {
                machineRef.previouslyCompletedCondition = true;
            }

            return curr > targetCount;
        }

        return false;
    }

    public float GetCurrentCount()
    {
        // Only terminals and elevators carry energy; other types log an error and return -2, which
        // never exceeds a non-negative target.
        if(machineRef.typeIndex == MachineTypeEnum.ProductionTerminal)
        {
            return machineRef.Cast<ProductionTerminalInstance>().Get().curEnergyAvailable;
        }
        else if(machineRef.typeIndex == MachineTypeEnum.RepairableElevator)
        {
            return machineRef.Cast<RepairableElevatorInstance>().Get().curEnergyAvailable;
        }
        else
        {
            Debug.LogError($"Quest '{quest?.name}' ({quest?.uniqueId}) targeting energy to be available in gate '{doorConfig.name}' but door has no EnergyBank found");
            return -2;
        }
    }

    public override bool showProgressBar => true;

    public override int progressMax => (int)targetCount;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // Truncates to whole units, e.g. 3.7 energy shows as 3, matching the integer progressMax.
        return (int)GetCurrentCount();
    }
}
