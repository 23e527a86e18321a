/*
 * Completes when the player quest system's needsMoreCores flag is set. Progress maps the flag to 1
 * or 0, Evaluate treats 1 as success and calls OnPostConditionEvaluate(true), and any later call
 * returns true early.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnNeedMoreCores : ProgressionCondition
{
    public override string name => "On Need More Cores";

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
        if (PlayerQuestSystem.instance.needsMoreCores)
            return 1;

        return 0;
    }
}
