/*
 * Progress always returns 0, so Evaluate returns true only when previouslyCompleted is already
 * set; targetNumber is not read by this class.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Obsolete]
public class OnSapHarvest : ProgressionCondition
{
    [SerializeField]
    public int targetNumber;

    public override string name => "On Sap Harvest";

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

    /// <summary>
    /// Returning 0 means the success branch in Evaluate never runs.
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0;
    }
}
