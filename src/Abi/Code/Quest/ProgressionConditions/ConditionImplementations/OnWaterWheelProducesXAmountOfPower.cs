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
        LinkedListNode<MachineInstance> curNode = TerminalManager.IL.LocalWorldModel.MachineList.First;

        while (curNode != null) {
            if (curNode.Value is WaterWheelInstance)
            {
                WaterWheelInstance wheel = (WaterWheelInstance)curNode.Value;
                if (wheel.wheelOperational && wheel.totalPowerProduction >= (amount - 0.01f))
                    return (float)((amount - 0.01f) * 10);
            }

            curNode = curNode.Next;
        }

        return 0;
    }
}
