/*
 * Completes once any voltage stepper reports isSteppingVoltage. Progress scans the stepper list,
 * and Evaluate turns its 1 into completion through OnPostConditionEvaluate(true), then returns
 * true early on later calls.
 */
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
        var list = MachineManager.instance.GetMachineList<VoltageStepperInstance, VoltageStepperDefinition>(MachineTypeEnum.VoltageStepper);
        for (int i = 0; i < list.curCount; i++) {
            if (!list.IsValidIndex(i)) {
                continue;
            }

            VoltageStepperInstance activeInstance = list.myInstances[i];

            // Overwritten at each valid slot, but the loop breaks on the first true value, so it
            // ends true only if some stepper is stepping; invalid slots leave it untouched.
            voltageBeingStepped = activeInstance.isSteppingVoltage;
            if (voltageBeingStepped)
                break;
        }

        if (voltageBeingStepped)
            return 1;

        return 0;
    }
}
