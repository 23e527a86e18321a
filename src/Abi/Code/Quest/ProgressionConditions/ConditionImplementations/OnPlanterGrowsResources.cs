/*
 * Completes when any plant container in the local machine list that grows the target plant has
 * produced at least amount since its last scatter. The linked machine list is walked node by node;
 * Evaluate treats any positive Progress as completion and then returns true early.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnPlanterGrowsResources : ProgressionCondition
{
    [Tooltip("Target plant to check.")]
    [SerializeField]
    public PlantInfo targetPlant;

    [Tooltip("Target amount of target plant grown.")]
    [SerializeField]
    public int amount = 10;

    public override string name => "On Planter Growing Resources";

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
    /// <summary>
    /// Progress reports 0 below the threshold, so the bar stays empty until amount is reached and
    /// then shows the produced count; for example, amount 10 with 12 produced shows 12.
    /// </summary>
    public override int progressMax => amount;
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        LinkedListNode<MachineInstance> curNode = TerminalManager.instance.LocalWorldModel.MachineList.First;
        LocalPlantData lpdata;

        while (curNode != null) {
            if (curNode.Value is IPlantContainer) {
                IPlantContainer pc = (IPlantContainer)curNode.Value;
                lpdata = pc.plantData;

                if (lpdata.plantIndex == targetPlant.uniqueId) {
                    if (pc.amountProducedSinceLastScatter >= amount)
                        return pc.amountProducedSinceLastScatter;
                }
  
            }

            curNode = curNode.Next;
        }

        return 0;
    }
}
