/*
 * Quest condition tied to one resource that passes once its inherited progress counter reaches 1,
 * with the raw count shown on its progress bar.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnFilterInserterSet : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnFilterInserterSet";
        }
    }

    [Tooltip("The specific resource set on the filter.")]
    [SerializeField]
    public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // There is no previouslyCompleted check, so the result follows progress alone.
        return progress >= 1;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
