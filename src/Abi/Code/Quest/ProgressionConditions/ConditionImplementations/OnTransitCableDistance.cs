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

        if (Progress(otherConditions) > 0)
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
        float totalDistance = TerminalManager.IL.LocalWorldModel.MassTransitManager.TotalDistanceTraveled;

        LinkedListNode<MachineInstance> curNode = TerminalManager.IL.LocalWorldModel.MachineList.First;
        while (curNode != null)
        {
            TransitCableInstance activeInstance = curNode.Value as TransitCableInstance;
            if (activeInstance == null) {
                curNode = curNode.Next;
                continue;
            }

            TransitCable tcData = (TransitCable)(curNode.Value.data);

            totalDistance += tcData.massTransitCurrentDistanceTraveled;

            curNode = curNode.Next;
        }
        

        return totalDistance;
    }
}
