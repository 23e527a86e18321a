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
        LinkedListNode<MachineInstance> curNode = TerminalManager.IL.LocalWorldModel.MachineList.First;
        while (curNode != null) {
            TransitDepotInstance activeInstance = curNode.Value as TransitDepotInstance;

            if (activeInstance == null) {
                curNode = curNode.Next;
                continue;
            }

            if (activeInstance.IsConnectedToMassTransit())
                return 1;

            curNode = curNode.Next;
        }

        return 0;
    }
}
