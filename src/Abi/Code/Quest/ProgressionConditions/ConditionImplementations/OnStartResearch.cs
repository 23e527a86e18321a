/*
 * Completes once research is active on targetUnlock. Progress needs both the research manager's
 * isResearching flag and a current unlock equal to targetUnlock, and Evaluate turns a 1 into
 * completion through OnPostConditionEvaluate(true).
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnStartResearch : ProgressionCondition
{
    [SerializeField]
    public Unlock targetUnlock;

    public override string name => "On Start Research";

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
        // A matching unlock that is not currently being researched yields 0.
        if (ResearchNetworkManager.instance.isResearching && ResearchNetworkManager.instance.researchingUnlock == targetUnlock)
            return 1;

        return 0;
    }
}
