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
        if(s_activeGates.TryGetValue(doorConfig.gateID, out GenericMachineInstanceRef machine))
        {
            if(machine.previouslyCompletedCondition) return true;

            machineRef = machine;
            if(machineRef.machine.RefShouldBeVerified())
                machineRef.machine.BuilderInfo_RefreshMachineRef();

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
        if(machineRef.machine.TryGetComponent(out EnergyBank bank))
        {
            return bank.currEnergyLevel;
        }
        else
        {
            Debug.LogError($"Quest '{_questData.value.GetShortName()}' ({_questID}) targeting energy to be available in gate '{doorConfig.name}' but door has no EnergyBank found");
            return -2;
        }
    }

    public override bool showProgressBar => true;

    public override int progressMax => (int)targetCount;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return (int)GetCurrentCount();
    }
}
