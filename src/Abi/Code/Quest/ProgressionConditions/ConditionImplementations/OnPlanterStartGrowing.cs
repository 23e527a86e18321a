/*
 * Completes as soon as any plant container in the local machine list holds the target plant,
 * whatever it has produced. Progress walks the linked machine list, and Evaluate turns its first 1
 * into completion through OnPostConditionEvaluate(true).
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnPlanterStartGrowing : ProgressionCondition
{
    [Tooltip("Target plant to check.")]
    [SerializeField]
    public PlantInfo targetPlant;

    public override string name => "On Planter Start Growing";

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
        LocalPlantData lpdata;

        while (curNode != null) {
            if (curNode.Value is IPlantContainer) {
                IPlantContainer pc = (IPlantContainer)curNode.Value;
                lpdata = pc.plantData;

                // Matching compares the container's plant index with the target's uniqueId; the
                // first match ends the walk with 1.
                if (lpdata.plantIndex == targetPlant.uniqueId)
                    return 1;
            }

            curNode = curNode.Next;
        }

        return 0;
    }
}
