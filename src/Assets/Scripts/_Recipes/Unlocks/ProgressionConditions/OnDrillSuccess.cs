/*
 * DrillStats pairs a resource with a running drill count. OnDrillSuccess passes once its inherited
 * progress counter reaches targetAmt, and its bar uses targetAmt as the maximum.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrillStats
{
    public ResourceInfo resource;
    public int amountDrilled;

    public void IncrementDrilled()
    {
        amountDrilled++;
    }
}

[System.Serializable]
public class OnDrillSuccess : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnDrillSuccess";
        }
    }

    [SerializeField]
    public ResourceInfo targetResource;

    [SerializeField]
    public int targetAmt;


    public override bool showProgressBar => true;

    /// <summary>
    /// Passes at or above the target, e.g. targetAmt 5 with progress 5; a targetAmt of 0 or less
    /// passes at once.
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return progress >= targetAmt;
    }

    public override int progressMax => targetAmt;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
