/*
 * Quest condition holding an optional target builder and a resource. It passes once its inherited
 * progress counter reaches 1 or once the condition is already marked completed, and the bar shows
 * the raw count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnInserterGive : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnInserterGive";
        }
    }

    [Tooltip("OPTIONAL: A specific target to give to.")]
    [SerializeField]
    public BuilderInfo givesTo;

    [Tooltip("The specific resource given.")]
    [SerializeField]
    public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // A completed condition stays passed even if progress is later 0.
        if (previouslyCompleted) return true;

        if (progress >= 1)
        {
            return true;
        }

        return false;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
