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

    public AxleTypes axleType;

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
        LinkedListNode<MachineInstance> curNode = TerminalManager.IL.LocalWorldModel.MachineList.First;

        int max_axles_generators = 0;
        int max_axles_waterwheels = 0;
        int max_axles_both = 0;

        while (curNode != null) {

            if (curNode.Value is PowerGeneratorInstance) {
                PowerGeneratorInstance g = (PowerGeneratorInstance)curNode.Value;
                if (g.IsConnectedToPowerAxle())
                    max_axles_generators += 1;

            } else if (curNode.Value is WaterWheelInstance) {
                WaterWheelInstance w = (WaterWheelInstance)curNode.Value;
                if (w.IsConnectedToPowerAxle())
                    max_axles_waterwheels += 1;
            }

            curNode = curNode.Next;
        }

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
