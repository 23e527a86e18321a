/*
 * Completes once any machine of the configured type reports showAsOn in its common info. Evaluate
 * returns true immediately after completion; otherwise it calls Progress and reports the first
 * success through OnPostConditionEvaluate(true).
 */
using System.Collections.Generic;
using UnityEngine;

public class OnMachineTypeHasPower : ProgressionCondition {

    [SerializeField]
    public MachineTypeEnum machineType;

    public override string name => "On Machine Type Has Power";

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
        var list = MachineManager.instance.GetMachineList(machineType);

        // Iterates up to the list's current array count and skips invalid indices; the first valid
        // slot shown as on yields 1, otherwise the result is 0.
        for (int i = 0; i < list.GetCurrentArrayCount(); i++)
        {
            if (!list.IsValidIndex(i)) {
                continue;
            }

            if (list.myType == machineType && list.GetCommonInfo(i).showAsOn)
                return 1;
        }

        return 0;
    }
}
