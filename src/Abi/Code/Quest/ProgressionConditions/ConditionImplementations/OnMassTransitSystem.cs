/*
 * Completes once any transit depot in the machine list has a pair. Evaluate short-circuits when
 * already completed; otherwise it treats any positive Progress as success and calls
 * OnPostConditionEvaluate(true).
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnMassTransitSystem : ProgressionCondition
{
    public override string name => "On Mass Transit System";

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
        // Check logic
        var list = MachineManager.instance.GetMachineList<TransitDepotInstance, TransitDepotDefinition>(MachineTypeEnum.TransitDepot);
        // Scans slots up to curCount and skips invalid indices; returns 1 on the first paired
        // depot, and 0 if there is none or the list is empty.
        for (int i = 0; i < list.curCount; i++) {
            if (!list.IsValidIndex(i)) {
                continue;
            }

            TransitDepotInstance activeInstance = list.myInstances[i];

            if (activeInstance.hasPair)
                return 1;
        }

        return 0;
    }
}
