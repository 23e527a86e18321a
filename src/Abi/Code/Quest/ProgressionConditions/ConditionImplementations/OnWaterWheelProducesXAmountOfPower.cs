/*
 * Completes once any water wheel with a power connection has torque production times current
 * efficiency of at least amount, within a 0.01 tolerance. Progress reports a scaled value for the
 * bar, and Evaluate treats any positive result as completion.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnWaterWheelProducesXAmountOfPower : ProgressionCondition
{
    // Target amount of power.
    [Tooltip("The target amount of power.")]
    [SerializeField]
    public float amount;

    public override string name => "On Waterwheel Produces X Amount of Power";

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

    public override bool showProgressBar => true;
    public override int progressMax => (int)(amount*10);
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        var list = MachineManager.instance.GetMachineList<WaterWheelInstance, WaterWheelDefinition>(MachineTypeEnum.WaterWheel);

        for (int i = 0; i < list.curCount; i++) {
            if (list.IsValidIndex(i))
            {
                WaterWheelInstance wheel = list.myInstances[i];
                // Example: amount 5 gives a progressMax of 50; a connected wheel producing 4.99 or
                // more returns 49.9, and otherwise the result is 0.
                if (wheel.powerInfo.hasConnection && wheel.myDef.torqueProduction * wheel.curEfficiency >= (amount - 0.01f))
                    return (float)((amount - 0.01f) * 10);
            }
        }

        return 0;
    }
}
