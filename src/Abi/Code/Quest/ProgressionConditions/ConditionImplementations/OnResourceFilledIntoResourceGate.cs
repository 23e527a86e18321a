/*
 * Reports how many singles of resType the configured gated door currently holds. Progress is that
 * count and targetCount sets the bar's maximum, but Evaluate completes as soon as the count
 * exceeds zero and then calls OnPostConditionEvaluate(true).
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnResourceFilledIntoResourceGate : ProgressionCondition
{
    [SerializeField]
    public GatedDoorConfiguration doorConfig;
    [SerializeField]
    public ResourceInfo resType;

    [System.NonSerialized]
    public int targetIndex;
    /// <summary>
    /// Not serialized, so it starts at 0 unless assigned at runtime; within this class it only
    /// scales the progress bar.
    /// </summary>
    [System.NonSerialized]
    public int targetCount;

    public override string name => "On Resource filled into Resource Gate";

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

    public int GetCurrentCount() { 
        return doorConfig.GetCurrentCountSingles( resType.uniqueId );
    }

    public override bool showProgressBar => true;
    public override int progressMax => targetCount;
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return GetCurrentCount();
    }
}
