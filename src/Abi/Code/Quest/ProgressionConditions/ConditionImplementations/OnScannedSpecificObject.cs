/*
 * Looks up the scannable category for scannableObjectTag and reports 1 depending on its scan
 * state. Evaluate returns early once completed, so from Evaluate the check only runs with
 * previouslyCompleted false, where it succeeds while the category is unscanned.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnScannedSpecificObject : ProgressionCondition
{
    [QuestMarker]
    [SerializeField]
    public string scannableObjectTag;

    public override string name => "On scanned object";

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
        // A tag that resolves to no ScannableCategory yields 0.
        ScannableCategory c = AssetLocaliser.GetData(scannableObjectTag) as ScannableCategory;

        if ( c != null ) {
            // Unscanned OR scanned.
            if ( (previouslyCompleted && c.isScanned) || (!previouslyCompleted && c.isUnscanned) )
                return 1;
        }

        return 0;
    }
}
