/*
 * Completes once any portal machine in the local machine list reports isConnected. Progress walks
 * the linked list and returns 1 on the first connected portal; Evaluate then calls
 * OnPostConditionEvaluate(true) and returns true early on later calls.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[System.Obsolete]
public class OnPortalConnection : ProgressionCondition
{
    public override string name => "On Portal Connection";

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
        LinkedListNode<MachineInstance> curNode = TerminalManager.instance.LocalWorldModel.MachineList.First;

        while (curNode != null) {

            // Nodes of other machine types are passed over, and an empty list yields 0.
            if (curNode.Value is PortalMachineInstance) {
                PortalMachineInstance pInstance = (PortalMachineInstance)curNode.Value;
                if (pInstance.isConnected)
                    return 1;
            }

            curNode = curNode.Next;
        }

        return 0;
    }
}
