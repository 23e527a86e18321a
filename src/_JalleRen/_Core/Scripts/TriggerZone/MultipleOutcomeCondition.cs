/*
 * Progression condition that passes when any condition at one of its listed indices passes, which
 * makes it an OR over entries of the shared condition list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MultipleOutcomeCondition : ProgressionCondition
{
    public override string name => "Multiple outcome";

    [SerializeField] public List<int> outcomes = new List<int>();

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        foreach (int outcome in outcomes)
        {
            // Outcomes are indices into otherConditions. Evaluation stops at the first true one,
            // and an empty list gives false.
            if (otherConditions[outcome].Evaluate(otherConditions))
                return true;
        }
        return false;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // Progress is always 0, and no progress bar is shown.
        return 0.0f;
    }
}
