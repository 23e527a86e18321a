using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Completes once any power generator shows as on while the generator list's type equals
/// machineType. There is no progress bar, so Progress only returns 0 or 1.
/// </summary>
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
        var list = MachineManager.instance.GetMachineList<PowerGeneratorInstance, PowerGeneratorDefinition>(MachineTypeEnum.PowerGenerator);

        // Slots below curCount can be invalid, so those indices are skipped rather than read.
        for (int i = 0; i < list.curCount; i++)
        {
            if (!list.IsValidIndex(i)) {
                continue;
            }

            PowerGeneratorInstance pginstance = list.myInstances[i];

            if (list.myType == machineType && pginstance.commonInfo.showAsOn)
                return 1;
        }

        return 0;
    }
}
