using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnVoltageStepped : ProgressionCondition
{
    public override string name => "On Voltage Stepped";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted)
            return true;

        if (Progress(otherConditions) > 0)
        {
            OnPostConditionEvaluate(true);
            return true;
        }

        return false;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        bool voltageBeingStepped = false;

        // Check logic
        LinkedListNode<MachineInstance> curNode = TerminalManager.IL.LocalWorldModel.MachineList.First;
        while (curNode != null) {
            VoltageStepperInstance activeInstance = curNode.Value as VoltageStepperInstance;
            if (activeInstance == null) {
                curNode = curNode.Next;
                continue;
            }

            voltageBeingStepped = activeInstance.isVoltageStepped;
            if (voltageBeingStepped)
                break;

            curNode = curNode.Next;
        }

        if (voltageBeingStepped)
            return 1;

        return 0;
    }
}
