/*
 * Progress is fixed at 0, so Evaluate never completes this condition itself; it returns true only
 * after previouslyCompleted has been set, and scannableObjectTag is not read here.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnScannedSpecificObjectEvent : ProgressionCondition
{
    [QuestMarker]
    [SerializeField]
    public string scannableObjectTag;

    public override string name => "On Scanned Object (Event)";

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
    /// A fixed 0 leaves the success branch in Evaluate unused.
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0;
    }
}
