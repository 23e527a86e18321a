/*
 * Measures mass transit distance as the world model's stored total plus the in-progress distance
 * of each valid transit cable. Evaluate completes once that sum reaches distanceAmount, and the
 * bar maximum truncates distanceAmount to an int.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnTransitCableDistance : ProgressionCondition
{
    [Tooltip("The distance amount")]
    [SerializeField]
    public float distanceAmount;

    public override string name => "On transit on cable - distance travelled";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted)
            return true;

        if (Progress(otherConditions) >= distanceAmount)
        {
            OnPostConditionEvaluate(true);
            return true;
        }

        return false;
    }

    public override bool showProgressBar => true;
    public override int progressMax => (int)distanceAmount;
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        float totalDistance = TerminalManager.instance.LocalWorldModel.MassTransitManager.TotalDistanceTraveled;

        var list = MachineManager.instance.GetMachineList<TransitCableInstance, TransitCableDefinition>(MachineTypeEnum.TransitCable);
        for (int i = 0; i < list.curCount; i++)
        {
            if (!list.IsValidIndex(i)) {
                continue;
            }

            TransitCableInstance activeInstance = list.myInstances[i];

            // Adds each cable's current run to the stored total; for example, 100 stored plus
            // cables at 5 and 7.5 gives 112.5. Invalid slots are skipped.
            totalDistance += activeInstance.massTransitCurrentDistanceTraveled;
        }
        

        return totalDistance;
    }
}
