/*
 * Counts power generators and water wheels whose axle connection group holds more than one water
 * wheel, then compares the count that axleType selects against goalCount. Evaluate returns true
 * once completed; otherwise a Progress of 1 marks success and triggers
 * OnPostConditionEvaluate(true).
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnNumberOfAxleMachinesConnected : ProgressionCondition
{
    public enum AxleTypes{
        Generators,
        Waterwheels,
        WaterwheelsAndGenerators
    }

    /// <summary>
    /// Selects which of the three counts Progress compares with goalCount.
    /// </summary>
    public AxleTypes axleType;

    /// <summary>
    /// The threshold is inclusive, so a goalCount of 0 or less is met even when no machines are
    /// connected.
    /// </summary>
    public int goalCount;

    public override string name => "On Axle Machines Connected";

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
        var generators = MachineManager.instance.GetMachineList<PowerGeneratorInstance, PowerGeneratorDefinition>(MachineTypeEnum.PowerGenerator);
        var waterwheels = MachineManager.instance.GetMachineList<WaterWheelInstance, WaterWheelDefinition>(MachineTypeEnum.WaterWheel);

        int max_axles_generators = 0;
        int max_axles_waterwheels = 0;
        int max_axles_both = 0;

        for (int i = 0; i < generators.curCount; i++) {
            if (generators.IsValidIndex(i)) {
                PowerGeneratorInstance g = generators.myInstances[i];
                // A null axleConnector makes the lifted comparison false, so unconnected
                // generators are not counted; a group with exactly one water wheel is also
                // excluded.
                if (g.axleConnector?.connectionGroup.numberOfWaterWheels > 1)
                    max_axles_generators += 1;
            }
        }

        for (int i = 0; i < waterwheels.curCount; i++) {
            if (waterwheels.IsValidIndex(i)) {
                WaterWheelInstance w = waterwheels.myInstances[i];
                if (w.axleConnector?.connectionGroup.numberOfWaterWheels > 1)
                    max_axles_waterwheels += 1;
            }
        }

        // Example: two qualifying generators and one qualifying water wheel give 3, so goalCount 3
        // passes for WaterwheelsAndGenerators but fails for Generators (2) and Waterwheels (1).
        max_axles_both = max_axles_generators + max_axles_waterwheels;

        switch(axleType){
            case AxleTypes.Generators:
                if (max_axles_generators >= goalCount)
                    return 1;
                break;

            case AxleTypes.Waterwheels:
                if (max_axles_waterwheels >= goalCount)
                    return 1;
                break;

            case AxleTypes.WaterwheelsAndGenerators:
                if (max_axles_both >= goalCount)
                    return 1;
                break;
        }

        return 0;
    }
}
